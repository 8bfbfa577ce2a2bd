/*
 * Lets a shop owner list the shop's products in one like-category, filter them by a search text,
 * and move the checked ones into another category chosen from a drop-down. On first load the
 * drop-down is filled from the shop's categories plus an uncategorized entry with value 0, and
 * then the grid is bound. Search and move both rebind the grid through BindClassProduct. ShopID
 * and ShopProductClassID are set in Page_Load on every request, so both are ready before any
 * button handler runs.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Web.Shop.Member;
using MelneNex.Common;
using MelneNex.Web;

public partial class Shop_Manage_Shop_ViewProductByShopProductClassID : MelneNex.Web.Shop.Member.Member 
{
    /// <summary>
    /// Stays -1 until Page_Load copies the signed-in user's shop id.
    /// </summary>
    public int ShopID = -1;
    /// <summary>
    /// Stays 0 when the query string has no ShopProductClassID, and BindClassProduct passes it on
    /// as the category to list.
    /// </summary>
    public int ShopProductClassID = 0;
    protected void Page_Load(object sender, EventArgs e)
    {
        ShopID = user.ShopID;
        if (this.Request.QueryString["ShopProductClassID"] != null)
        {
            // int.Parse throws if the query value is not an integer.
            ShopProductClassID = int .Parse (Request["ShopProductClassID"].ToString());
        }
        
        if (!IsPostBack)
        {
            BandOldNewDropClassItem();
            // The uncategorized item is added after DataBind, so it ends up last in the list; if
            // the two calls were swapped, DataBind would clear it unless the list appends
            // data-bound items.
            AddOldNewDropClassItem();
            if (ShopProductClassID > 0)
            {
                string strsql = "select ShopProductClassName from HLShop_ProductLikeCategory where ShopProductClassID="+ShopProductClassID;
                DataTable da = conn.GetDataTable(strsql);
                if (da.Rows.Count > 0)
                    if (da.Columns.Contains("ShopProductClassName"))
                        if (da.Rows[0]["ShopProductClassName"] != DBNull.Value)
                        {

                        }
            }
            BindClassProduct();
        }
    }

    private void BandOldNewDropClassItem()
    {
        
        Shop_ProductLikeCategory shopclasscategory = new Shop_ProductLikeCategory();
        DataTable dt = shopclasscategory.GetProductLikeCategory(ShopID);
        DropNewClass .DataSource = dt;
        DropNewClass.DataTextField = "ShopProductClassName";     //设置显示的列
        DropNewClass.DataValueField = "ShopProductClassID"; //设置绑定对应的值
        DropNewClass.DataBind();            
    }
    
    private void AddOldNewDropClassItem()
    {
        ListItem li = new ListItem();
        li.Text = "未分类";
        li.Value = "0";
        DropNewClass.Items.Add(li);
    }

    protected void BindClassProduct()
    {
        Shop_Product shopclass = new Shop_Product();
        // Uses the current search text, so the filter stays applied when a move rebinds the grid.
        DataTable dt = shopclass.GetProductByShopProductClassID(ShopID, ShopProductClassID, TxtSreachClassName.Text);
        GVProduct.DataSource = dt;
        GVProduct.DataBind();
    }

    protected void btnSearch_Click(object sender, EventArgs e)
    {
        BindClassProduct();
    }

    protected void btnBackList_Click(object sender, EventArgs e)
    {
        Response.Redirect("shop_product_category.aspx");
    }


    protected void ButElite_Click(object sender, EventArgs e)
    {
        string isok = "";
        string yespowerId = "", nopowerId = "";
        string nopowerIdstr = "", yespowerIdstr = "";
        bool okup = false;
        //判断哪些是选中id1，哪些是未选中的id2
        foreach (GridViewRow gr in GVProduct.Rows)
        {
            // Cell 0 of each row must hold a CheckBox with the ID CheckElite; otherwise cb is null
            // and reading Checked throws.
            CheckBox cb = (CheckBox)gr.Cells[0].FindControl("CheckElite");
            if (cb.Checked)
            {
                // Each row's data key is added with a trailing comma, so checked keys 3 and 7 give
                // "3,7,".
                isok = isok + GVProduct.DataKeys[gr.RowIndex].Value.ToString() + ",";
            }
            else
                nopowerIdstr = nopowerIdstr + GVProduct.DataKeys[gr.RowIndex].Value.ToString() + ",";
        }
        if (isok != "")
        {
            // Drops the trailing comma, so "3,7," becomes "3,7".
            yespowerId = isok.Remove(isok.Length - 1);
            if (nopowerIdstr != "")
                yespowerIdstr = nopowerIdstr.Remove(nopowerIdstr.Length - 1);



            Shop_ProductLikeCategory Updatesc = new Shop_ProductLikeCategory();
            // The arguments are the current category, the target category from the drop-down, the
            // unchecked ids and then the checked ids; if every row is checked, the unchecked list
            // is empty.
            Updatesc.UpdateShopCategory(ShopProductClassID, Int32.Parse(DropNewClass.SelectedValue), yespowerIdstr, yespowerId);

            okup = true;
        }
        if (okup)
        {
           
        }
        else
        {
            // When no row is checked, a script alert asks the user to pick products and nothing is
            // updated.
            this.Page.Response.Write("<script>alert('请你选商品再分类')</script>");
        }
        // The grid is rebound in both cases so it shows the current state.
        BindClassProduct();
    }
    protected void ButBack_Click(object sender, EventArgs e)
    {
        Response.Redirect("shop_product_category.aspx");
    }
}
