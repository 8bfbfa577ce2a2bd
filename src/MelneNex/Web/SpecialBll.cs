using System;
using System.Data;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// Specials (HL_Special): topic pages that gather home-page articles (HLShop_IndexArticle.SpecialID).
    /// Columns: SpecialID, ClassID, SpecialName, SpecialDir (the static page's name), Readme, Tips,
    /// SpecialPicUrl, Template (a template file under TemplateDir, "" = the SpecialDefault page),
    /// SkinID (-1 = the project's default "Special" skin), OpenType (0 same window, 1 new window),
    /// MaxPerPage, OrderID, IsElite, IsVisible, CreateTime. The flags come back as 'True'/'False',
    /// as the pages read them. Built with a page's Conn it works on that connection; built without
    /// one each call opens and closes a connection of its own.
    /// </summary>
    public class SpecialBll
    {
        private readonly Conn conn;

        public SpecialBll()
        {
        }

        public SpecialBll(Conn conn)
        {
            this.conn = conn;
        }

        private T Use<T>(Func<Conn, T> work)
        {
            if (conn != null) return work(conn);
            using (Conn own = new Conn()) return work(own);
        }

        private const string Columns = "SpecialID,ClassID,SpecialName,SpecialDir,Readme,Tips,SpecialPicUrl,Template,SkinID,OpenType,MaxPerPage,OrderID,"
            + "case when IsElite=1 then 'True' else 'False' end as IsElite,case when IsVisible=1 then 'True' else 'False' end as IsVisible,CreateTime";

        /// <summary>Every special, in its order (OrderID, then the newest).</summary>
        public DataTable GetAllSpcilaid()
        {
            return Use(c => c.GetDataTable("select " + Columns + " from HL_Special order by OrderID, SpecialID desc"));
        }

        /// <summary>The specials for a list to choose from: SpecialID and SpecialName, the first row 0 "不指定" (none).</summary>
        public DataTable GetAllSpcilNameID()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("SpecialID", typeof(int));
            dt.Columns.Add("SpecialName", typeof(string));
            dt.Rows.Add(0, "不指定");
            foreach (DataRow row in GetAllSpcilaid().Rows)
                dt.Rows.Add(Convert.ToInt32(row["SpecialID"]), row["SpecialName"].ToString());
            return dt;
        }

        /// <summary>The special's row (an empty table when there is none).</summary>
        public DataTable GetSpecialByID(int SpecialID)
        {
            return Use(c => c.GetDataTable("select " + Columns + " from HL_Special where SpecialID=@SpecialID",
                c.CreateParameter("@SpecialID", DbType.Int32, SpecialID)));
        }

        /// <summary>Whether a special already uses that directory.</summary>
        public bool GetSpcilaidByDir(string SpecialDir)
        {
            return GetSpcilaidByDir(SpecialDir, 0);
        }

        /// <summary>Whether a special other than <paramref name="SpecialID"/> already uses that directory.</summary>
        public bool GetSpcilaidByDir(string SpecialDir, int SpecialID)
        {
            return Use(c => c.ExecuteCount("select count(*) from HL_Special where SpecialDir=@SpecialDir and SpecialID<>@SpecialID",
                c.CreateParameter("@SpecialDir", DbType.String, SpecialDir ?? ""),
                c.CreateParameter("@SpecialID", DbType.Int32, SpecialID))) > 0;
        }

        /// <summary>Whether a special already has that name.</summary>
        public bool isNameRepeat(string SpecialName)
        {
            return isNameRepeat(SpecialName, 0);
        }

        /// <summary>Whether a special other than <paramref name="SpecialID"/> already has that name.</summary>
        public bool isNameRepeat(string SpecialName, int SpecialID)
        {
            return Use(c => c.ExecuteCount("select count(*) from HL_Special where SpecialName=@SpecialName and SpecialID<>@SpecialID",
                c.CreateParameter("@SpecialName", DbType.String, SpecialName ?? ""),
                c.CreateParameter("@SpecialID", DbType.Int32, SpecialID))) > 0;
        }

        /// <summary>Adds a special; <paramref name="SpecialID"/> is not used (the table numbers the rows).</summary>
        public bool AddSpeial(string ClassID, bool IsElite, bool IsVisible, int OrderID, int OpenType, string Tips, string Readme,
            int SkinID, string SpecialDir, string SpecialName, string SpecialPicUrl, string Template, int MaxPerPage, int SpecialID)
        {
            return Use(c => c.Execute("insert into HL_Special(ClassID,SpecialName,SpecialDir,Readme,Tips,SpecialPicUrl,Template,SkinID,OpenType,MaxPerPage,OrderID,IsElite,IsVisible,CreateTime)"
                + " values(@ClassID,@SpecialName,@SpecialDir,@Readme,@Tips,@SpecialPicUrl,@Template,@SkinID,@OpenType,@MaxPerPage,@OrderID,@IsElite,@IsVisible,getdate())",
                Parameters(c, ClassID, IsElite, IsVisible, OrderID, OpenType, Tips, Readme, SkinID, SpecialDir, SpecialName, SpecialPicUrl, Template, MaxPerPage, SpecialID)) > 0);
        }

        /// <summary>Saves the special <paramref name="SpecialID"/>.</summary>
        public bool UpdateSpecial(string ClassID, bool IsElite, bool IsVisible, int OrderID, int OpenType, string Tips, string Readme,
            int SkinID, string SpecialDir, string SpecialName, string SpecialPicUrl, string Template, int MaxPerPage, int SpecialID)
        {
            return Use(c => c.Execute("update HL_Special set ClassID=@ClassID,SpecialName=@SpecialName,SpecialDir=@SpecialDir,Readme=@Readme,Tips=@Tips,"
                + "SpecialPicUrl=@SpecialPicUrl,Template=@Template,SkinID=@SkinID,OpenType=@OpenType,MaxPerPage=@MaxPerPage,OrderID=@OrderID,"
                + "IsElite=@IsElite,IsVisible=@IsVisible where SpecialID=@SpecialID",
                Parameters(c, ClassID, IsElite, IsVisible, OrderID, OpenType, Tips, Readme, SkinID, SpecialDir, SpecialName, SpecialPicUrl, Template, MaxPerPage, SpecialID)) > 0);
        }

        private static IDbDataParameter[] Parameters(Conn c, string ClassID, bool IsElite, bool IsVisible, int OrderID, int OpenType, string Tips,
            string Readme, int SkinID, string SpecialDir, string SpecialName, string SpecialPicUrl, string Template, int MaxPerPage, int SpecialID)
        {
            return new IDbDataParameter[]
            {
                c.CreateParameter("@ClassID", DbType.String, ClassID ?? ""),
                c.CreateParameter("@SpecialName", DbType.String, SpecialName ?? ""),
                c.CreateParameter("@SpecialDir", DbType.String, SpecialDir ?? ""),
                c.CreateParameter("@Readme", DbType.String, Readme ?? ""),
                c.CreateParameter("@Tips", DbType.String, Tips ?? ""),
                c.CreateParameter("@SpecialPicUrl", DbType.String, SpecialPicUrl ?? ""),
                c.CreateParameter("@Template", DbType.String, Template ?? ""),
                c.CreateParameter("@SkinID", DbType.Int32, SkinID),
                c.CreateParameter("@OpenType", DbType.Int32, OpenType),
                c.CreateParameter("@MaxPerPage", DbType.Int32, MaxPerPage),
                c.CreateParameter("@OrderID", DbType.Int32, OrderID),
                c.CreateParameter("@IsElite", DbType.Int16, (short)(IsElite ? 1 : 0)),
                c.CreateParameter("@IsVisible", DbType.Int16, (short)(IsVisible ? 1 : 0)),
                c.CreateParameter("@SpecialID", DbType.Int32, SpecialID)
            };
        }

        /// <summary>Deletes the special; its articles keep their SpecialID.</summary>
        public bool DeleteSpecial(int SpecialID)
        {
            return Use(c => c.Execute("delete from HL_Special where SpecialID=@SpecialID",
                c.CreateParameter("@SpecialID", DbType.Int32, SpecialID)) > 0);
        }
    }
}
