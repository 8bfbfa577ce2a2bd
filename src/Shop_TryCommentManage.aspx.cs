/*
 * Lets the signed-in seller manage comments on their trial products across two panels. On the
 * first request, a "tag" key in the query string shows the comments of one product in Panel2;
 * without it, Panel1 lists the seller's trial products. Both lists show 16 rows per page, taken
 * from the "pageindex" query value. The public string lookups each run one query for one id and
 * return a display value or a default. The click handlers read the HidCommentID and CheckBox1
 * controls of each Repeater2 item, then run a delete or an audit update limited to products whose
 * SalerID is the current user's, and rebind the comments on success.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using MelneNex.Web.Shop.Member;
using MelneNex.Common;
using MelneNex.Web;

public partial class Member_Shop_TryCommentManage : MelneNex.Web.Shop.Member.Member
{
    /// <summary>
    /// Holds the product whose comments are shown. It is set from the query string on every
    /// request, because each request gets a new page instance and the field would otherwise be 0.
    /// </summary>
    protected int ProductID = 0;

    protected void Page_Load(object sender, System.EventArgs e)
    {
        // The panel is chosen and a list is bound only on the first request; post-backs just
        // restore ProductID for the handlers below.
        if (!IsPostBack)
        {
            if (Request.QueryString["ProductID"] != null)
            {
                try
                {
                    // A non-numeric value makes int.Parse throw; the catch logs it and falls back
                    // to 0.
                    ProductID = int.Parse(Request.QueryString["ProductID"].ToString());
                }
                catch (Exception ex)
                {
                    StaticFun.WriteErrorLog(ex, "正常操作");
                    ProductID = 0;
                }
            }
            // Any value of "tag", even an empty one, selects the comment view.
            if (Request.QueryString["tag"] != null)
            {
                Panel2.Visible = true;
                Panel1.Visible = false;
                TryBindComment();
            }
            else
            {
                Panel2.Visible = false;
                Panel1.Visible = true;
                BindTryProduct();
            }
        }
        else
        {
            // a post-back (approve, delete) rebinds the comments of the same product
            int.TryParse(Request.QueryString["ProductID"], out ProductID);
        }
    }

    public void BindTryProduct()
    {
        CurrPageLinks pg = new CurrPageLinks();
        int pageIndex = 1;
        int Nums = 0;
        // A missing, empty or non-numeric pageindex gives page 1.
        if (Request.QueryString["pageindex"] != null)
        {
            if (Request.QueryString["pageindex"].ToString() != "")
            {
                try
                {
                    pageIndex = int.Parse(Request.QueryString["pageindex"].ToString());
                }
                catch (Exception ex)
                {
                    StaticFun.WriteErrorLog(ex, "正常操作");
                    pageIndex = 1;
                }
            }
        }

        // The total counts all of the seller's trial products and sets how many page links are
        // built.
        Nums = conn.ExecuteCount("select count(*) from HLShop_TryProduct where SalerID=" + user.UserID);
        // Tids is the number of rows to skip. For example, page 3 gives (3-1)*16 = 32.
        int Tids = (pageIndex - 1) * 16;
        // Paging skips the first Tids TryIDs in newest-first order, then takes the next 16. For
        // page 3 that is rows 33 to 48.
        string strsql = "select top 16 * from HLShop_TryProduct where TryID not in(select top " + Tids + " TryID from HLShop_TryProduct where SalerID=" + user.UserID + " order by CreateTime Desc) and SalerID=" + user.UserID + " order by CreateTime Desc";
        DataTable dt = conn.GetDataTable(strsql);
        Repeater1.DataSource = dt;
        Repeater1.DataBind();
        // The page size 16 and the total Nums passed here must match the query above, or the links
        // would not line up with the rows.
        lbPage.Text = pg.CurrPageLink(pageIndex, 16, Nums, "个商品", "/Member/Shop_TryCommentManage.aspx?pageindex");
    }

    public string ShowClass(string ClassID)
    {
        string ClassIDS = "";
        // int.Parse throws on a non-numeric ClassID, and this method does not catch it. An unknown
        // class returns an empty string.
        DataTable dt = conn.GetDataTable("select * from HLShop_Class where ClassID=" + int.Parse(ClassID));
        if (dt != null && dt.Rows.Count > 0)
        {
            ClassIDS = dt.Rows[0]["ClassName"].ToString();
        }
        dt.Dispose();
        return ClassIDS;
    }

    public string GetCommentQuantity(string ProductID)
    {
        string CommentQuanTity = "0";
        // The count covers every comment on the product, whoever its seller is.
        CommentQuanTity = conn.ExecuteCount("select count(*) from HLShop_TryComment where ProductID=" + int.Parse(ProductID)).ToString();
        return CommentQuanTity;
    }

    public void TryBindComment()
    {
        CurrPageLinks pg = new CurrPageLinks();
        int pageIndex = 1;
        int Nums = 0;
        if (Request.QueryString["pageindex"] != null)
        {
            if (Request.QueryString["pageindex"].ToString() != "")
            {
                try
                {
                    pageIndex = int.Parse(Request.QueryString["pageindex"].ToString());
                }
                catch (Exception ex)
                {
                    StaticFun.WriteErrorLog(ex, "正常操作");
                    pageIndex = 1;
                }
            }
        }
        // The seller filter makes Nums 0 when the product in the query is not one of the current
        // user's.
        Nums = conn.ExecuteCount("select count(*) from HLShop_TryComment where ProductID=" + ProductID + " and ProductID in (select TryID from HLShop_TryProduct where SalerID=" + user.UserID + ")");
        int Tids = (pageIndex - 1) * 16;
        // The skip subquery filters only by ProductID, while the outer query adds the seller
        // filter. Page 2 skips the 16 newest comments of that product.
        string strsql = "select top 16 * from HLShop_TryComment where CommentID not in(select top " + Tids + " CommentID from HLShop_TryComment where ProductID=" + ProductID + " order by CreateTime Desc) and ProductID=" + ProductID + " and ProductID in (select TryID from HLShop_TryProduct where SalerID=" + user.UserID + ")  order by CreateTime Desc";
        DataTable dt = conn.GetDataTable(strsql);
        Repeater2.DataSource = dt;
        Repeater2.DataBind();
        // The link base keeps tag=Show and ProductID, so the paging links stay in the comment view
        // of the same product.
        lbPage2.Text = pg.CurrPageLink(pageIndex, 16, Nums, "个评论", "/Member/Shop_TryCommentManage.aspx?tag=Show&ProductID=" + ProductID + "&pageindex");
    }

    public string ShowUserName(string UserID)
    {
        // An unknown user id returns the default label.
        string UserName = "未知";
        DataTable dt = conn.GetDataTable("select UserName from HL_User where UserID=" + int.Parse(UserID));
        if (dt != null && dt.Rows.Count > 0)
        {
            UserName = dt.Rows[0]["UserName"].ToString();
        }
        dt.Dispose();
        return UserName;
    }

    public string ShowStatus(string CommentID)
    {
        string status = "未审核";
        int temp = 0;
        DataTable dt = conn.GetDataTable("select audit from HLShop_TryComment where CommentID=" + int.Parse(CommentID));
        if (dt != null && dt.Rows.Count > 0)
        {
            try
            {
                temp = int.Parse(dt.Rows[0]["audit"].ToString());
            }
            catch (Exception ex)
            {
                StaticFun.WriteErrorLog(ex, "正常操作");
                temp = 0;
            }
            // Any audit value other than 1, including one that fails to parse, keeps the default
            // label.
            if (temp == 1)
            {
                status = "已审核";
            }
        }
        dt.Dispose();
        return status;
    }

    public string ShowProductName(string StrProductID)
    {
        string ProductName = "";
        // An unknown TryID returns an empty string.
        DataTable dt = conn.GetDataTable("select ProductName from HLShop_TryProduct where TryID=" + int.Parse(StrProductID));
        if (dt != null && dt.Rows.Count > 0)
        {
            ProductName = dt.Rows[0]["ProductName"].ToString();
        }
        dt.Dispose();
        return ProductName;
    }

    protected void BatchDel_Click(object sender, EventArgs e)
    {
        int result = 0;
        string did = "";
        for (int i = 0; i < Repeater2.Items.Count; i++)
        {
            HiddenField temp = (HiddenField)Repeater2.Items[i].FindControl("HidCommentID");//找到 ID 的标识 读出 ID
            CheckBox ch = (CheckBox)Repeater2.Items[i].FindControl("CheckBox1");
            int commentId;
            // Unchecked rows and hidden values that are not integers are skipped. Two checked rows
            // 5 and 9 give "5,9,".
            if (ch.Checked && int.TryParse(temp.Value, out commentId))
            {
                did += commentId + ",";
            }
        }
        try
        {
            // Substring drops the trailing comma, giving "5,9". With nothing checked, did is empty
            // and Substring throws. The catch then logs it and sets result to 0, so no rebind
            // follows.
            result = conn.Execute("delete HLShop_TryComment where CommentID in(" + did.Substring(0, did.Length - 1) + ") and ProductID in (select TryID from HLShop_TryProduct where SalerID=" + user.UserID + ")");
        }
        catch (Exception ex)
        {
            StaticFun.WriteErrorLog(ex, "正常操作");
            result = 0;
        }

        // Comments on products of other sellers are not deleted, so result counts only the
        // seller's own rows.
        if (result > 0)
        {
            TryBindComment();
        }
    }

    protected void BatchAudit_Click(object sender, EventArgs e)
    {
        int result = 0;
        for (int i = 0; i < Repeater2.Items.Count; i++)
        {
            CheckBox ch = (CheckBox)Repeater2.Items[i].FindControl("CheckBox1");
            HiddenField temp = (HiddenField)Repeater2.Items[i].FindControl("HidCommentID");//找到 ID 的标识 读出 ID
            if (ch.Checked)
            {
                try
                {
                    // Each checked row runs its own update, and result is overwritten every time.
                    result = conn.Execute("update HLShop_TryComment set audit=1 where CommentID=" + int.Parse(temp.Value) + " and ProductID in (select TryID from HLShop_TryProduct where SalerID=" + user.UserID + ")");
                }
                catch (Exception ex)
                {
                    StaticFun.WriteErrorLog(ex, "正常操作");
                    result = 0;
                }
            }
        }
        // Because only the last checked row's update is kept, the list is rebound only when that
        // last update changed exactly one row.
        if (result == 1)
        {
            TryBindComment();
        }
    }

    protected void LbtDel_Click(object sender, EventArgs e)
    {
        int result = 0;
        LinkButton lbt = sender as LinkButton;
        // The button must be a direct child of the repeater item. Otherwise the cast yields null.
        RepeaterItem rpi = lbt.Parent as RepeaterItem;
        HiddenField temp = rpi.FindControl("HidCommentID") as HiddenField;
        try
        {
            result = conn.Execute("delete HLShop_TryComment where CommentID=" + int.Parse(temp.Value) + " and ProductID in (select TryID from HLShop_TryProduct where SalerID=" + user.UserID + ")");
        }
        catch (Exception ex)
        {
            StaticFun.WriteErrorLog(ex, "正常操作");
            result = 0;
        }

        // The list is rebound only when exactly one comment was removed. The count is 0 when the
        // comment belongs to another seller's product.
        if (result == 1)
        {
            TryBindComment();
        }
    }

    protected void LbtAudit_Click(object sender, EventArgs e)
    {
        int result = 0;
        LinkButton lbt = sender as LinkButton;
        RepeaterItem rpi = lbt.Parent as RepeaterItem;
        HiddenField temp = rpi.FindControl("HidCommentID") as HiddenField;
        try
        {
            // It uses the same seller filter as the delete. The audit value 1 is the one that
            // ShowStatus reports with its audited label.
            result = conn.Execute("update HLShop_TryComment set audit=1 where CommentID=" + int.Parse(temp.Value) + " and ProductID in (select TryID from HLShop_TryProduct where SalerID=" + user.UserID + ")");
        }
        catch (Exception ex)
        {
            StaticFun.WriteErrorLog(ex, "正常操作");
            result = 0;
        }
        if (result == 1)
        {
            TryBindComment();
        }
    }
}
