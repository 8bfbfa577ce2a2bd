using System.Data;
using MelneNex.Common;

namespace MelneNex.Data.Bll
{
    /// <summary>The appointment reminders (HL_ClientRemindItem).</summary>
    public class ClientRemindItem
    {
        private const string Table = "HL_ClientRemindItem", Key = "RemindId";

        public MelneNex.Data.Model.ClientRemindItem GetModel(int remindId)
        {
            return ModelTable.Get<MelneNex.Data.Model.ClientRemindItem>(Table, Key, remindId);
        }

        /// <summary>The first reminder matching the where clause (the code's own SQL), null when there is none.</summary>
        public MelneNex.Data.Model.ClientRemindItem GetRemindItem(string strWhere)
        {
            return ModelTable.First<MelneNex.Data.Model.ClientRemindItem>(Table, strWhere);
        }

        /// <summary>Adds the reminder; returns its new RemindId (0 when nothing was added).</summary>
        public int Add(MelneNex.Data.Model.ClientRemindItem model)
        {
            return ModelTable.Insert(model, Table, Key);
        }

        /// <summary>Saves the reminder with model.RemindId; true when there was one.</summary>
        public bool Update(MelneNex.Data.Model.ClientRemindItem model)
        {
            return ModelTable.Update(model, Table, Key);
        }

        /// <summary>Saves only the Status of the reminder with model.RemindId.</summary>
        public bool UpdateStatus(MelneNex.Data.Model.ClientRemindItem model)
        {
            using (Conn conn = new Conn())
                return conn.Execute("update HL_ClientRemindItem set Status=@Status where RemindId=@RemindId",
                    conn.CreateParameter("@Status", DbType.Int16, model.Status ? 1 : 0),
                    conn.CreateParameter("@RemindId", DbType.Int32, model.RemindId)) > 0;
        }

        public bool Delete(int remindId)
        {
            return ModelTable.Delete(Table, Key, remindId);
        }

        /// <summary>Removes the reminders with the comma-separated ids; true when any was.</summary>
        public bool DeleteList(string remindIds)
        {
            return ModelTable.DeleteList(Table, Key, remindIds);
        }
    }
}
