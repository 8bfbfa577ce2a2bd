/*
 * Lets a seller mark their own products as recommended (IsElite) and remove that mark. Two tabs
 * split score products (ProductType 5) from the rest: ShowPanelDisplay turns the TabMenu query
 * value into m_flag and an SQL fragment, proTypeWhere. That fragment feeds both GetGvProductList
 * and the proWhere parameter of EliteProductSource. ButElite_Click sets IsElite on checked
 * products and the elite list's cancelEli command clears it. After each change both lists are
 * rebound, and score products show their needed exp in place of a price.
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
using System.IO;
using MelneNex.Data;

public partial class Shop_Manage_shop_product_recommend : MelneNex.Web.Shop.Member.Member
{
    public int ShopID = 0;
    /// <summary>
    /// "0" for the ordinary tab and "5" for the score tab; saved to the Contacter_m_flag cookie on
    /// each ShowPanelDisplay call.
    /// </summary>
    public string m_flag="0";
    /// <summary>
    /// Appended as raw SQL, so it must stay a fixed fragment that starts with " and ".
    /// </summary>
    public string proTypeWhere = "";
    /// <summary>
    /// Becomes "1" only on first load when ShopConfig ShowScore is "1" and the group power text
    /// contains "promotionmanage".
    /// </summary>
    public string promotionmanage = "0";
    private string tabMenu = "";
    //主要是用于页面跳转之后显示跳转之前的tab项
    public string TabMenu
    {
        get
        {
            // The getter rereads the query string on every read, so a value given through the
            // setter is replaced on the next get; a missing value means "tabOther".
            if (Request.QueryString["TabMenu"] != null)
            {
                tabMenu = Request.QueryString["TabMenu"].Trim();
            }
            else
            {
                tabMenu = "tabOther";
            }
            return tabMenu;
        }
        set
        {
            tabMenu = value;
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        ShopID = user.ShopID;
        if (ShopID <= 0)
            WriteErrMsg("友情提示", Language.GetMemberMsg("Common/NoShop"), "../Member/Shop_OpenShop.aspx");
        // Set on every request so the elite list only ever holds this seller's products.
        this.EliteProductSource.SelectParameters["SalerID"].DefaultValue = user.UserID.ToString();

        if (!IsPostBack)
        {
            //初始化默认显示推荐商品
            if (StaticFun.IsNull(StaticFunApp.ShopConfig["ShowScore"]) == "1")
            {
                string power = user.GetGroupPower("GroupPower");
                if (power.Contains("promotionmanage"))
                {
                    promotionmanage = "1";
                }
            }
            // ShowPanelDisplay must run before proWhere is filled, since it sets proTypeWhere;
            // GetEliteProductList runs last because it edits items the data source has already
            // bound.
            ShowPanelDisplay(TabMenu);
            GetGvProductList();
            EliteProductSource.SelectParameters["proWhere"].DefaultValue = proTypeWhere;
            GetEliteProductList(); 
        }
    }
    protected void ShowPanelDisplay(string DisplayName)
    {
        // Any other TabMenu value leaves m_flag and proTypeWhere as they are, which on a first
        // call is "0" and empty, so no product type filter applies.
        switch (DisplayName)
        {
            case "tabOther":
                m_flag = "0";
                proTypeWhere = " and ProductType<>5 ";
                break;
            case "tabScore":
                m_flag = "5";
                proTypeWhere = " and ProductType=5 ";
                break;
        }
        Cookie.SaveCookie("Contacter_m_flag", m_flag, 0, "");
    }
    private void GetEliteProductList()
    {
        // For each bound item of type 5 with a non-empty exp value, Label3 shows that value
        // instead of its bound text; this is redone after every rebind because binding resets it.
        for (int i = 0; i < this.DataListEliteProduct.Items.Count; i++)
        {
            Literal val = (Literal)this.DataListEliteProduct.Items[i].FindControl("Label3");
            HiddenField hfsPt = (HiddenField)this.DataListEliteProduct.Items[i].FindControl("hfProductTypeElite");
            HiddenField hfsPs = (HiddenField)this.DataListEliteProduct.Items[i].FindControl("hfNeedPresentExpElite");
            if (hfsPt != null)
            {
                if (hfsPt.Value == "5" )
                {
                    if (!string.IsNullOrEmpty(hfsPs.Value))
                    {
                        val.Text = hfsPs.Value;
                    }
                }
            }
        }
    }
    protected void DataListEliteProduct_ItemDataBound(object sender, DataListItemEventArgs e)
    {
        HtmlImage img = (HtmlImage)e.Item.FindControl("Editeproductimage");
        // If the file behind the image Src is not on disk, the no-picture image is shown.
        if (!File.Exists(Server.MapPath(img.Src)))
        {
            img.Src = "../Images/show_nopic.gif";
        }
    }
    protected void DataListEliteProduct_ItemCommand(object source, DataListCommandEventArgs e)
    {
        if (e.CommandName == "cancelEli")
        {
            // The count confirms the product belongs to this seller before SetProductElite(false)
            // clears its flag; IDs of other sellers' products change nothing, yet the lists still
            // refresh.
            int pid = Convert.ToInt32(e.CommandArgument);
            IDbDataParameter pProduct = conn.CreateParameter("@ProductID", DbType.Int32, pid);
            IDbDataParameter pSaler = conn.CreateParameter("@SalerID", DbType.Int32, user.UserID);
            int count = conn.ExecuteCount("select COUNT(ProductID) from HLShop_Product where ProductID=@ProductID and SalerID=@SalerID", new IDbDataParameter[] { pProduct, pSaler });
            if (count > 0)
            {
                MelneNex.Web.Shop_Product sp = new MelneNex.Web.Shop_Product(conn);
                sp.SetProductElite(false, pid);
            }
            DataListEliteProduct.DataBind();
            GetEliteProductList();
            GetGvProductList();
        }
    }
    protected void Button3_Click(object sender, EventArgs e)
    {
        GetGvProductList();
    }
    protected void ButElite_Click(object sender, EventArgs e)
    {
        // An empty result after Text.CheckNumList means nothing was checked; each entry is then
        // run through Convert.ToInt32, which throws FormatException for a non-integer, and SalerID
        // in the WHERE limits updates to the seller's products.
        string id = Text.CheckNumList(Fetch.GetOrPost("chk_select"));
        string[] ID = id.Split(',');
        if (id != "")
        {
            for (int i = 0; i < ID.Length; i++)
            {
                string sql = "update HLShop_Product set IsElite=1 where ProductID in(" + Convert.ToInt32(ID[i]) + ") and SalerID=" + user.UserID;
                conn.Execute(sql);
            }
        }
        else
        {
            WriteErrMsg("", "未选中推荐商品项，请您选择要推荐的商品项！", "");
        }
        GetGvProductList();
        DataListEliteProduct.DataBind();
        GetEliteProductList();
    }
    private void GetGvProductList()
    {
        ShowPanelDisplay(TabMenu);
        // Lists this seller's products whose BeginDate is not later than now and whose EndDate is
        // after now, not yet elite, with single sale and sale enabled, plus the tab filter;
        // DateTime.Now is concatenated as text in the current culture's format.
        string sql = "Select * From [HLShop_Product] Where DateDiff(s,'" + DateTime.Now + "',BeginDate)<=0 and DateDiff(s,'" + DateTime.Now + "',EndDate)>0 and IsElite=0 and EnableSingleSell=1 and EnableSale=1 and ([SalerID]=" + user.UserID + ")"+proTypeWhere;
        if (KeyWords.Text.Trim().ToString() != "")
        {
            // Single quotes are doubled for the LIKE, so the keyword O'Neil becomes '%O''Neil%'.
            sql = sql + " and [ProductName] like '%" + KeyWords.Text.Trim().ToString().Replace("'", "''") + "%'";
        }
        sql += " order by ProductID desc";
        DataTable dt = conn.GetDataTable(sql);
        GVProduct.DataSource = dt;
        GVProduct.DataBind();
        // Same exp substitution as GetEliteProductList, here replacing the CurrentPrice literal.
        for (int i = 0; i < GVProduct.Rows.Count; i++)//处理积分商品的数据计算用
        {
            Literal PPet = (Literal)GVProduct.Rows[i].FindControl("CurrentPrice");
            HiddenField hfPt = (HiddenField)GVProduct.Rows[i].FindControl("hfProductType");
            HiddenField hfPs = (HiddenField)GVProduct.Rows[i].FindControl("hfNeedPresentExp");
            if (hfPt != null)
            {
                if (hfPt.Value == "5")
                {
                    if (!string.IsNullOrEmpty(hfPs.Value))
                    {
                        PPet.Text = hfPs.Value;
                    }
                }
            }
        }
    }
    protected void GVProduct_DataBound(object sender, EventArgs e)
    {
        foreach (GridViewRow row in GVProduct.Rows)
        {
            HtmlImage img = (HtmlImage)row.FindControl("productimage");
            // Missing image files fall back to the no-picture image.
            if (!File.Exists(Server.MapPath(img.Src)))
            {
                img.Src = "../Images/show_nopic.gif";
            }
        }
    }
    protected void GVProduct_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        // GVProduct is bound by hand, so a page change has to rerun the query.
        GVProduct.PageIndex = e.NewPageIndex;
        GetGvProductList();
    }
    protected void GVProduct_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // Hover highlight keeps the previous background in the client variable c and restores
            // it on mouseout.
            e.Row.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#E7EDFE'");
            e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor=c;");
        }
    }
    
}
