using System;
using System.Data;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// The site's ads (HL_AD): ADID, ZoneID (comma list of HL_ADZone ids), ADType (1 image,
    /// 2 Flash, 3 text, 4 code, 5 page), ADName, ImgUrl, ImgWidth, ImgHeight, FlashWmode, ADIntro,
    /// LinkUrl, LinkTarget (0 same window, 1 new), LinkAlt, Priority, CountView, CountClick (whether
    /// views / clicks are counted), Views, Clicks, AddTime, EndTime, Passed (approved). Each call
    /// opens and closes a connection of its own.
    /// </summary>
    public class AdBll
    {
        public AdBll()
        {
        }

        /// <summary>
        /// The ad's row (an empty table when there is none); CountView and CountClick come back as
        /// 'True'/'False', as the pages read them.
        /// </summary>
        public DataTable GetSingeleAd(int ADID)
        {
            using (Conn conn = new Conn())
                return conn.GetDataTable("select ADID,ZoneID,ADType,ADName,ImgUrl,ImgWidth,ImgHeight,FlashWmode,ADIntro,LinkUrl,LinkTarget,LinkAlt,Priority,"
                    + "case when CountView=1 then 'True' else 'False' end as CountView,case when CountClick=1 then 'True' else 'False' end as CountClick,"
                    + "Views,Clicks,AddTime,EndTime,Passed from HL_AD where ADID=@ADID",
                    conn.CreateParameter("@ADID", DbType.Int32, ADID));
        }

        public bool DeleteAd(int ADID)
        {
            using (Conn conn = new Conn())
                return conn.Execute("delete from HL_AD where ADID=@ADID", conn.CreateParameter("@ADID", DbType.Int32, ADID)) > 0;
        }

        /// <summary>Deletes the ads of the comma list of ids (items that are no number are skipped).</summary>
        public bool DeleteAds(string ADIDList)
        {
            string ids = Text.CheckNumList(ADIDList);
            if (ids == "") return false;
            using (Conn conn = new Conn())
                return conn.Execute("delete from HL_AD where ADID in (" + ids + ")") > 0;
        }

        /// <summary>Approves (true) or withdraws the approval of the ads of the comma list of ids.</summary>
        public bool PassedAd(bool passed, string ADIDList)
        {
            string ids = Text.CheckNumList(ADIDList);
            if (ids == "") return false;
            using (Conn conn = new Conn())
                return conn.Execute("update HL_AD set Passed=@Passed where ADID in (" + ids + ")",
                    conn.CreateParameter("@Passed", DbType.Int16, (short)(passed ? 1 : 0))) > 0;
        }

        /// <summary>Counts a click on the ad; the ad's ADID and LinkUrl (no row when there is no such ad).</summary>
        public DataTable UpdateADCount(int ADID)
        {
            using (Conn conn = new Conn())
            {
                conn.Execute("update HL_AD set Clicks=isnull(Clicks,0)+1 where ADID=@ADID", conn.CreateParameter("@ADID", DbType.Int32, ADID));
                return conn.GetDataTable("select ADID,LinkUrl from HL_AD where ADID=@ADID", conn.CreateParameter("@ADID", DbType.Int32, ADID));
            }
        }

        /// <summary>Counts a view of the ad.</summary>
        public void UpdateAdViews(int ADID)
        {
            using (Conn conn = new Conn())
                conn.Execute("update HL_AD set Views=isnull(Views,0)+1 where ADID=@ADID", conn.CreateParameter("@ADID", DbType.Int32, ADID));
        }
    }
}
