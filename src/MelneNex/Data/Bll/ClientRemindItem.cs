using System.Data;
using MelneNex.Common;

namespace MelneNex.Data.Bll
{
    /// <summary>The appointment reminders (HL_ClientRemindItem).</summary>
    public class ClientRemindItem : ModelTable<MelneNex.Data.Model.ClientRemindItem>
    {
        public ClientRemindItem() : base("HL_ClientRemindItem", "RemindId")
        {
        }

        /// <summary>The first reminder matching the where clause (the code's own SQL), null when there is none.</summary>
        public MelneNex.Data.Model.ClientRemindItem GetRemindItem(string strWhere)
        {
            return First(strWhere);
        }

        /// <summary>Saves only the Status of the reminder with model.RemindId.</summary>
        public bool UpdateStatus(MelneNex.Data.Model.ClientRemindItem model)
        {
            using (Conn conn = new Conn())
                return conn.Execute("update HL_ClientRemindItem set Status=@Status where RemindId=@RemindId",
                    conn.CreateParameter("@Status", DbType.Int16, model.Status ? 1 : 0),
                    conn.CreateParameter("@RemindId", DbType.Int32, model.RemindId)) > 0;
        }
    }
}
