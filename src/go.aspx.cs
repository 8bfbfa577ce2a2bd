/*
 * Handles a promotion link click for the member named by the uid query value. The click is
 * accepted only if the sign parameter and the itnet cookie both match an MD5 of the visitor IP and
 * that uid, and the member exists and is not locked. If this IP has no recorded click within about
 * 24 hours, the configured PromotionScope points go to the member and the click is stored. Finally
 * a script moves the whole window to the site root.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data;
using MelneNex.Common;
using MelneNex.Data.Model;
using System.Data.SqlClient;
using MelneNex.Web;

public partial class Go : MelneNex.Web.MelneNex_Root
{
    protected int UID;

    protected void Page_Load(object sender, EventArgs e)
    {
        // A missing or unreadable uid reads as 0 and ends at the home page; Redirect with true
        // stops the rest of the page.
        UID = Fetch.GetID("uid");
        if (UID == 0)
            Response.Redirect("/", true);
        /*返回推广代理路径，通过cookie对象验证*/

        string ip = Fetch.UserIp;//ip
        string hthurl = Fetch.Referrer;//回退路径
        string comeurl = Fetch.Get("comeurl");//推广路径
        string msign = Fetch.Get("sign");//推广验证参数

        // The same hash is compared with the sign parameter and the itnet cookie, so a link counts
        // only from the IP it was signed for; err values 2, 3 and 4 show which check failed.
        string md5ip = Text.Md5(ip + "_SIGN_SALT_" + UID);//加密ip与uid
        if (!Text.CheckMd5Text(msign, md5ip))
            Response.Redirect("/?err=2", true);
        if (Request.Cookies["itnet"] == null) Response.Redirect("/?err=3", true);
        if (!Text.CheckMd5Text(Request.Cookies["itnet"].Value, md5ip))
            Response.Redirect("/?err=4", true);

        /*验证用户是否存在，防止过度提示*/
        DataTable user_dt = conn.GetDataTable("Select * From [HL_User] Where UserID=" + UID);
        if (user_dt.Rows.Count <= 0)
        {
            Finish();
            Response.Redirect("/", true);
        }
        if (Text.ToInt32(user_dt.Rows[0]["IsLocked"]) == 1)
        {
            Finish();
            Response.Redirect("/?err=5", true);
        }

        /*24小时内该IP无点击记录，则赠送积分，并将推广路径页相关数据入库*/
        string sql = "Select count(ID) From [HL_AdsClickRecorde] Where (DateDiff(hh,CreateTime,'" + System.DateTime.Now + "'))<=24 and ComeIP=@ComeIP";
        IDbDataParameter[] ipParms = new IDbDataParameter[]
                {
                   conn.CreateParameter("@ComeIP", DbType.String, ip)
                };
        // DateDiff(hh, ...) counts hour boundaries crossed, so a click 24 hours and 50 minutes old
        // can still count as within 24; points are given only on a zero count.
        if (System.Convert.ToInt32(conn.GetScalar(sql, ipParms)) == 0)
        {
            SiteConfigBll Cfg = new SiteConfigBll();
            int cnt_point = System.Convert.ToInt32(Cfg.GetSiteString("SiteConfigInfo/PromotionScope"));
            // A setting of 0 or below grants nothing and records no click.
            if (cnt_point > 0)
            {
                UserExpAction UserEP = new UserExpAction(conn);
                if (UserEP.AddUserExp(UID, cnt_point, 2, MelneNex.Common.Language.Get("PassPort/PromotionExp")))
                {
                    // UserEP is raised only when AddUserExp reports success, but the click row
                    // below is inserted either way.
                    conn.Execute("Update HL_User set UserEP=UserEP+" + cnt_point + " where UserID=" + UID);
                }

                IDbDataParameter[] parms;
                parms = new IDbDataParameter[]
                        {
                           conn.CreateParameter("@CreateTime", DbType.DateTime, System.DateTime.Now),
                           conn.CreateParameter("@ComeIP", DbType.String, ip),
                           conn.CreateParameter("@ComeUrl", DbType.String, comeurl)
                        };
                sql = "Insert Into [HL_AdsClickRecorde](CreateTime, ComeIP, ComeUrl, AddPoint, UserID) values(@CreateTime, @ComeIP, @ComeUrl, " + cnt_point + ", " + UID + ")";
                conn.Execute(sql, parms);
            }
            Cfg.Dispose();
        }
        // The reply is a small page whose script sets top.location, so the root loads in the whole
        // window even when the link ran inside a frame.
        string info = "<html><head><title></title><script language='javascript'>\n";
        info += "    top.location.href='/';\n";
        info += "</script></head><body></body></html>";
        user_dt.Dispose();
        Response.Write(info);
    }
}
