/*
 * Deletes the VIP cards whose grid rows are ticked. Button2_Click builds a comma-separated list
 * from the second cell of each checked row, passes it to Shop_VIPCard.DeleteVIPCard, then calls
 * ObjectDataSource1.Update.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using MelneNex.Web;
using MelneNex.Common;
using MelneNex.Data;
using MelneNex.Data.Model;
using MelneNex.Data.Bll;

public partial class Shop_member_Shop_ViewVIPCard : System.Web.UI.Page
{
    protected new System.Web.Profile.DefaultProfile Profile
    {
        get { return ((System.Web.Profile.DefaultProfile)this.Context.Profile); }
    }

    protected new ASP.global_asax ApplicationInstance
    {
        get { return ((ASP.global_asax)this.Context.ApplicationInstance); }
    }

    protected void Page_Load(object sender, EventArgs e)
    {

    }
    protected void Button2_Click(object sender, EventArgs e)
    {
        string id = "";
        foreach (GridViewRow item in GridView1.Rows)
        {
            CheckBox aa = (CheckBox)item.FindControl("CheckBox1");
            if (aa.Checked)
            {
                // The list is built with a trailing comma. For example, ticked rows 5 and 9 give
                // "5,9,", which is trimmed to "5,9" below.
                id = id + item.Cells[1].Text + ",";
            }
        }
        // When no box is ticked the string stays empty and nothing is deleted.
        if (id.Length > 1)
        {
            id = id.Remove(id.Length - 1);
            Shop_VIPCard vip = new Shop_VIPCard();
            vip.DeleteVIPCard(id);
            ObjectDataSource1.Update();

        }
    }
}
