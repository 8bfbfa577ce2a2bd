/*
 * Admin page that lists shop cities in a grid and adds new ones. Page_Load, the save button and
 * the grid's bound event check permission 25. Button3 switches from the list panel to the add
 * panel. Button2 saves the province, city and show flag through the lazily created Shop_City, and
 * Button1 returns to the list by redirecting to this page.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Web.Admin;
using MelneNex.Web;
using MelneNex.Common;

public partial class SeltaRa_Admin_ShopCity : MelneNex.Web.Admin.Admin
{
    /// <summary>
    /// Created on first use through mycity and reused for the rest of the request.
    /// </summary>
    private Shop_City _mycity = null;

    protected Shop_City mycity
    {
        get
        {
            if (_mycity == null)
                _mycity = new Shop_City();

            return _mycity;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!admin.CheckAdminPower(25))
        {
            this.WriteLog("View", MelneNex.Common.Language.GetAdminMsg("Log/Access", "0"), "City");
            this.WriteRightErrMsg();
        }
        // Only the first load sets the panels; on postbacks the button handlers decide which panel
        // shows.
        if (!this.Page.IsPostBack)
        {
            Pannel1.Visible = true;
            panneladd.Visible = false;
        }
    }

    protected void Button2_Click(object sender, EventArgs e)
    {
        if (!admin.CheckAdminPower(25))
        {
            this.WriteLog("Modify", MelneNex.Common.Language.GetAdminMsg("Log/Access", "0"), "City");
            this.WriteRightErrMsg();
        }
         bool show=false;
        if(chFlag.Checked)
            show=true;
        // Province and city are trimmed, the two other text arguments are passed empty, and the
        // checkbox gives the show flag.
        if (mycity.AddCity(this.TxtProvince.Value.Trim(), this.TxtCity.Value.Trim(), string.Empty, string.Empty,show))
        {
            WriteSuccessMsg("", MelneNex.Common.Language.GetAdminMsg("Common/AddSuccess"), "Admin_ShopCity.aspx");
        }
        else
        {
            this.WriteErrMsg("", MelneNex.Common.Language.GetAdminMsg("Common/EditFail"), "未知错误");

        }
    }
    protected void Button1_Click(object sender, EventArgs e)
    {
        this.Pannel1.Visible = true;
        this.panneladd.Visible = false;
        // The redirect starts a fresh request, so Page_Load shows the list panel again.
        this.Response.Redirect("admin_shopcity.aspx");

    }
    protected void Button3_Click(object sender, EventArgs e)
    {
        this.Pannel1.Visible = false;
        this.panneladd.Visible = true;
        Panelheand.Visible = false;
    }
    protected void GridView1_DataBound(object sender, EventArgs e)
    {
        foreach (GridViewRow gr in GridView1.Rows)
        {
            if (gr.RowType == DataControlRowType.DataRow)
            {
                gr.Attributes.Add("onmouseover", "cc(this)");
                gr.Attributes.Add("onmouseout", "cc1(this)");
            }
            // Without permission 25, cells 3 and 4 of each row are disabled.
            if (!admin.CheckAdminPower(25))
                gr.Cells[3].Enabled = false;
            if (!admin.CheckAdminPower(25))
                gr.Cells[4].Enabled = false;
        }
    }
}
