/*
 * Lists product attributes by type. First load fills the type drop-down from
 * Shop_ProductAttributes and binds the grid for the Type query value, or for the empty type when
 * none is given. Changing the drop-down rebinds the grid, a grid delete command removes one
 * attribute, and the add link carries the selected type to the edit page.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Data;
using MelneNex.Web.Admin;
using MelneNex.Web;


public partial class SeltaRa_Admin_ProductAttributesList : Admin 
{
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            DdlAttributes();
            if (Request.QueryString["Type"] == null)
            {
                AttributesListBind("");
            }
            else
            {
                string strType = Request.QueryString["Type"].ToString();
                // FindByText returns null when no item has that text, so a Type value not present
                // in the list throws here.
                DropDownList_Attributes.Items.FindByText(strType).Selected=true;
                AttributesListBind(strType);
            }
        }
    }
    protected void DdlAttributes()
    { 
        Shop_ProductAttributes sc = new Shop_ProductAttributes();
         
        DropDownList_Attributes.DataSource = sc.GetAllAttributesType();
        DropDownList_Attributes.DataBind();

        // Inserted after DataBind so binding does not remove it; its empty value is what
        // AttributesListBind receives for "all" (全部).
        DropDownList_Attributes.Items.Insert(0, new ListItem("全部", ""));
       
    }
    protected void AttributesListBind(string strType)
    {
        Shop_ProductAttributes sc = new Shop_ProductAttributes();
        GridView_Attributes.DataSource =sc.GetAttributesNameByAttributesType(strType);
        GridView_Attributes.DataBind();
    }
    protected void DropDownList_Attributes_SelectedIndexChanged(object sender, EventArgs e)
    {
        AttributesListBind(DropDownList_Attributes.SelectedValue);
    }
    //属性管理
    protected void GridView_Attributes_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        Shop_ProductAttributes sc = new Shop_ProductAttributes();
        if (e.CommandName == "_Delete")
        {
            //删除属性
            bool isok = sc.DeleteAttributes(Convert.ToInt32(e.CommandArgument), "");
            if (isok)
            {
                WriteSuccessMsg("", "删除成功！", "Admin_ProductAttributesList.aspx");
            }
        }
    }


    protected void LinkButton_Add_Click(object sender, EventArgs e)
    {
        // The selected value is empty when "all" is chosen, so TypeName is then passed empty.
        Response.Redirect("Admin_ProductAttributesEdit.aspx?Model=_Add&&TypeName=" + DropDownList_Attributes.SelectedValue);
    }
   
}
