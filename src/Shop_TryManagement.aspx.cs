/*
 * Lists the signed-in seller's trial products 16 per page in a repeater and lets the seller
 * recommend, unrecommend or delete them, one row at a time or by checked rows. Every query filters
 * by the current user's ID, so a seller can only change their own rows. Each handler that changes
 * data rebinds through BindTryProduct so the list shows the new state. The row markup calls
 * CountPeopleNum and IsElite while binding, and the single-row recommend button later reads back
 * the text that IsElite produced.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Data;
using MelneNex.Common;
using System.Data.SqlClient;
using MelneNex.Web;
using MelneNex.Web.Shop.Member;

public partial class Member_Shop_TryManagement : Member
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // Binding only on the first load keeps the repeater's items and checkbox states from view
        // state on postback; rebinding here would clear the checks before the button handlers read
        // them.
        if (!Page.IsPostBack)
        {
            BindTryProduct();
        }
    }
    //绑定商品
    public void BindTryProduct()
    {
        CurrPageLinks cpl = new CurrPageLinks();

        // The page number falls back to 1 when pageindex is missing or empty, and also when it
        // does not parse, after the error is logged.
        int page = 1;
        int record = 0;

        if (Request.QueryString["pageindex"] != null)
        {
            if (Request.QueryString["pageindex"].ToString() != "")
            {
                try
                {
                    page = int.Parse(Request.QueryString["pageindex"].ToString());
                }
                catch (Exception ex)
                {
                    MelneNex.Common.StaticFun.WriteErrorLog(ex, "正常操作");
                    page = 1;
                }
            }
        }
        // This total is only used by the pager below to work out how many page links to show.
        record = conn.ExecuteCount("select count(*) from HLShop_TryProduct where SalerID=" + user.UserID);
        // Example: page 3 gives 32, so the newest 32 rows are skipped and rows 33 to 48 are shown.
        int pageindexstart = (page - 1) * 16;
        // The inner TOP query picks the IDs of the earlier pages in the same order and seller
        // filter, and NOT IN removes them, so the outer TOP 16 returns only the requested page.
        DataTable dt = conn.GetDataTable("select top 16 * from HLShop_TryProduct where TryID not in(select top " + pageindexstart + " TryID from HLShop_TryProduct where SalerID=" + user.UserID + " order by CreateTime Desc) and SalerID=" + user.UserID + " order by CreateTime Desc");
        Repeater1.DataSource = dt;
        Repeater1.DataBind();
        // The page size passed here must stay 16 to match the skip and TOP values above.
        lbPage.Text = cpl.CurrPageLink(page, 16, record, "个商品", "/Member/Shop_TryManagement.aspx?pageindex");
    }
    //统计报名人数
    public string CountPeopleNum(string ProductID)
    {
        int ProductNum = 0;
        // int.Parse throws on a non-numeric ID, and nothing here catches it.
        ProductNum = conn.ExecuteCount("select count(*) from HLShop_TryAppcation where ProductID=" + int.Parse(ProductID));
        return ProductNum.ToString();
    }
    //删除
    protected void lbtDel_Click(object sender, EventArgs e)
    {
        LinkButton btn = sender as LinkButton;
        // The button must sit directly inside the repeater item, because its Parent is taken as
        // the row.
        RepeaterItem item = btn.Parent as RepeaterItem;
        HiddenField HiddenTryID = item.FindControl("HiddenID") as HiddenField;
        try
        {
            // The SalerID condition makes the delete affect 0 rows for another seller's product,
            // and that 0 then stops the application rows from being deleted.
            int deleted = conn.Execute("delete HLShop_TryProduct where TryID=" + int.Parse(HiddenTryID.Value) + " and SalerID=" + user.UserID);
            if (deleted > 0)
            {
                conn.Execute("delete HLShop_TryAppcation where ProductID=" + int.Parse(HiddenTryID.Value));
            }
        }
        catch (Exception ex)
        {
            MelneNex.Common.StaticFun.WriteErrorLog(ex, "正常操作");
            Page.ClientScript.RegisterStartupScript(GetType(), "Test", "<script>alert('删除失败，请联系管理员!');</script>");
        }
        // The list is rebound whether or not the delete worked.
        BindTryProduct();
    }
    //全选
    protected void AllSelect_Click(object sender, EventArgs e)
    {
        // Checks are set in place without rebinding, so they stay in view state for the next
        // button.
        for (int i = 0; i < Repeater1.Items.Count; i++)
        {
            CheckBox cbox = (CheckBox)Repeater1.Items[i].FindControl("CheckBox1");
            cbox.Checked = true;
        }
    }
    //取消选中
    protected void NotSelect_Click(object sender, EventArgs e)
    {
        for (int i = 0; i < Repeater1.Items.Count; i++)
        {
            CheckBox cbox = (CheckBox)Repeater1.Items[i].FindControl("CheckBox1");
            cbox.Checked = false;
        }
    }
    //推荐
    protected void ButRecommend_Click(object sender, EventArgs e)
    {
        int Result = 0;
        string TryIDArr = "";
        // Builds a list such as "5,9," from the checked rows. Values that do not parse are
        // skipped.
        for (int i = 0; i < Repeater1.Items.Count; i++)
        {
            CheckBox cbox = (CheckBox)Repeater1.Items[i].FindControl("CheckBox1");
            HiddenField hid = (HiddenField)Repeater1.Items[i].FindControl("HiddenID");
            int tryId;
            if (cbox.Checked && int.TryParse(hid.Value, out tryId))
            {
                TryIDArr += tryId + ",";
            }
        }
        try
        {
            // The trailing comma is cut off. With no row checked the list is empty, so Substring
            // throws, the error is logged, Result stays 0 and nothing is rebound.
            Result = conn.Execute("Update HLShop_TryProduct set IsElite=1 where TryID in(" + TryIDArr.Substring(0, TryIDArr.Length - 1) + ") and SalerID=" + user.UserID);
        }
        catch (Exception ex)
        {
            MelneNex.Common.StaticFun.WriteErrorLog(ex, "正常操作");
            Result = 0;
        }

        // The list is rebound only when at least one owned row changed.
        if (Result > 0)
        {
            BindTryProduct();
        }
    }
    //取消推荐
    protected void CanelRecommend_Click(object sender, EventArgs e)
    {
        int Result = 0;
        string TryIDArr = "";
        for (int i = 0; i < Repeater1.Items.Count; i++)
        {
            CheckBox cbox = (CheckBox)Repeater1.Items[i].FindControl("CheckBox1");
            HiddenField hid = (HiddenField)Repeater1.Items[i].FindControl("HiddenID");
            int tryId;
            if (cbox.Checked && int.TryParse(hid.Value, out tryId))
            {
                TryIDArr += tryId + ",";
            }
        }
        try
        {
            // This mirrors the recommend handler but clears the flag, with the same
            // empty-selection behaviour.
            Result = conn.Execute("Update HLShop_TryProduct set IsElite=0 where TryID in(" + TryIDArr.Substring(0, TryIDArr.Length - 1) + ") and SalerID=" + user.UserID);
        }
        catch (Exception ex)
        {
            MelneNex.Common.StaticFun.WriteErrorLog(ex, "正常操作");
            Result = 0;
        }

        if (Result > 0)
        {
            BindTryProduct();
        }
    }

    protected void lbtElite_Click(object sender, EventArgs e)
    {
        int Result = 0;
        LinkButton btn = sender as LinkButton;
        RepeaterItem item = btn.Parent as RepeaterItem;
        HiddenField HiddenTryID = item.FindControl("HiddenID") as HiddenField;
        LinkButton lbtElite = item.FindControl("lbtElite") as LinkButton;

        // The text was set by IsElite at bind time, so "推荐" means the row was not flagged and any
        // other text clears the flag.
        if (lbtElite.Text == "推荐")
        {
            try
            {
                Result = conn.Execute("Update HLShop_TryProduct set IsElite=1 where TryID=" + int.Parse(HiddenTryID.Value) + " and SalerID=" + user.UserID);
            }
            catch (Exception ex)
            {
                MelneNex.Common.StaticFun.WriteErrorLog(ex, "正常操作");
                Result = 0;
            }
        }
        else
        {
            try
            {
                Result = conn.Execute("Update HLShop_TryProduct set IsElite=0 where TryID=" + int.Parse(HiddenTryID.Value) + " and SalerID=" + user.UserID);
            }
            catch (Exception ex)
            {
                MelneNex.Common.StaticFun.WriteErrorLog(ex, "正常操作");
                Result = 0;
            }
        }
        
        if (Result > 0)
        {
            BindTryProduct();
        }
    }
    //删除
    protected void ButDel_Click(object sender, EventArgs e)
    {
        int Result = 0;
        string TryIDArr = "";
        for (int i = 0; i < Repeater1.Items.Count; i++)
        {
            CheckBox cbox = (CheckBox)Repeater1.Items[i].FindControl("CheckBox1");
            HiddenField hid = (HiddenField)Repeater1.Items[i].FindControl("HiddenID");
            int tryId;
            if (cbox.Checked && int.TryParse(hid.Value, out tryId))
            {
                TryIDArr += tryId + ",";
            }
        }
        try
        {
            // Only the seller's own rows are deleted. The following statement then removes
            // applications only for listed IDs whose product no longer exists, so applications for
            // another seller's product remain.
            Result = conn.Execute("delete HLShop_TryProduct where TryID in(" + TryIDArr.Substring(0, TryIDArr.Length - 1) + ") and SalerID=" + user.UserID);
            // as the single delete does: the deleted products' applications go with them
            conn.Execute("delete HLShop_TryAppcation where ProductID in(" + TryIDArr.Substring(0, TryIDArr.Length - 1) + ") and ProductID not in(select TryID from HLShop_TryProduct)");
        }
        catch (Exception ex)
        {
            MelneNex.Common.StaticFun.WriteErrorLog(ex, "正常操作");
            Result = 0;
        }

        if (Result > 0)
        {
            BindTryProduct();
        }
    }
    //是否推荐
    public string IsElite(int TryID)
    {
        // This returns the button text, not a flag. "推荐" is the default and "取消推荐" is used once
        // the row has IsElite=1, and lbtElite_Click compares against the default text.
        string Result = "推荐";
        if (conn.ExecuteCount("select count(*) from HLShop_TryProduct where IsElite=1 and TryID=" + TryID) > 0)
        {
            Result = "取消推荐";
        }
        return Result;
    }
}
