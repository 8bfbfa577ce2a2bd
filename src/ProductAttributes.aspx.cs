/*
 * Lists product attribute types with their counts in GridView_Type for the admin area, and lets a
 * row be deleted or opened for editing. The grid is filled from
 * Shop_ProductAttributes.GetAllAttributesTypeAndCount, with an empty filter on first load and the
 * trimmed search text on search. A row command either deletes by the row's command argument or
 * redirects to the edit page with that argument as the type.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.SQLDAL;
using MelneNex.Common;
using MelneNex.Web;
using MelneNex.Data; 

/// <summary>
/// 商品属性页面业务层
/// </summary>
public partial class SeltaRa_Admin_ProductAttributes : MelneNex.Web.Admin.Admin
{
	#region 页面加载事件
	protected void Page_Load(object sender, EventArgs e)
	{
        // Binding only on the first request leaves the grid as restored from view state on
        // postbacks such as row commands and searches.
        if (!IsPostBack)
        {
            AttributesTypeBind();//绑定类型列表页面
        }
	}
	#endregion



    #region 绑定类型列表页面
    /// <summary>
    /// 绑定类型列表页面
    /// </summary>
    protected void AttributesTypeBind()
    {

        MelneNex.Web.Shop_ProductAttributes MelneNex_ProductAttributes = new Shop_ProductAttributes();

        GridView_Type.DataSource = MelneNex_ProductAttributes.GetAllAttributesTypeAndCount("");
        GridView_Type.DataBind();
    }
    #endregion

    #region 删除或修改
    /// <summary>
    /// 删除或修改
    /// </summary>
    protected void GridView_Type_RowCommand(object sender, System.Web.UI.WebControls.GridViewCommandEventArgs e)
    {
        MelneNex.Web.Shop_ProductAttributes MelneNex_ProductAttributes = new Shop_ProductAttributes();

        #region 删除语句
        // Any command name other than "_Delete" goes to the edit branch, and a failed delete shows
        // nothing.
        if (e.CommandName == "_Delete")
        {

            if (MelneNex_ProductAttributes.DeleteAttributes(0, e.CommandArgument.ToString()))
            {
                this.WriteSuccessMsg("", "删除成功！", "Admin_ProductAttributes.aspx");
            }
        }
        #endregion

        #region 编辑语句
        else
        {
            Response.Redirect("Admin_ProductAttributesEdit.aspx?Type=" + e.CommandArgument.ToString() + "" + "&&Model=" + "_EditType" + "");
        }
        #endregion


    }

    #endregion

    #region 搜索栏
    /// <summary>
    /// 搜索栏
    /// </summary>
    protected void Button_Search_Click(object sender, EventArgs e)
    {
        MelneNex.Web.Shop_ProductAttributes MelneNex_ProductAttributes = new Shop_ProductAttributes();

        GridView_Type.DataSource = MelneNex_ProductAttributes.GetAllAttributesTypeAndCount(TextBox_Type.Text.Trim());
        GridView_Type.DataBind();
    }
    #endregion
}
