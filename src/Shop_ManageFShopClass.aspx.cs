/*
 * Lets a signed-in member add or edit one of their own favourite-shop categories, and delete
 * categories from a grid. On first load, an F_ShopClassID in the request puts the form in edit
 * mode: the category's name and remark are loaded, its id is kept in TXTPROCLASSID, and only the
 * update button is shown. Without that id, only the add button is shown. Both save paths check
 * lengths and reread the user's categories, using the user id from the "Melnenex_UserID" cookie.
 * They then write through Shop_FShopClass, refresh ObjectDataSource1 and redirect to
 * Shop_MyFavourite.aspx?tag=1.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Web;
using MelneNex.Common;
using MelneNex.Web.Shop.Member;

public partial class Shop_Member_Shop_ManageFShopClass : MelneNex.Web.Shop.Member.Member
{
    /// <summary>
    /// Set only during the first load; on postbacks the update path reads the id back from
    /// TXTPROCLASSID, because this field starts at zero on every request.
    /// </summary>
    private int F_ShopClassID = 0;

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            if (Request["F_ShopClassID"] != null)
            {
                F_ShopClassID = int.Parse(Request["F_ShopClassID"].ToString());
                //绑定F_ShopClassName,F_ShopClassRemark.
                MelneNex.Web.Shop_FShopClass Fc = new MelneNex.Web.Shop_FShopClass();
                // Rows[0] expects the id to match a row; an unknown id throws here instead of
                // showing an empty form.
                DataRow dr = Fc.GetFShopClassByFShopClassID(F_ShopClassID).Rows[0];
                TxtF_ShopClassName.Text = dr["F_ShopClassName"].ToString();
                TxtF_ShopClassRemark.Text = dr["F_ShopClassRemark"].ToString();
                TXTPROCLASSID.Text = F_ShopClassID.ToString();
                ButADD.Visible = false;
                ButUpdate.Visible = true;
            }
            else
            {
                ButADD.Visible = true;
                ButUpdate.Visible = false;
            }
        }
    }
    protected void GridView1_DataBound(object sender, EventArgs e)
    {
        foreach (GridViewRow gr in GridView1.Rows)
        {
            MelneNex.Web.Shop_MyFavourite ms = new MelneNex.Web.Shop_MyFavourite();
            // Column 0 must hold the category id; column 2 is overwritten with the number of shops
            // the current user stored under that category.
            gr.Cells[2].Text = ms.GetShopCountByClassID(int.Parse(Fetch.GetCookies("Melnenex_UserID")), int.Parse(gr.Cells[0].Text)).ToString();
        }
    }
    protected void GridView1_SelectedIndexChanged(object sender, EventArgs e)
    {
        MelneNex.Web.Shop_FShopClass mc = new MelneNex.Web.Shop_FShopClass();
        // Selecting a row deletes the category whose id is in its first cell; the data source
        // update then refreshes the grid.
        mc.DeleteFShopClass(int.Parse(GridView1.SelectedRow.Cells[0].Text.ToString()));
        ObjectDataSource1.Update();
    }
    protected void ButUpdate_Click(object sender, EventArgs e)
    {
        //输入信息检查.
        if (TxtF_ShopClassName.Text.Length > 6)
        {
            LabErro.Text = "类别名称不能超过6个字";
            return;
        }
        else if (TxtF_ShopClassRemark.Text.Length > 50)
        {
            // The remark limit is reported in UpdateText, while the name limit uses LabErro.
            UpdateText.Text = "备注内容不能超过50个字";
            return;
        }

        MelneNex.Web.Shop_FShopClass mc = new MelneNex.Web.Shop_FShopClass();
        int classId = int.Parse(TXTPROCLASSID.Text);
        // The target id must be among the current user's own categories; otherwise the method
        // returns with no message and no write.
        if (mc.GetFShopClassByUserID(int.Parse(Fetch.GetCookies("Melnenex_UserID"))).Select("F_ShopClassID = " + classId).Length == 0)
        {
            return;
        }
        mc.UpdateFShopClass(TxtF_ShopClassName.Text, TxtF_ShopClassRemark.Text, classId);
        ObjectDataSource1.Update();
        LabErro.Text = "";

        Response.Redirect("Shop_MyFavourite.aspx?tag=1");

    }

    protected void ButADD_Click(object sender, EventArgs e)
    {
        //输入信息检查.
        if (TxtF_ShopClassName.Text.Length > 6)
        {
            // The add path checks only the name length; the remark is not limited here.
            LabErro.Text = "类别分类不能超过6个字!";
            return;
        }

        MelneNex.Web.Shop_FShopClass mc = new MelneNex.Web.Shop_FShopClass();
        // Adding is refused once the user has 5 categories: with 5 rows, 5 < 5 is false and the
        // limit message is shown.
        if (!(mc.GetFShopClassByUserID(int.Parse(Fetch.GetCookies("Melnenex_UserID"))).Rows.Count < 5))
        {
            LabErro.Text = "类别最多只能添加5种";
            return;
        }
        mc.InsertFShopClass(TxtF_ShopClassName.Text, int.Parse(Fetch.GetCookies("Melnenex_UserID")), TxtF_ShopClassRemark.Text);
        ObjectDataSource1.Update();
        LabErro.Text = "";

        Response.Redirect("Shop_MyFavourite.aspx?tag=1");
    }
}
