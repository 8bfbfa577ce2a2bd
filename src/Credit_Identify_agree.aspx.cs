/*
 * Shows either the personal or the company identification agreement and sends the member on to the
 * matching form. The query value "type" picks the branch: "1" is personal, "2" is company, and any
 * other value, including a missing one, is handled like "1". Page_Load reveals the matching panel,
 * and gonext_Click reads "type" again to choose the redirect target.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Common;
using MelneNex.Web.Shop;
using MelneNex.Web.Shop.Member;

public partial class Credit_Identify_agree : MelneNex.Web.Shop.Member.Member
{
    protected void Page_Init(object sender, EventArgs e)
    {
        // The template is bound during Init, so it is in place before Page_Load looks up its
        // panels by ID.
        MelneNex.Web.Template.BindTemplateToPage(this.Page, "IdentifyAgree");
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            //需要认证的对象
            Panel identify_user = (Panel)Page.FindControl("PersonIdentify");
            // FindControl returns null when no control has that ID, so each panel is checked
            // before it is made visible.
            Panel identify_company = (Panel)Page.FindControl("CompanyIdentify");
            string type = Fetch.Get("type");
            switch (type)
            {
                case "1":
                    if (identify_user != null)
                        identify_user.Visible = true;
                    break;
                case "2":
                    if (identify_company != null)
                        identify_company.Visible = true;
                    break;
                // An empty, missing or unknown type falls back to the personal panel, the same
                // fallback gonext_Click uses.
                default:
                    if (identify_user != null)
                        identify_user.Visible = true;
                    break;
            }

        }
    }

    protected void gonext_Click(object sender, EventArgs e)
    {
        // This reads "type" from the current request again, so the target matches the panel only
        // while the postback still carries the same query value.
        string type = Fetch.Get("type");
        switch (type)
        {
            case "1":
                Response.Redirect("identify_user.aspx");
                break;
            case "2":
                Response.Redirect("identify_company.aspx");
                break;
            default:
                Response.Redirect("identify_user.aspx");
                break;
        }
    }
}
