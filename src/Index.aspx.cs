/*
 * Group-buy product page. On a first, non-postback load it builds an optional city filter and
 * binds the ten most-hit deals. It then picks a product, either from the ProductID query value or
 * the newest active group-buy that matches the filter. It fills the public fields the markup
 * reads, loads the seller's shop and address, and adds a hit. The queries use the conn object from
 * the Shop base class. WhereStr is state shared between WhereAddress and GetTotayTuanProductID.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Web;
using MelneNex.Data.Bll;
using MelneNex.Data.Model;
using MelneNex.Common;

public partial class Tuan_Index : MelneNex.Web.Shop.Shop
{
    /// <summary>
    /// SQL fragment appended to the query for today's deal; it starts empty and only WhereAddress
    /// adds to it.
    /// </summary>
    public string WhereStr = "";
    public int PID = 0;
    public string ProductName = "";
    public decimal TuanPrice = 0;
    public decimal StartPrice = 0;
    public decimal ProductRebate = 0;
    public string ProductIntro = "";
    public string ImagePath = "";
    public int Buytimes = 0;
    public string GetEndDate = "";
    public int Stocks = 0;
    public string UserCity = "";
    public string UserAddress = "";
    protected int ProductID = 0;
    public int ShopID = 0;
    public int UserID = 0;

    /// <summary>
    /// Amount saved: StandPrice minus the chosen team price.
    /// </summary>
    public decimal EconomicalPrice = 0;
    protected void Page_Init(object sender, EventArgs e)
    {
        try
        {
        }
        catch (Exception ex)
        {
            WriteTemErrMsg(ex.Message.ToString());
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        string texiao = Request.QueryString["ProductID"];

        if (!IsPostBack)
        {
            ShowCityArea();
            WhereAddress();
            PopularTuanBind();
            if (texiao != null && !string.IsNullOrEmpty(texiao) && texiao != "")
            {
                // int.Parse throws FormatException if ProductID is not a number.
                ProductID = int.Parse(texiao);
            }
            else
            {
                // This runs after WhereAddress so the city filter is already in WhereStr. If no
                // product matches, it returns 0, and ShowTuanInfo then reports that there is no
                // group-buy today.
                ProductID = GetTotayTuanProductID();
            }
            ShowTuanInfo(ProductID);
            GetUserAddress(ProductID);
            AddHits(ProductID);
        }
    }
    /// <summary>
    /// Adds a city filter only when the CityArea setting is not "0", the Melnenex_City cookie
    /// exists and its name is not the nationwide value. Single quotes are doubled, so O'x becomes
    /// O''x inside the LIKE pattern.
    /// </summary>
    public void WhereAddress()
    {
        MelneNex.Web.SiteConfigBll bll = new MelneNex.Web.SiteConfigBll();
        if (bll.GetSiteString("SiteConfigInfo/CityArea") != "0")
        {
            string CurrentCity = "";
            if (Request.Cookies["Melnenex_City"] != null)
            {
                CurrentCity = HttpUtility.UrlDecode(Request.Cookies["Melnenex_City"].Values["_Name"]).ToString();
                if (CurrentCity != "全国")
                {
                    WhereStr += " and ProductPlace Like '%" + CurrentCity.Replace("'", "''") + "%'";
                }
            }
        }
    }
    /// <summary>
    /// Errors are logged rather than thrown, so a failed hit count does not stop the page.
    /// </summary>
    public void AddHits(int ProID)
    {
        try
        {
            conn.Execute("update HLShop_Product set Hits=Hits+1 where ProductID=" + ProID + "");
        }
        catch (Exception ex)
        {
            StaticFun.WriteErrorLog(ex);
        }
    }

    /// <summary>
    /// TeamNum selects which of TeamPrice1 to TeamPrice5 is the group price; any other value leaves
    /// the price at 0. Example: price 60 and StandPrice 100 give a rebate of 60/100×10 = 6.00 and a
    /// saving of 40. A StandPrice of 0 throws DivideByZeroException.
    /// </summary>
    public void ShowTuanInfo(int ProductID)
    {
        int Num = 0;
        decimal Price = 0;
        DataTable dtTuan = conn.GetDataTable("select * from HLShop_Product where ProductID=" + ProductID + "");
        if (dtTuan != null && dtTuan.Rows.Count > 0)
        {
            ProductName = dtTuan.Rows[0]["ProductName"].ToString();
            Num = int.Parse(dtTuan.Rows[0]["TeamNum"].ToString());
            switch (Num)
            {
                case 1:
                    Price = decimal.Parse(dtTuan.Rows[0]["TeamPrice1"].ToString());
                    break;
                case 2:
                    Price = decimal.Parse(dtTuan.Rows[0]["TeamPrice2"].ToString());
                    break;
                case 3:
                    Price = decimal.Parse(dtTuan.Rows[0]["TeamPrice3"].ToString());
                    break;
                case 4:
                    Price = decimal.Parse(dtTuan.Rows[0]["TeamPrice4"].ToString());
                    break;
                case 5:
                    Price = decimal.Parse(dtTuan.Rows[0]["TeamPrice5"].ToString());
                    break;
            }
            PID = ProductID;
            TuanPrice = Price;
            StartPrice = decimal.Parse(dtTuan.Rows[0]["StandPrice"].ToString());
            ImagePath = dtTuan.Rows[0]["ProductSmallImageUrl"].ToString();
            ProductRebate = Math.Round((Price / StartPrice * 10), 2);
            EconomicalPrice = StartPrice - Price;
            ProductIntro = dtTuan.Rows[0]["ProductIntro"].ToString();
            Buytimes = int.Parse(dtTuan.Rows[0]["Buytimes"].ToString());
            GetEndDate = dtTuan.Rows[0]["EndDate"].ToString();
            Stocks = int.Parse(dtTuan.Rows[0]["Stocks"].ToString());
            ShopID = int.Parse(dtTuan.Rows[0]["ShopID"].ToString());
            UserID = int.Parse(dtTuan.Rows[0]["SalerID"].ToString());
            DataTable userTable = conn.GetDataTable("select * from HL_UserInfo where UserID=" + UserID + "");//查询发布者的联系方式
            if (userTable != null && userTable.Rows.Count > 0)
            {
                // The mobile number comes first and the home phone is appended after it, so the
                // label may hold one number, both numbers, or keep its markup text.
                if (userTable.Rows[0]["MobilePhone"].ToString() != "" && userTable.Rows[0]["MobilePhone"] != null)
                {
                    LbContactPhone.Text = "手机：" + userTable.Rows[0]["MobilePhone"].ToString();
                }
                if (userTable.Rows[0]["HomePhone"].ToString() != "" && userTable.Rows[0]["HomePhone"] != null)
                {
                    LbContactPhone.Text = LbContactPhone.Text + "   电话：" + userTable.Rows[0]["HomePhone"].ToString();
                }
                userTable.Dispose();
            }

            dtTuan.Dispose();
        }
        else
        {
            WriteCodeErrMsg("", "今日暂无团购", "../index.aspx");
        }
    }

    //拿到今天的团购
    public int GetTotayTuanProductID()
    {
        int proid = 0;
        // Today's deal is the highest ProductID among type-3 products that are on sale, in stock
        // and have an EndDate still in the future.
        DataTable dt = conn.GetDataTable("select ProductID from HLShop_Product where ProductID=(select max(ProductID) from HLShop_Product where  ProductType=3 and EnableSale=1 and Stocks>0 and DateDiff(s,getdate(),EndDate)>0 " + WhereStr + ")");
        if (dt != null && dt.Rows.Count > 0)
        {
            proid = int.Parse(dt.Rows[0]["ProductID"].ToString());
        }
        return proid;
    }

    //最受欢迎的团购
    public void PopularTuanBind()
    {
        // Only deals with at least 10 hits qualify, and at most the 10 most-hit ones are bound.
        DataTable dt = conn.GetDataTable("select top 10 * from HLShop_Product  where ProductType=3 and EnableSale=1 and Stocks>0 and DateDiff(s,getdate(),EndDate)>0 and Hits>=10 order by Hits desc");
        Repeater1.DataSource = dt;
        Repeater1.DataBind();
        dt.Dispose();
    }
    public void GetUserAddress(int ProductID)
    {
        // Joins the seller to the product and to the shop they own. The first row supplies city,
        // address and shop name, and Province and Address are joined with no separator.
        DataTable userTable = conn.GetDataTable("select a.*,c.ShopName from HL_UserInfo as a,HLShop_Product as b,HLShop_Shop as c where a.UserID=b.SalerID and a.UserID=c.ShopOwnerID and b.ProductID=" + ProductID + "");
        if (userTable != null && userTable.Rows.Count > 0)
        {
            UserCity = userTable.Rows[0]["City"].ToString();
            UserAddress = userTable.Rows[0]["Address"].ToString();
            ShopName.Text = userTable.Rows[0]["ShopName"].ToString();
            ShopAddress.Text = userTable.Rows[0]["Province"].ToString() + userTable.Rows[0]["Address"].ToString();
        }
        userTable.Dispose();
    }
}
