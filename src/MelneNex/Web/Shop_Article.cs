using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// The mall's own articles (HLShop_IndexArticle), grouped by channel: ChannelID is the id of
    /// an HLShop_Module row. Status 1 = published, 0 = waiting / expired, -1 = refused.
    /// Built with a page's Conn it works on that connection; built without one (or used through
    /// <see cref="instance"/>) each call opens and closes a connection of its own.
    /// </summary>
    public class Shop_Article
    {
        private static readonly Shop_Article _instance = new Shop_Article();

        public static Shop_Article instance
        {
            get { return _instance; }
        }

        private readonly Conn conn;

        // What the last GetAllArticle found, for ShowPagePanel.
        private int recordCount;
        private int pageIndex = 1;
        private int pageSize = 15;

        public Shop_Article()
        {
        }

        public Shop_Article(Conn conn)
        {
            this.conn = conn;
        }

        private T Use<T>(Func<Conn, T> work)
        {
            if (conn != null) return work(conn);
            using (Conn own = new Conn()) return work(own);
        }

        private static IDbDataParameter P(Conn c, string name, DbType type, object value)
        {
            return c.CreateParameter(name, type, value);
        }

        /// <summary>
        /// The newest <paramref name="count"/> published articles of that module (channel), for the
        /// home page. Columns: ArticleID, ChannelID, ModuleID (= ChannelID), ShortTitle, Title
        /// (= ShortTitle), LongTitle, ArticleType, UploadPicUrl, LinkType, LinkUrl, Hits, Editor,
        /// Author (= Editor), InputTime, CreateTime (= InputTime), UpdateTime, OnTop, Elite,
        /// IsHighDisplay, Url (the address to open: LinkUrl for a link article, else ShowArticle.aspx?id=).
        /// </summary>
        public DataTable GetArticleByModuleID2(int moduleID, int count)
        {
            DataTable dt = Use(c => c.GetDataTable("select " + (count > 0 ? "top " + count + " " : "")
                + "ArticleID,ChannelID,ChannelID as ModuleID,ShortTitle,ShortTitle as Title,LongTitle,ArticleType,UploadPicUrl,LinkType,LinkUrl,"
                + "Hits,Editor,Editor as Author,InputTime,InputTime as CreateTime,UpdateTime,OnTop,Elite,IsHighDisplay"
                + " from HLShop_IndexArticle where ChannelID=@ChannelID and Status=1"
                + " order by InputTime desc, ArticleID desc",
                P(c, "@ChannelID", DbType.Int32, moduleID)));
            dt.Columns.Add("Url", typeof(string));
            foreach (DataRow row in dt.Rows)
            {
                string link = row["LinkUrl"] == DBNull.Value ? "" : row["LinkUrl"].ToString();
                row["Url"] = row["LinkType"].ToString() == "1" && link != "" ? link : "ShowArticle.aspx?id=" + row["ArticleID"];
            }
            dt.AcceptChanges();
            return dt;
        }

        /// <summary>
        /// The article's row with every column, plus LognTitle (the pages' spelling of LongTitle).
        /// An empty table when there is none.
        /// </summary>
        public DataTable GetArticleByArticleID(int ArticleID)
        {
            return Use(c => c.GetDataTable("select *, LongTitle as LognTitle from HLShop_IndexArticle where ArticleID=@ArticleID",
                P(c, "@ArticleID", DbType.Int32, ArticleID)));
        }

        /// <summary>
        /// The published article of the same channel just before (<paramref name="prev"/> true:
        /// the next lower ArticleID) or after this one; ArticleID and ShortTitle, no row when there
        /// is none.
        /// </summary>
        public DataTable GetArticlePrevAndNextByArticleId(int ArticleID, bool prev)
        {
            return Use(c => c.GetDataTable("select top 1 ArticleID,ShortTitle,LongTitle,ChannelID from HLShop_IndexArticle"
                + " where Status=1 and ChannelID=(select ChannelID from HLShop_IndexArticle where ArticleID=@ArticleID)"
                + (prev ? " and ArticleID<@ArticleID order by ArticleID desc" : " and ArticleID>@ArticleID order by ArticleID asc"),
                P(c, "@ArticleID", DbType.Int32, ArticleID)));
        }

        /// <summary>Counts one more reading.</summary>
        public void UpdateHits(int ArticleID)
        {
            Use(c => c.Execute("update HLShop_IndexArticle set Hits=isnull(Hits,0)+1 where ArticleID=@ArticleID",
                P(c, "@ArticleID", DbType.Int32, ArticleID)));
        }

        public bool AddNewArticle(int ChannelID, int ClassID, string ArticleType, int ModuleID, string ShortTitle,
            string LongTitle, string ArticleContent, string LinkUrl, int OnlyYill, string UploadPicUrl, DateTime InputTime, int Hits,
            string Editor, int OnTop, int Elite, int Validay, int Status, int SpecialID,
            string PicUrl, int IsHighDisplay, int LinkType, string TemplatePath)
        {
            return Use(c => c.Execute("insert into HLShop_IndexArticle(ChannelID,ClassID,ArticleType,ModuleID,ShortTitle,LongTitle,ArticleContent,LinkUrl,OnlyYill,"
                + "UploadPicUrl,InputTime,UpdateTime,Hits,Editor,OnTop,Elite,Validay,Status,SpecialID,PicUrl,IsHighDisplay,LinkType,TemplatePath)"
                + " values(@ChannelID,@ClassID,@ArticleType,@ModuleID,@ShortTitle,@LongTitle,@ArticleContent,@LinkUrl,@OnlyYill,"
                + "@UploadPicUrl,@InputTime,getdate(),@Hits,@Editor,@OnTop,@Elite,@Validay,@Status,@SpecialID,@PicUrl,@IsHighDisplay,@LinkType,@TemplatePath)",
                P(c, "@ChannelID", DbType.Int32, ChannelID),
                P(c, "@ClassID", DbType.Int32, ClassID),
                P(c, "@ArticleType", DbType.String, ArticleType ?? ""),
                P(c, "@ModuleID", DbType.Int32, ModuleID),
                P(c, "@ShortTitle", DbType.String, ShortTitle ?? ""),
                P(c, "@LongTitle", DbType.String, LongTitle ?? ""),
                P(c, "@ArticleContent", DbType.String, ArticleContent ?? ""),
                P(c, "@LinkUrl", DbType.String, LinkUrl ?? ""),
                P(c, "@OnlyYill", DbType.Int32, OnlyYill),
                P(c, "@UploadPicUrl", DbType.String, UploadPicUrl ?? ""),
                P(c, "@InputTime", DbType.DateTime, InputTime),
                P(c, "@Hits", DbType.Int32, Hits),
                P(c, "@Editor", DbType.String, Editor ?? ""),
                P(c, "@OnTop", DbType.Int32, OnTop),
                P(c, "@Elite", DbType.Int32, Elite),
                P(c, "@Validay", DbType.Int32, Validay),
                P(c, "@Status", DbType.Int32, Status),
                P(c, "@SpecialID", DbType.Int32, SpecialID),
                P(c, "@PicUrl", DbType.String, PicUrl ?? ""),
                P(c, "@IsHighDisplay", DbType.Int32, IsHighDisplay),
                P(c, "@LinkType", DbType.Int32, LinkType),
                P(c, "@TemplatePath", DbType.String, TemplatePath ?? "")) > 0);
        }

        /// <summary>
        /// Saves the article. An empty picture URL (no new file uploaded) keeps the stored pictures.
        /// </summary>
        public bool UpdateArticle(int ArticleID, int ChannelID, int ClassID, string ArticleType, int ModuleID, string ShortTitle,
            string LongTitle, string ArticleContent, string LinkUrl, int OnlyYill, string UploadPicUrl, int Hits,
            string Editor, int OnTop, int Elite, int Validay, int Status, int SpecialID, DateTime InputTime,
            string PicUrl, int IsHighDisplay, int LinkType, string TemplatePath)
        {
            return Use(c =>
            {
                List<IDbDataParameter> ps = new List<IDbDataParameter>
                {
                    P(c, "@ChannelID", DbType.Int32, ChannelID),
                    P(c, "@ClassID", DbType.Int32, ClassID),
                    P(c, "@ArticleType", DbType.String, ArticleType ?? ""),
                    P(c, "@ModuleID", DbType.Int32, ModuleID),
                    P(c, "@ShortTitle", DbType.String, ShortTitle ?? ""),
                    P(c, "@LongTitle", DbType.String, LongTitle ?? ""),
                    P(c, "@ArticleContent", DbType.String, ArticleContent ?? ""),
                    P(c, "@LinkUrl", DbType.String, LinkUrl ?? ""),
                    P(c, "@OnlyYill", DbType.Int32, OnlyYill),
                    P(c, "@Hits", DbType.Int32, Hits),
                    P(c, "@Editor", DbType.String, Editor ?? ""),
                    P(c, "@OnTop", DbType.Int32, OnTop),
                    P(c, "@Elite", DbType.Int32, Elite),
                    P(c, "@Validay", DbType.Int32, Validay),
                    P(c, "@Status", DbType.Int32, Status),
                    P(c, "@SpecialID", DbType.Int32, SpecialID),
                    P(c, "@InputTime", DbType.DateTime, InputTime),
                    P(c, "@IsHighDisplay", DbType.Int32, IsHighDisplay),
                    P(c, "@LinkType", DbType.Int32, LinkType),
                    P(c, "@TemplatePath", DbType.String, TemplatePath ?? ""),
                    P(c, "@ArticleID", DbType.Int32, ArticleID)
                };
                string pictures = "";
                if (!string.IsNullOrEmpty(UploadPicUrl))
                {
                    pictures += ",UploadPicUrl=@UploadPicUrl";
                    ps.Add(P(c, "@UploadPicUrl", DbType.String, UploadPicUrl));
                }
                if (!string.IsNullOrEmpty(PicUrl))
                {
                    pictures += ",PicUrl=@PicUrl";
                    ps.Add(P(c, "@PicUrl", DbType.String, PicUrl));
                }
                return c.Execute("update HLShop_IndexArticle set ChannelID=@ChannelID,ClassID=@ClassID,ArticleType=@ArticleType,ModuleID=@ModuleID,"
                    + "ShortTitle=@ShortTitle,LongTitle=@LongTitle,ArticleContent=@ArticleContent,LinkUrl=@LinkUrl,OnlyYill=@OnlyYill,"
                    + "Hits=@Hits,Editor=@Editor,OnTop=@OnTop,Elite=@Elite,Validay=@Validay,Status=@Status,SpecialID=@SpecialID,"
                    + "InputTime=@InputTime,IsHighDisplay=@IsHighDisplay,LinkType=@LinkType,TemplatePath=@TemplatePath,UpdateTime=getdate()"
                    + pictures + " where ArticleID=@ArticleID", ps.ToArray()) > 0;
            });
        }

        /// <summary>
        /// Runs a back-office action on the articles whose ids are in the comma list (anything that
        /// is not a number is skipped): delete, ontop, cancleontop, iselite, cancleelite, pass
        /// (Status 1), nopass (Status -1). False for an unknown action or no id.
        /// </summary>
        public bool EditArticle(string action, string ids)
        {
            string list = IdList(ids);
            if (list == "") return false;
            string sql;
            switch ((action ?? "").ToLowerInvariant())
            {
                case "delete": sql = "delete from HLShop_IndexArticle where ArticleID in (" + list + ")"; break;
                case "ontop": sql = "update HLShop_IndexArticle set OnTop=1 where ArticleID in (" + list + ")"; break;
                case "cancleontop": sql = "update HLShop_IndexArticle set OnTop=0 where ArticleID in (" + list + ")"; break;
                case "iselite": sql = "update HLShop_IndexArticle set Elite=1 where ArticleID in (" + list + ")"; break;
                case "cancleelite": sql = "update HLShop_IndexArticle set Elite=0 where ArticleID in (" + list + ")"; break;
                case "pass": sql = "update HLShop_IndexArticle set Status=1 where ArticleID in (" + list + ")"; break;
                case "nopass": sql = "update HLShop_IndexArticle set Status=-1 where ArticleID in (" + list + ")"; break;
                default: return false;
            }
            return Use(c => c.Execute(sql)) > 0;
        }

        // "3, 5,x,7" -> "3,5,7": only whole numbers go into the statement.
        private static string IdList(string ids)
        {
            List<string> list = new List<string>();
            foreach (string part in (ids ?? "").Split(','))
            {
                int id;
                if (int.TryParse(part.Trim(), out id)) list.Add(id.ToString());
            }
            return string.Join(",", list.ToArray());
        }

        /// <summary>
        /// One page (1-based) of the back office's list. <paramref name="whereStr"/> is the list
        /// page's own filter, either empty or starting with "Where". Columns: every column, plus
        /// ModuleTitle (the channel's name) and LinkTypeName ("本文章链接" for an article shown on
        /// the site, "外部链接" for a link). Remembers the count for ShowPagePanel.
        /// </summary>
        public DataTable GetAllArticle(int pageIndex, string whereStr, int pageSize)
        {
            if (pageSize < 1) pageSize = 15;
            if (pageIndex < 1) pageIndex = 1;
            string where = whereStr ?? "";
            this.pageSize = pageSize;
            recordCount = Use(c => c.ExecuteCount("select count(*) from HLShop_IndexArticle " + where));
            int pages = Math.Max(1, (recordCount + pageSize - 1) / pageSize);
            if (pageIndex > pages) pageIndex = pages;
            this.pageIndex = pageIndex;
            int first = (pageIndex - 1) * pageSize + 1;
            int last = pageIndex * pageSize;
            return Use(c => c.GetDataTable("select * from (select ROW_NUMBER() OVER (order by HLShop_IndexArticle.OnTop desc, HLShop_IndexArticle.ArticleID desc) as row,"
                + " HLShop_IndexArticle.*,"
                + " (select Title from HLShop_Module where HLShop_Module.id=HLShop_IndexArticle.ChannelID) as ModuleTitle,"
                + " (case when HLShop_IndexArticle.LinkType=1 then '外部链接' else '本文章链接' end) as LinkTypeName"
                + " from HLShop_IndexArticle " + where + ") as t where row between " + first + " and " + last + " order by row"));
        }

        /// <summary>
        /// The page links for the last GetAllArticle: "?Page=n" followed by
        /// <paramref name="linkHead"/> (the list's filters, each "&amp;Name=value").
        /// </summary>
        public string ShowPagePanel(string linkHead)
        {
            return Paging.Html(recordCount, pageSize, pageIndex, linkHead, "文章", "篇", true);
        }

        /// <summary>
        /// The published articles a list control shows.
        /// </summary>
        /// <param name="num">how many (0: all)</param>
        /// <param name="specialID">only that special (0: any)</param>
        /// <param name="moduleID">channel id or comma list of them ("-1" or "": any)</param>
        /// <param name="classID">class id or comma list ("-1", "0" or "": any)</param>
        /// <param name="dateStart">earliest InputTime ("" or not a date: no limit)</param>
        /// <param name="dateEnd">latest InputTime, the whole day counting</param>
        /// <param name="sortType">1 newest, 2 oldest, 3 most read, 4 least read, 5 ArticleID;
        /// anything else: on-top first, then newest</param>
        /// <param name="otherType">words in it narrow the list: "ontop", "elite", "hot" (50 hits or more)</param>
        /// <param name="showType">"img" or "imgtext": only articles with a picture</param>
        /// <param name="keyword">part of the title ("" any)</param>
        /// <param name="linkType">only that LinkType (negative: any)</param>
        /// <param name="summary">fill the summary column with the text of the content</param>
        /// <returns>every column plus "summary"</returns>
        public DataTable SearchArticle(int num, int specialID, string moduleID, string classID, string dateStart, string dateEnd,
            int sortType, string otherType, string showType, string keyword, int linkType, bool summary)
        {
            return Use(c =>
            {
                List<IDbDataParameter> ps = new List<IDbDataParameter>();
                StringBuilder where = new StringBuilder(" where Status=1");
                if (specialID > 0)
                {
                    where.Append(" and SpecialID=@SpecialID");
                    ps.Add(P(c, "@SpecialID", DbType.Int32, specialID));
                }
                string modules = IdList(moduleID);
                if (modules != "" && modules != "-1" && modules != "0") where.Append(" and ChannelID in (" + modules + ")");
                string classes = IdList(classID);
                if (classes != "" && classes != "-1" && classes != "0") where.Append(" and ClassID in (" + classes + ")");
                DateTime date;
                if (DateTime.TryParse(dateStart, out date))
                {
                    where.Append(" and InputTime>=@DateStart");
                    ps.Add(P(c, "@DateStart", DbType.DateTime, date.Date));
                }
                if (DateTime.TryParse(dateEnd, out date))
                {
                    where.Append(" and InputTime<@DateEnd");
                    ps.Add(P(c, "@DateEnd", DbType.DateTime, date.Date.AddDays(1)));
                }
                string other = (otherType ?? "").ToLowerInvariant();
                if (other.Contains("ontop")) where.Append(" and OnTop=1");
                if (other.Contains("elite")) where.Append(" and Elite=1");
                if (other.Contains("hot")) where.Append(" and Hits>=50");
                string show = (showType ?? "").ToLowerInvariant();
                if (show == "img" || show == "imgtext") where.Append(" and UploadPicUrl is not null and UploadPicUrl<>''");
                if (!string.IsNullOrEmpty(keyword))
                {
                    where.Append(" and ShortTitle like @Keyword");
                    ps.Add(P(c, "@Keyword", DbType.String, "%" + keyword + "%"));
                }
                if (linkType >= 0)
                {
                    where.Append(" and LinkType=@LinkType");
                    ps.Add(P(c, "@LinkType", DbType.Int32, linkType));
                }
                string order;
                switch (sortType)
                {
                    case 1: order = "InputTime desc, ArticleID desc"; break;
                    case 2: order = "InputTime asc, ArticleID asc"; break;
                    case 3: order = "Hits desc, ArticleID desc"; break;
                    case 4: order = "Hits asc, ArticleID asc"; break;
                    case 5: order = "ArticleID desc"; break;
                    default: order = "OnTop desc, InputTime desc, ArticleID desc"; break;
                }
                DataTable dt = c.GetDataTable("select " + (num > 0 ? "top " + num + " " : "") + "* from HLShop_IndexArticle"
                    + where + " order by " + order, ps.ToArray());
                if (!dt.Columns.Contains("summary")) dt.Columns.Add("summary", typeof(string));
                foreach (DataRow row in dt.Rows)
                    row["summary"] = summary ? PlainText(row["ArticleContent"] == DBNull.Value ? "" : row["ArticleContent"].ToString()) : "";
                dt.AcceptChanges();
                return dt;
            });
        }

        private static string PlainText(string html)
        {
            string text = Regex.Replace(html, "<[^>]*>", "");
            text = text.Replace("&nbsp;", " ");
            return Regex.Replace(text, @"\s+", " ").Trim();
        }
    }
}
