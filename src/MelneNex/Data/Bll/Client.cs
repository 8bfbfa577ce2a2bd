using System.Data;
using MelneNex.Common;

namespace MelneNex.Data.Bll
{
    /// <summary>The members' customers (HL_Client).</summary>
    public class Client
    {
        private static readonly Client _instance = new Client();

        public static Client instance
        {
            get { return _instance; }
        }

        private const string Table = "HL_Client", Key = "ClientID";

        public MelneNex.Data.Model.Client GetModel(int clientID)
        {
            return ModelTable.Get<MelneNex.Data.Model.Client>(Table, Key, clientID);
        }

        /// <summary>The member's customer with that name, null when there is none.</summary>
        public MelneNex.Data.Model.Client GetClientByClientName(string clientName, int owner)
        {
            using (Conn conn = new Conn())
                return ModelTable.First<MelneNex.Data.Model.Client>(Table, "ClientName=@ClientName and Owner=@Owner",
                    conn.CreateParameter("@ClientName", DbType.String, clientName ?? ""), conn.CreateParameter("@Owner", DbType.Int32, owner));
        }

        /// <summary>Adds the customer; returns its new ClientID (0 when nothing was added).</summary>
        public int Add(MelneNex.Data.Model.Client model)
        {
            return ModelTable.Insert(model, Table, Key);
        }

        /// <summary>Saves the customer with model.ClientID (all but its CreateTime); true when there was one.</summary>
        public bool Update(MelneNex.Data.Model.Client model)
        {
            return ModelTable.Update(model, Table, Key, "CreateTime");
        }

        public bool Delete(int clientID)
        {
            return ModelTable.Delete(Table, Key, clientID);
        }

        /// <summary>Removes the customers with the comma-separated ClientIDs; true when any was.</summary>
        public bool DeleteList(string clientIDs)
        {
            return ModelTable.DeleteList(Table, Key, clientIDs);
        }

        /// <summary>The number of customers matching the where clause.</summary>
        public int GetRecordCount(string strWhere)
        {
            using (Conn conn = new Conn())
                return conn.ExecuteCount("select count(*) from HL_Client where " + (strWhere == "" ? "1=1" : strWhere));
        }

        /// <summary>
        /// The customers matching the where clause numbered 1, 2, ... in the order given (newest
        /// first without one), rows startIndex to endIndex; a column "Row" holds the number.
        /// </summary>
        public DataSet GetListByPage(string strWhere, string orderby, int startIndex, int endIndex)
        {
            string order = string.IsNullOrEmpty(orderby) ? "T.ClientID desc" : orderby;
            using (Conn conn = new Conn())
                return conn.GetDataSet("select * from (select ROW_NUMBER() OVER (order by " + order + ") as Row, T.* from HL_Client T where "
                    + (strWhere == "" ? "1=1" : strWhere) + ") TT where TT.Row between " + startIndex + " and " + endIndex + " order by TT.Row");
        }
    }
}
