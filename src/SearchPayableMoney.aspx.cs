/*
 * Code-behind for a page whose load handler is empty, and which derives from Page rather than
 * Member, so it runs no permission check.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MelneNex.Common;
using MelneNex.Data.Bll;
using MelneNex.Data.Model;
using MelneNex.OnLinePay;
using MelneNex.Web;
using MelneNex.Web.Shop.Member;

public partial class Member_JXC_SearchPayableMoney : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {

    }
}
