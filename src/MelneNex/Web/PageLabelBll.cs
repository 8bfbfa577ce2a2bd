using System;
using System.Data;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// Page labels (HL_PageLabel: ID, Name, Type, Template, CreateTime): reusable pieces of template
    /// that a template takes in with {HL.PageLabel ID="Name" } (see Template). Built with a page's
    /// Conn it works on that connection; built without one each call opens and closes a connection of
    /// its own.
    /// </summary>
    public class PageLabelBll
    {
        private readonly Conn conn;

        public PageLabelBll()
        {
        }

        public PageLabelBll(Conn conn)
        {
            this.conn = conn;
        }

        private T Use<T>(Func<Conn, T> work)
        {
            if (conn != null) return work(conn);
            using (Conn own = new Conn()) return work(own);
        }

        /// <summary>The page label classes in use (column Type), by name.</summary>
        public DataTable GetPageLabelType()
        {
            return Use(c => c.GetDataTable("select distinct Type from HL_PageLabel where Type<>'' order by Type"));
        }

        /// <summary>The page labels of that class ("": every one), the newest first.</summary>
        public DataTable GetPageLabelByType(string Type)
        {
            if (string.IsNullOrEmpty(Type)) return Use(c => c.GetDataTable("select * from HL_PageLabel order by ID desc"));
            return Use(c => c.GetDataTable("select * from HL_PageLabel where Type=@Type order by ID desc", c.CreateParameter("@Type", DbType.String, Type)));
        }

        public DataTable GetPageLabelByID(int ID)
        {
            return Use(c => c.GetDataTable("select * from HL_PageLabel where ID=@ID", c.CreateParameter("@ID", DbType.Int32, ID)));
        }

        public DataTable GetPageLabelByName(string Name)
        {
            return Use(c => c.GetDataTable("select * from HL_PageLabel where Name=@Name", c.CreateParameter("@Name", DbType.String, Name ?? "")));
        }

        public bool AddPageLabel(string Name, string Type, string Template)
        {
            return Use(c => c.Execute("insert into HL_PageLabel(Name,Type,Template,CreateTime) values(@Name,@Type,@Template,getdate())",
                c.CreateParameter("@Name", DbType.String, Name ?? ""),
                c.CreateParameter("@Type", DbType.String, Type ?? ""),
                c.CreateParameter("@Template", DbType.String, Template ?? "")) > 0);
        }

        public bool UpdatePageLabel(int ID, string Name, string Type, string Template)
        {
            return Use(c => c.Execute("update HL_PageLabel set Name=@Name,Type=@Type,Template=@Template where ID=@ID",
                c.CreateParameter("@Name", DbType.String, Name ?? ""),
                c.CreateParameter("@Type", DbType.String, Type ?? ""),
                c.CreateParameter("@Template", DbType.String, Template ?? ""),
                c.CreateParameter("@ID", DbType.Int32, ID)) > 0);
        }

        public bool DeletePageLabel(int ID)
        {
            return Use(c => c.Execute("delete from HL_PageLabel where ID=@ID", c.CreateParameter("@ID", DbType.Int32, ID)) > 0);
        }

        /// <summary>Copies the page label under the name "&lt;name&gt;_复件".</summary>
        public bool CopyPageLabelByID(int ID)
        {
            return Use(c => c.Execute("insert into HL_PageLabel(Name,Type,Template,CreateTime) select Name+'_复件',Type,Template,getdate() from HL_PageLabel where ID=@ID",
                c.CreateParameter("@ID", DbType.Int32, ID)) > 0);
        }
    }
}
