/*
 * Gives the right admin menu page an isright value of "1" or "0". The value comes from Certify's
 * registration-code check when one is required, and the result is cached between requests.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

/// <summary>
/// 这个类的作用  默认 在还有2个小时的时候 更新授权
/// </summary>
public partial class Admin_Admin_MenuRight : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }
    protected string isright
    {
        get
        {
            // When no check is required the answer is always "1" and getright is never called.
            if (!MelneNex.Common.StaticFun.IsNeedCheckIdentifyRegCode)
            {
                return "1";
            }
            return getright();
        }
    }
    private string getright()
    {
        Random rd = new Random();
        // Next(99) returns 0 to 98, so values 0 to 19 (20 of 99 requests) rerun the check and
        // overwrite the cache even when an entry exists. The other requests reuse the cached bool,
        // which expires two hours after insertion with no sliding time.
        int i_rd = rd.Next(99);
        bool b1 = i_rd < 20;
        bool resu = false;
        if (b1)
        {
            resu = MelneNex.Common.Certify.CheckIdentifyRegCode();
            HttpContext.Current.Cache.Insert("isright", resu, null, DateTime.Now.AddHours(2), TimeSpan.Zero);
        }
        else
        {
            if (HttpContext.Current.Cache["isright"] == null)
            {
                resu = MelneNex.Common.Certify.CheckIdentifyRegCode();
                HttpContext.Current.Cache.Insert("isright", resu, null, DateTime.Now.AddHours(2), TimeSpan.Zero);
            }
            else
                resu = HttpContext.Current.Cache["isright"].ToString() == "True";
        }

        return resu ? "1" : "0";
    }
}
