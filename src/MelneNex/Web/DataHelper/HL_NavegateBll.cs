using System.Data;
using MelneNex.Common;

namespace MelneNex.Web.DataHelper
{
    /// <summary>
    /// The site header's navigation links (HL_Navegate: id, title, position, link, order_number,
    /// remark), on the caller's connection. A title is used once.
    /// </summary>
    public class HL_NavegateBll
    {
        private readonly Conn conn;

        public HL_NavegateBll(Conn conn)
        {
            this.conn = conn;
        }

        /// <summary>Every link, by order_number.</summary>
        public DataTable GetLinksAll()
        {
            return conn.GetDataTable("select * from HL_Navegate order by order_number, id");
        }

        private IDbDataParameter[] Parameters(string title, string position, string link, long orderNumber, string remark)
        {
            return new IDbDataParameter[]
            {
                conn.CreateParameter("@title", DbType.String, title ?? ""),
                conn.CreateParameter("@position", DbType.String, position ?? ""),
                conn.CreateParameter("@link", DbType.String, link ?? ""),
                conn.CreateParameter("@order_number", DbType.Int64, orderNumber),
                conn.CreateParameter("@remark", DbType.String, remark ?? "")
            };
        }

        /// <summary>Adds a link; false when a link already has that title.</summary>
        public bool AddLink(string title, string position, string link, long orderNumber, string remark)
        {
            if (conn.ExecuteCount("select count(*) from HL_Navegate where title=@title", conn.CreateParameter("@title", DbType.String, title ?? "")) > 0)
                return false;
            return conn.Execute("insert into HL_Navegate(title,position,link,order_number,remark) values(@title,@position,@link,@order_number,@remark)",
                Parameters(title, position, link, orderNumber, remark)) > 0;
        }

        /// <summary>Changes the link; an empty remark keeps the one it has.</summary>
        public bool UpdateLink(long id, string title, string position, string link, long orderNumber, string remark)
        {
            return conn.Execute("update HL_Navegate set title=@title,position=@position,link=@link,order_number=@order_number"
                + (string.IsNullOrEmpty(remark) ? "" : ",remark=@remark") + " where id=" + id,
                Parameters(title, position, link, orderNumber, remark)) > 0;
        }

        public bool DeleteLink(long id)
        {
            return conn.Execute("delete from HL_Navegate where id=" + id) > 0;
        }
    }
}
