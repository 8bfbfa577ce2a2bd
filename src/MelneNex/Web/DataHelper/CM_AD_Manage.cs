using System;
using System.Data;
using MelneNex.Common;

namespace MelneNex.Web.DataHelper
{
    /// <summary>
    /// Regional ads (CM_Advertisement): AdID, AdName, AdLocation (the slot), Province, City, Area
    /// (the region it shows in: a province, a city or an area of it), SortID, BeginTime, EndTime,
    /// LinkUrl, LinkTip, ImgPath, AdIntro, Enabled, IsDel (1 = in use), CreateTime. The list leaves
    /// out the home page's fixed slots 版位一 to 版位四. Each call opens and closes a connection of
    /// its own.
    /// </summary>
    public class CM_AD_Manage
    {
        public CM_AD_Manage()
        {
        }

        private const string Columns = "AdID,AdName,AdLocation,Province,City,Area,SortID,BeginTime,EndTime,LinkUrl,LinkTip,ImgPath,AdIntro,Enabled,IsDel,CreateTime";

        /// <summary>
        /// One page (1-based) of the ads in use outside the fixed slots, the newest first.
        /// <paramref name="where"/> is the list page's own filter: "" or clauses each starting with " and ".
        /// </summary>
        public DataTable GetAllAd(int pageSize, int pageIndex, string where)
        {
            if (pageSize < 1) pageSize = 10;
            if (pageIndex < 1) pageIndex = 1;
            using (Conn conn = new Conn())
                return conn.GetDataTable("select * from (select ROW_NUMBER() OVER (order by AdID desc) as row," + Columns + " from CM_Advertisement"
                    + " where AdLocation<>'版位一' and AdLocation<>'版位二' and AdLocation<>'版位三' and AdLocation<>'版位四' and IsDel=1 " + (where ?? "")
                    + ") as t where row between " + ((pageIndex - 1) * pageSize + 1) + " and " + (pageIndex * pageSize) + " order by row");
        }

        /// <summary>The ad's row (an empty table when there is none).</summary>
        public DataTable GetAdByID(int AdID)
        {
            using (Conn conn = new Conn())
                return conn.GetDataTable("select " + Columns + " from CM_Advertisement where AdID=@AdID", conn.CreateParameter("@AdID", DbType.Int32, AdID));
        }

        public bool AddAdvertisment(string AdName, string AdLocation, string Province, string City, string Area, int SortID, DateTime BeginTime,
            DateTime EndTime, string LinkUrl, string LinkTip, string ImgPath, string AdIntro, int Enabled)
        {
            using (Conn conn = new Conn())
                return conn.Execute("insert into CM_Advertisement(AdName,AdLocation,Province,City,Area,SortID,BeginTime,EndTime,LinkUrl,LinkTip,ImgPath,AdIntro,Enabled,IsDel,CreateTime)"
                    + " values(@AdName,@AdLocation,@Province,@City,@Area,@SortID,@BeginTime,@EndTime,@LinkUrl,@LinkTip,@ImgPath,@AdIntro,@Enabled,1,getdate())",
                    Parameters(conn, 0, AdName, AdLocation, Province, City, Area, SortID, BeginTime, EndTime, LinkUrl, LinkTip, ImgPath, AdIntro, Enabled)) > 0;
        }

        /// <summary>Saves the ad; false when <paramref name="AdID"/> is no number or there is no such ad.</summary>
        public bool UpdateAdvertisment(string AdID, string AdName, string AdLocation, string Province, string City, string Area, int SortID,
            DateTime BeginTime, DateTime EndTime, string LinkUrl, string LinkTip, string ImgPath, string AdIntro, int Enabled)
        {
            int id;
            if (!int.TryParse(AdID, out id)) return false;
            using (Conn conn = new Conn())
                return conn.Execute("update CM_Advertisement set AdName=@AdName,AdLocation=@AdLocation,Province=@Province,City=@City,Area=@Area,SortID=@SortID,"
                    + "BeginTime=@BeginTime,EndTime=@EndTime,LinkUrl=@LinkUrl,LinkTip=@LinkTip,ImgPath=@ImgPath,AdIntro=@AdIntro,Enabled=@Enabled where AdID=@AdID",
                    Parameters(conn, id, AdName, AdLocation, Province, City, Area, SortID, BeginTime, EndTime, LinkUrl, LinkTip, ImgPath, AdIntro, Enabled)) > 0;
        }

        private static IDbDataParameter[] Parameters(Conn c, int AdID, string AdName, string AdLocation, string Province, string City, string Area, int SortID,
            DateTime BeginTime, DateTime EndTime, string LinkUrl, string LinkTip, string ImgPath, string AdIntro, int Enabled)
        {
            return new IDbDataParameter[]
            {
                c.CreateParameter("@AdName", DbType.String, AdName ?? ""),
                c.CreateParameter("@AdLocation", DbType.String, AdLocation ?? ""),
                c.CreateParameter("@Province", DbType.String, Province ?? ""),
                c.CreateParameter("@City", DbType.String, City ?? ""),
                c.CreateParameter("@Area", DbType.String, Area ?? ""),
                c.CreateParameter("@SortID", DbType.Int32, SortID),
                c.CreateParameter("@BeginTime", DbType.DateTime, BeginTime),
                c.CreateParameter("@EndTime", DbType.DateTime, EndTime),
                c.CreateParameter("@LinkUrl", DbType.String, LinkUrl ?? ""),
                c.CreateParameter("@LinkTip", DbType.String, LinkTip ?? ""),
                c.CreateParameter("@ImgPath", DbType.String, ImgPath ?? ""),
                c.CreateParameter("@AdIntro", DbType.String, AdIntro ?? ""),
                c.CreateParameter("@Enabled", DbType.Int16, (short)Enabled),
                c.CreateParameter("@AdID", DbType.Int32, AdID)
            };
        }
    }
}
