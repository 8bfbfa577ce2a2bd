/*
 * Records ad activity named in the query string and needs both Action and ADID to do anything. An
 * Action of "Click" has AdBll update the click count and redirects to the ad's LinkUrl from the
 * returned row. Any other Action value records a view and writes nothing back.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Web;

public partial class IMS_ad_ADCount : System.Web.UI.Page
{
  
    protected void Page_Load(object sender, EventArgs e)
    {
        //记录点击数和浏览数
        if (Request.QueryString["Action"] != null)
        {
            if (Request.QueryString["ADID"] != null)
            {
                AdBll adb = new AdBll();
                if (Request.QueryString["Action"].ToString() == "Click")
                {
                    // ADID goes through int.Parse, so a non-numeric value throws before any count
                    // changes.
                    DataTable dt= adb.UpdateADCount(int.Parse(Request.QueryString["ADID"].ToString()));
                    if (dt.Rows.Count > 0)
                    {
                        string url=dt.Rows[0]["LinkUrl"].ToString();
                        // An empty LinkUrl writes a plain message instead of redirecting, and an
                        // empty table writes nothing.
                        if (url != "")
                        {
                            this.Page.Response.Redirect(url);
                        }
                        else
                        {    
                            Response.Write("没有连接地址");
                        }
                    }
                }
                else
                {
                    adb.UpdateAdViews(int.Parse(Request.QueryString["ADID"].ToString()));
                }
            }
        }
    }
}
