/*
 * Applies the "IdentifyChoose" template to this member page before load; the empty load handler
 * adds nothing else.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using MelneNex.Enumeration;
using MelneNex.Web;

/*自定义命名空间*/
using MelneNex.Web.Shop.Member;

public partial class Credit_Identify_choose : MelneNex.Web.Shop.Member.Member
{
    protected void Page_Init(object sender, EventArgs e)
    {
        // Runs in Init, so the template is bound before Load.
        MelneNex.Web.Template.BindTemplateToPage(this.Page, "IdentifyChoose");
    }
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
