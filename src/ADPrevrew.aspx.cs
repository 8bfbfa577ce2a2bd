/*
 * Previews an ad script by putting a script tag into the ADContent literal that loads the file
 * named by the JS request value from /AD/ on the current host.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Web;

public partial class IMS_ad_ADPrevrew : System.Web.UI.Page
{
    protected Literal ADContent;
    protected HtmlForm form1;

    protected void Page_Load(object sender, EventArgs e)
    {
        String port="";
        // The port is added only when it is not 80, so port 8080 gives host:8080 and port 80 gives
        // the bare host.
        if (System.Web.HttpContext.Current.Request.Url.Port.ToString() != "80")
        {
            port=":"+System.Web.HttpContext.Current.Request.Url.Port.ToString();
            
        }
        // A missing JS value makes ToString throw.
        ADContent.Text = "<script type='text/javascript' charset=\"gb2312\" src='http://" + System.Web.HttpContext.Current.Request.Url.Host.ToString()+port+ "/AD/" + HttpUtility.HtmlEncode(this.Page.Request["JS"].ToString()) + "'></script>";
    }
}
