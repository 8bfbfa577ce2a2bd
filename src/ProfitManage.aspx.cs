/*
 * Page class with an empty load handler; requests to this page run no server-side code of its own.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using MelneNex.Common;
using MelneNex.Data;
using MelneNex.Service;
using MelneNex.Web.Shop.Member;

public partial class Member_JXC_ProfitManage : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
