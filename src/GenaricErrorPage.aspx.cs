/*
 * Takes the server's last unhandled exception and writes it, formatted by StaticFun.GetError, as
 * HTML into the errorinfo element.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class Error_GenaricErrorPage : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        Exception ex = Server.GetLastError();
        errorinfo.InnerHtml = MelneNex.Common.StaticFun.GetError(ex);
    }
}
