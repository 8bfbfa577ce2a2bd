/*
 * Code-behind for the Tenpay payment error page. Page_Load is empty, so the page shows only its
 * markup.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Web.Shop.Member;

using tenpay;
using System.Web.Profile;

public partial class PayReturn_TenpayApp_Error : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
