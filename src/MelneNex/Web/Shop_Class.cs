using System;
using System.Collections.Generic;
using System.Data;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// The product classes (HLShop_Class), a tree: ParentID 0 is a root; ParentPath is the comma
    /// list of the ancestors' ids starting with 0 ("0" for a root, "0,1" for a child of 1); Depth
    /// 0 is a root; RootID is the root's id; OrderByID orders brothers. ItemCount, ShopCount and
    /// ProductCount count what is filed under the class.
    /// Built with a page's Conn it works on that connection; built without one (or used through
    /// <see cref="instance"/>) each call opens and closes a connection of its own.
    /// </summary>
    public class Shop_Class
    {
        private static readonly Shop_Class _instance = new Shop_Class();

        public static Shop_Class instance
        {
            get { return _instance; }
        }

        private readonly Conn conn;

        public Shop_Class()
        {
        }

        public Shop_Class(Conn conn)
        {
            this.conn = conn;
        }

        private T Use<T>(Func<Conn, T> work)
        {
            if (conn != null) return work(conn);
            using (Conn own = new Conn()) return work(own);
        }

        private const string Order = " order by RootID asc, OrderByID asc, ClassID asc";

        private DataTable Select(string where)
        {
            return Use(c => c.GetDataTable("select * from HLShop_Class" + where + Order));
        }

        /// <summary>The root classes (ParentID 0), in their order.</summary>
        public DataTable GetRootClass()
        {
            return Select(" where ParentID=0");
        }

        /// <summary>Every class, in root and then brother order.</summary>
        public DataTable GetAllClass()
        {
            return Select("");
        }

        /// <summary>The class's row (an empty table when there is none).</summary>
        public DataTable GetClassByClassID(int ClassID)
        {
            return Use(c => c.GetDataTable("select * from HLShop_Class where ClassID=@ClassID",
                c.CreateParameter("@ClassID", DbType.Int32, ClassID)));
        }

        /// <summary>The class's name, "" when there is none.</summary>
        public string GetClassNameByClassID(int ClassID)
        {
            object name = Use(c => c.GetScalar("select ClassName from HLShop_Class where ClassID=@ClassID",
                c.CreateParameter("@ClassID", DbType.Int32, ClassID)));
            return name == null ? "" : name.ToString();
        }

        /// <summary>The classes directly under that one (0: the roots).</summary>
        public DataTable GetChildClassByParnetID(int ParentID)
        {
            return Use(c => c.GetDataTable("select * from HLShop_Class where ParentID=@ParentID" + Order,
                c.CreateParameter("@ParentID", DbType.Int32, ParentID)));
        }

        /// <summary>
        /// Every class below that one at any depth (0: every class), each after its parent, in
        /// brother order.
        /// </summary>
        public DataTable GetAllChildClassByParnetID(int ParentID)
        {
            DataTable all = GetAllClass();
            DataTable result = all.Clone();
            foreach (DataRow row in TreeOrder(all, ParentID, 0))
                result.ImportRow(row);
            return result;
        }

        /// <summary>
        /// The path from the root down to that class, the class itself last (ClassID, ClassName, ...).
        /// For 0 or less: the root classes.
        /// </summary>
        public DataTable GetAllParentClass(int ClassID)
        {
            if (ClassID <= 0) return GetRootClass();
            return GetClassMapPathByParentID(ClassID);
        }

        /// <summary>
        /// The path from the root down to that class, the class itself last; empty when there is
        /// no such class.
        /// </summary>
        public DataTable GetClassMapPathByParentID(int ClassID)
        {
            DataTable self = GetClassByClassID(ClassID);
            if (self.Rows.Count == 0) return self;
            List<int> ids = ParentIDs(self.Rows[0]["ParentPath"]);
            ids.Add(ClassID);
            DataTable chain = Use(c => c.GetDataTable("select * from HLShop_Class where ClassID in (" + Join(ids) + ")"));
            DataTable result = chain.Clone();
            foreach (int id in ids)
                foreach (DataRow row in chain.Select("ClassID=" + id))
                    result.ImportRow(row);
            return result;
        }

        /// <summary>The first <paramref name="top"/> root classes.</summary>
        public DataTable GetClassListByParnetID(int top)
        {
            return GetClassListByParnetID(top, 0, 0);
        }

        /// <summary>The first <paramref name="top"/> classes directly under ParentID.</summary>
        public DataTable GetClassListByParnetID(int top, int ParentID)
        {
            return GetClassListByParnetID(top, 0, ParentID);
        }

        /// <summary>
        /// <paramref name="top"/> classes directly under ParentID, after skipping the first
        /// <paramref name="skip"/> of them (top 0 or less: all the rest).
        /// </summary>
        public DataTable GetClassListByParnetID(int top, int skip, int ParentID)
        {
            if (skip < 0) skip = 0;
            string range = top > 0 ? "row between " + (skip + 1) + " and " + (skip + top) : "row>" + skip;
            return Use(c => c.GetDataTable("select * from (select ROW_NUMBER() OVER (order by RootID asc, OrderByID asc, ClassID asc) as row, *"
                + " from HLShop_Class where ParentID=@ParentID) as t where " + range + " order by row",
                c.CreateParameter("@ParentID", DbType.Int32, ParentID)));
        }

        /// <summary>
        /// Every class as a list for a drop-down: ClassID, and ClassName indented by depth. The
        /// first row is ClassID 0, "不指定" (no class).
        /// </summary>
        public DataTable GetAllClassNameFillDropDown()
        {
            DataTable all = GetAllClass();
            DataTable result = new DataTable();
            result.Columns.Add("ClassID", typeof(int));
            result.Columns.Add("ClassName", typeof(string));
            result.Rows.Add(0, "不指定");
            foreach (DataRow row in TreeOrder(all, 0, 0))
            {
                int depth = ParentIDs(row["ParentPath"]).Count;
                string prefix = depth == 0 ? "" : new string('\u3000', depth) + "├ ";
                result.Rows.Add(Convert.ToInt32(row["ClassID"]), prefix + row["ClassName"]);
            }
            return result;
        }

        /// <summary>
        /// Counts something newly filed under the class, in it and in its ancestors:
        /// "addshop"/"delshop" change ShopCount, "addproduct"/"delproduct" ProductCount; both
        /// change ItemCount. An unknown kind changes nothing.
        /// </summary>
        public void UpdateItemCountByClassIDType(int ClassID, string type)
        {
            string set;
            switch ((type ?? "").ToLowerInvariant())
            {
                case "addshop": set = "ShopCount=isnull(ShopCount,0)+1,ItemCount=isnull(ItemCount,0)+1"; break;
                case "delshop": set = "ShopCount=isnull(ShopCount,0)-1,ItemCount=isnull(ItemCount,0)-1"; break;
                case "addproduct": set = "ProductCount=isnull(ProductCount,0)+1,ItemCount=isnull(ItemCount,0)+1"; break;
                case "delproduct": set = "ProductCount=isnull(ProductCount,0)-1,ItemCount=isnull(ItemCount,0)-1"; break;
                default: return;
            }
            DataTable self = GetClassByClassID(ClassID);
            if (self.Rows.Count == 0) return;
            List<int> ids = ParentIDs(self.Rows[0]["ParentPath"]);
            ids.Add(ClassID);
            Use(c => c.Execute("update HLShop_Class set " + set + " where ClassID in (" + Join(ids) + ")"));
        }

        // The ancestors' ids in a ParentPath, root first, without the leading 0.
        private static List<int> ParentIDs(object parentPath)
        {
            List<int> ids = new List<int>();
            string path = parentPath == null || parentPath == DBNull.Value ? "" : parentPath.ToString();
            foreach (string part in path.Split(','))
            {
                int id;
                if (int.TryParse(part.Trim(), out id) && id > 0) ids.Add(id);
            }
            return ids;
        }

        private static string Join(List<int> ids)
        {
            List<string> parts = new List<string>();
            foreach (int id in ids) parts.Add(id.ToString());
            return parts.Count == 0 ? "0" : string.Join(",", parts.ToArray());
        }

        // The rows below parentID, depth first, each after its parent (guards against loops).
        private static List<DataRow> TreeOrder(DataTable all, int parentID, int level)
        {
            List<DataRow> list = new List<DataRow>();
            if (level > 50) return list;
            foreach (DataRow row in all.Rows)
            {
                if (Convert.ToInt32(row["ParentID"]) != parentID) continue;
                int id = Convert.ToInt32(row["ClassID"]);
                list.Add(row);
                if (id != parentID) list.AddRange(TreeOrder(all, id, level + 1));
            }
            return list;
        }
    }
}
