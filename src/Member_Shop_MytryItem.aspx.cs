/*
 * Lists the signed-in member's trial-product applications, 16 per page, optionally filtered by
 * approval state taken from the query string, and lets the member post one comment per trial
 * product. Page_Load attaches focus and blur script to the comment box and rebuilds the list on
 * every request, postbacks included. GetStatus, ShowCommentWriting and JustDiscountPrice turn a
 * row's values into status text, comment link text or a discount flag. ButComment_Click reads the
 * product id from GetTryID and the rating and text from the form, and refuses a second comment by
 * the same user on the same product.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Common;

public partial class Member_Shop_MytryItem : MelneNex.Web.Shop.Member.Member
{
    /// <summary>
    /// Only "Success" and "fail" add a filter; any other value lists every application, and the
    /// value is carried into the pager links so paging keeps the filter.
    /// </summary>
    public string tag = "all";

    protected void Page_Load(object sender, EventArgs e)
    {
        ContentBox.Attributes.Add("onfocus", "onFocus();");
        ContentBox.Attributes.Add("onblur", "onblur();");
        // Binding runs on postbacks too, so the list is rebuilt before a button handler such as
        // ButComment_Click runs.
        BindTryProduct();
    }

    /// <summary>
    /// 绑定数据
    /// </summary>
    public void BindTryProduct()
    {
        MelneNex.Web.CurrPageLinks currpage = new MelneNex.Web.CurrPageLinks();
        int pageindex = 1;
        int count = 0;
        string tag_sql = "";
        //获取当前页
        if (Request.QueryString["pageindex"] != null)
        {
            if (Request.QueryString["pageindex"].ToString() != "")
            {
                try
                {
                    // A non-numeric pageindex is logged and the page falls back to 1.
                    pageindex = int.Parse(Request.QueryString["pageindex"].ToString());
                }
                catch (Exception ex)
                {
                    StaticFun.WriteErrorLog(ex, "正常操作");
                    pageindex = 1;
                }
            }
        }
        //获取所属Tag
        if (Request.QueryString["tag"] != null)
        {
            if (Request.QueryString["tag"].ToString() != "")
            {
                tag = Request.QueryString["tag"].ToString();
            }
        }

        // The match is case-sensitive: "Success" keeps approved rows (Through=1) and "fail" keeps
        // rejected rows (Through=-1).
        if (tag == "Success")
        {
            tag_sql = " and a.Through=1";
        }
        else if (tag == "fail")
        {
            tag_sql = " and a.Through=-1";
        }
        // The count uses the same user and tag filter as the list, so the pager total matches the
        // rows that can be shown.
        count = conn.ExecuteCount("select count(*) from HLShop_TryAppcation as a where UserID=" + user.UserID + " " + tag_sql + "");
        // Number of newest rows to skip: for page 3 this is (3-1)*16 = 32.
        int mypageindex = (pageindex - 1) * 16;
        // Paging works by exclusion: take the first 16 rows whose ApplicationID is not among the
        // newest mypageindex IDs, both ordered by CreateTime descending. On page 1 the subquery is
        // "top 0" and excludes nothing. The application's CreateTime is exposed as InputTime ahead
        // of all joined columns.
        DataTable dt = conn.GetDataTable("select top 16 a.CreateTime as InputTime, * from HLShop_TryAppcation as a"
                                                      + ",HLShop_TryProduct as b where a.ApplicationID"
                                                      + " not in(select top " + mypageindex + " ApplicationID "
                                                      + "from HLShop_TryAppcation as a where UserID=" + user.UserID + " " + tag_sql + " "
                                                      + "order by CreateTime Desc) and b.TryID=a.ProductID "
                                                      + "and a.UserID=" + user.UserID + " " + tag_sql + " "
                                                      + "order by a.CreateTime Desc");
        Repeater1.DataSource = dt;
        Repeater1.DataBind();
        dt.Dispose();
        // The link base ends in "&pageindex" so the pager can append the page number while tag
        // stays in the URL.
        lbPage.Text = currpage.CurrPageLink(pageindex, 16, count, "个商品", "Shop_MytryItem.aspx?tag=" + tag + "&pageindex");
    }

    /// <summary>
    /// Null or empty Through gives the pending text; 1 and -1 give the approved and rejected texts;
    /// any other number, or text that fails to parse (logged), also stays pending.
    /// </summary>
    public string GetStatus(string Through)
    {
        string sta = "审核中....";
        if (Through != null && Through != "")
        {
            try
            {
                switch (int.Parse(Through))
                {
                    case 1:
                        sta = "已通过审核";
                        break;
                    case -1:
                        sta = "已被决绝";
                        break;
                }
            }
            catch (Exception ex)
            {
                StaticFun.WriteErrorLog(ex);
            }
        }
        return sta;
    }

    protected void ButComment_Click(object sender, EventArgs e)
    {
        // This int.Parse sits outside the try block, so a non-numeric GetTryID value throws here
        // rather than being logged.
        if (conn.ExecuteCount("select count(*) from HLShop_TryComment where UserID="
                                                     + user.UserID + " and ProductID=" + int.Parse(GetTryID.Value) + "") > 0)
        {
            this.Page.ClientScript.RegisterStartupScript(GetType(), "Test", "<script>alert('你已评论，无需再评论!');</script>");
        }
        else
        {
            int flag = 0;
            try
            {
                int proID = int.Parse(GetTryID.Value);
                // Single quotes in the comment are doubled so the text stays inside its SQL
                // literal; the timestamp uses the server's current culture format.
                flag = conn.Execute("insert into HLShop_TryComment([UserID],[ProductID],[CreateTime],[Leavel],[Content]) values("
                                                      + user.UserID + "," + proID + ",'" + System.DateTime.Now.ToString() + "',"
                                                      + int.Parse(CommentLevel.SelectedValue) + ",'" + ContentBox.Text.Replace("'", "''") + "')");
            }
            catch (Exception ex)
            {
                StaticFun.WriteErrorLog(ex, "正常操作");
                flag = 0;
            }

            // Only a result of exactly 1 counts as success; a thrown exception leaves flag at 0
            // and shows the failure alert.
            if (flag == 1)
            {
                this.Page.ClientScript.RegisterStartupScript(GetType(), "Test", "<script>alert('评论成功!');</script>");
            }
            else
            {
                this.Page.ClientScript.RegisterStartupScript(GetType(), "Test", "<script>alert('评论失败，请稍后再评论!');</script>");
            }
        }
    }
    /// <summary>
    /// 显示评论文字
    /// </summary>
    /// <param name="ProductID">申请试用ID</param>
    /// <returns></returns>
    public string ShowCommentWriting(string ProductID)
    {
        // Empty result means no approved application exists, so no comment link text is shown.
        string str = "";
        int count = conn.ExecuteCount("select count(*) from HLShop_TryAppcation where Through=1 and UserID=" + user.UserID + " and ProductID=" + int.Parse(ProductID) + "");

        if (count > 0)
        {
            str = "评论";
        }
        // The "already commented" text overrides the approved text and is returned even when no
        // approved application exists.
        if (conn.ExecuteCount("select count(*) from HLShop_TryComment where UserID="
                                                 + user.UserID + " and ProductID=" + int.Parse(ProductID) + "") > 0)
        {
            str = "已评论";
        }

        return str;
    }

    /// <summary>
    /// 试用特价
    /// </summary>
    /// <returns></returns>
    public bool JustDiscountPrice(string ProductID)
    {
        // Returns false only when the product row exists and its DiscountPrice is 0 or less; a
        // missing row returns true.
        DataTable dt = conn.GetDataTable("select DiscountPrice from HLShop_TryProduct where TryID=" + int.Parse(ProductID) + "");
        if (dt != null && dt.Rows.Count > 0)
        {
            if (decimal.Parse(dt.Rows[0]["DiscountPrice"].ToString()) <= 0)
            {
                return false;
            }
        }
        return true;
    }
}
