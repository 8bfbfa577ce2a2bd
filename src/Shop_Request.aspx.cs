/*
 * Shows the signed-in member's requests in GridView1 through ObjectDataSource1, filtered by user
 * ID and by a request type picked with a command button. It deletes the checked rows in one call
 * and points each row's edit link at the edit page. Every row's first cell is read as its
 * RequestProductID.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Common;
using MelneNex.Web;
using MelneNex.Data;
using MelneNex.Web.Shop.Member;

public partial class Member_Shop_Request : MelneNex.Web.Shop.Member.Member
{
   
    protected void Page_Load(object sender, EventArgs e)
    {
       
        // Runs on every load, postbacks included, so the select is always limited to the current
        // user.
        ObjectDataSource1.SelectParameters["UserID"].DefaultValue=user.UserID.ToString();
        
    }
    protected void ShowRequestType(object sender, CommandEventArgs e)
    {
        
        // The button's CommandName becomes the Type filter, and rebinding reruns the select with
        // it.
        ObjectDataSource1.SelectParameters["Type"].DefaultValue = e.CommandName;
        GridView1.DataBind();
    }

    protected void Del_Button1_Click(object sender, EventArgs e)
    {
        string RequestProductIDarry="";
        foreach (GridViewRow oGvRow in GridView1.Rows)
        {
            CheckBox UpdateCb = (CheckBox)oGvRow.FindControl("SelectProduct");
            if (UpdateCb.Checked)
            {
                // Builds a comma list with a trailing comma, e.g. rows 4 and 9 give "4,9,".
                RequestProductIDarry = RequestProductIDarry + oGvRow.Cells[0].Text + ",";
            }
        }
        // With nothing checked the string stays empty and no delete is sent.
        if (RequestProductIDarry.Length > 1)
        {
            // Drops the trailing comma: "4,9," becomes "4,9".
            RequestProductIDarry = RequestProductIDarry.Remove(RequestProductIDarry.Length - 1);
            Shop_Request request = new Shop_Request();
            request.DeleteRequest(RequestProductIDarry);
            ObjectDataSource1.Update();
        }
    }
    protected void GridView1_DataBound(object sender, EventArgs e)
    {
        foreach (GridViewRow gvr in GridView1.Rows) 
        {
            HyperLink hpyProductEdit = (HyperLink)gvr.FindControl("ProductEdit");
            hpyProductEdit.NavigateUrl = "../shop_request_productEdit.aspx?RequestProductID=" + gvr.Cells[0].Text;
        }
    }
}
