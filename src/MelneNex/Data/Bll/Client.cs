using System.Data;
using MelneNex.Common;

namespace MelneNex.Data.Bll
{
    /// <summary>The members' customers (HL_Client).</summary>
    public class Client : ModelTable<MelneNex.Data.Model.Client>
    {
        private static readonly Client _instance = new Client();

        public static Client instance
        {
            get { return _instance; }
        }

        /// <summary>Update leaves CreateTime as it is.</summary>
        public Client() : base("HL_Client", "ClientID", "CreateTime")
        {
        }

        /// <summary>The member's customer with that name, null when there is none.</summary>
        public MelneNex.Data.Model.Client GetClientByClientName(string clientName, int owner)
        {
            using (Conn conn = new Conn())
                return First("ClientName=@ClientName and Owner=@Owner",
                    conn.CreateParameter("@ClientName", DbType.String, clientName ?? ""), conn.CreateParameter("@Owner", DbType.Int32, owner));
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
