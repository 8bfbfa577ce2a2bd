/*
 * Lists group-buy products (ProductType=3) ten per page, either current or history depending on
 * the tag query value, next to a top-ten popular list. Both paging methods append a cookie-based
 * city filter to WhereStr, count the matches, then skip earlier pages with a NOT IN over the top
 * (p-1)*10 IDs. The four price and status helpers each re-query one product through GetDataNum,
 * which returns price, rebate, saving and success flag in fixed slots 0 to 3.
 */
using MelneNex.Common;
using MelneNex.Web;
using MelneNex.Web.Shop;
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

public partial class Tuan_Tuanlist : Shop
{
    /// <summary>
    /// Raw tag query value. Null leaves both lists unbound, "Now" selects current deals, and any
    /// other value selects history.
    /// </summary>
    public string tag = "";
    /// <summary>
    /// Set to 1 only on the history path; it stays 0 otherwise.
    /// </summary>
    public int flag = 0;
    /// <summary>
    /// Number of rows in the page just bound, from 0 to 10.
    /// </summary>
    public int PageSizeNum=0;
    /// <summary>
    /// Shared extra SQL conditions used by the count and both list queries. Each WhereAddress call
    /// appends to it, so it is built once per request.
    /// </summary>
    public string WhereStr = "";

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
        tag = Request.QueryString["tag"];
        if (!IsPostBack)
        {
            this.ShowCityArea();
            PopularTuanBind();
            // With no tag, only the city area and the popular list are filled.
            if (tag != null)
            {
                if (tag == "Now")
                {
                    this.Literal1.Text = "进行中的团购";
                    DataBind();
                }
                else
                {
                    this.Literal1.Text = "历史团购";
                    BindHistoryData();
                    flag = 1;
                }
            }
        }
    }
    /// <summary>
    /// 查询条件
    /// </summary>
    public void WhereAddress()
    {
        SiteConfigBll scb = new SiteConfigBll();
        // City filtering applies only when the CityArea site setting is not "0" and the city
        // cookie exists.
        if (scb.GetSiteString("SiteConfigInfo/CityArea")!="0")
        {
            string cityName = "";
            if (Request.Cookies["Melnenex_City"] != null)
            {
                // Takes the URL-decoded _Name value from the Melnenex_City cookie. The value
                // compared on the next line skips the filter.
                cityName = HttpUtility.UrlDecode(Request.Cookies["Melnenex_City"].Values["_Name"]).ToString();
                if (cityName != "全国")
                {
                    // Single quotes are doubled so that a city name containing ' stays inside the
                    // LIKE string literal.
                    WhereStr += " and ProductPlace Like '%" + cityName.Replace("'", "''") + "%'";
                }
            }
        }
    }
    /// <summary>
    /// 历史团购
    /// </summary>
    public void BindHistoryData()
    {
        WhereAddress();     //根据网站设置判断条件
        CurrPageLinks page = new CurrPageLinks();
        int p = 1;
        int count = 0;
        if (Request.QueryString["pageindex"] != null && Request.QueryString["pageindex"].ToString() != "")
        {
            // A missing or empty pageindex keeps page 1; a non-numeric value makes int.Parse
            // throw.
            p = int.Parse(Request.QueryString["pageindex"].ToString());
        }
        // History means any type-3 product that is out of stock or whose EndDate is not later than
        // now, regardless of EnableSale.
        count = this.conn.ExecuteCount("select count(*) from BraroRia_Product where ProductType=3 and (Stocks<=0 or DateDiff(s,getdate(),EndDate)<=0) " + WhereStr);
        // Number of newest rows to skip. Page 3 gives (3-1)*10 = 20, so the subquery excludes the
        // top 20 IDs by descending ProductID and the outer top 10 returns rows 21 to 30.
        int PageIndex = (p - 1) * 10;
        // BuyNums is BuyTimes when positive, otherwise the sum of the five TeamCurrentNumber
        // columns.
        DataTable tab = conn.GetDataTable("select top 10 *,case when BuyTimes>0 then BuyTimes else TeamCurrentNumber1+TeamCurrentNumber2+TeamCurrentNumber3+TeamCurrentNumber4+TeamCurrentNumber5 end as BuyNums from BraroRia_Product where ProductID not in(select top " + PageIndex + " ProductID from BraroRia_Product where ProductType=3 and (Stocks<=0 or DateDiff(s,getdate(),EndDate)<=0) " + WhereStr + " Order by ProductID Desc) and ProductType=3 and (Stocks<=0 or DateDiff(s,getdate(),EndDate)<=0) " + WhereStr + " order by ProductID desc");
        PageSizeNum = tab.Rows.Count;
        RepeatList.DataSource = tab;
        RepeatList.DataBind();
        // Pager links use the total count, 10 per page, and a base URL that ends with the
        // pageindex key.
        LbPage.Text = page.CurrPageLink(p, 10, count, "个商品", "Tuanlist.aspx?tag=History&pageindex");
    }
    /// <summary>
    /// 进行中的团购
    /// </summary>
    public void DataBind()
    {
        WhereAddress();     //根据网站设置判断条件
        CurrPageLinks page = new CurrPageLinks();
        int p = 1;
        int count = 0;
        if (Request.QueryString["pageindex"] != null && Request.QueryString["pageindex"].ToString() != "")
        {
            p = int.Parse(Request.QueryString["pageindex"].ToString());
        }
        // Current means type 3, on sale, in stock and EndDate still in the future. The same
        // conditions appear in the count, the subquery and the outer query, so the pages agree
        // with the total.
        count = this.conn.ExecuteCount("select count(*) from BraroRia_Product where ProductType=3 and EnableSale=1 and Stocks>0 and DateDiff(s,getdate(),EndDate)>0 " + WhereStr);
        int PageIndex = (p - 1) * 10;
        // Unlike history, BuyNums here is BuyTimes alone.
        DataTable tab = conn.GetDataTable("select top 10 *,BuyTimes as BuyNums from BraroRia_Product where ProductID not in(select top " + PageIndex + " ProductID from BraroRia_Product where ProductType=3 and EnableSale=1 and Stocks>0 and DateDiff(s,getdate(),EndDate)>0 " + WhereStr + " Order by ProductID Desc) and ProductType=3 and EnableSale=1 and Stocks>0 and DateDiff(s,getdate(),EndDate)>0 " + WhereStr + " order by ProductID desc");
        PageSizeNum = tab.Rows.Count;
        RepeatList.DataSource = tab;
        RepeatList.DataBind();
        LbPage.Text = page.CurrPageLink(p, 10, count, "个商品", "Tuanlist.aspx?tag=Now&pageindex");
    }
    /// <summary>
    /// 优惠折扣
    /// </summary>
    /// <param name="productID"></param>
    /// <returns></returns>
    public string CountRebate(string productID)
    {
        // Slot 1 of GetDataNum holds the rebate. A non-numeric productID makes int.Parse throw.
        object[] obj = GetDataNum(int.Parse(productID));
        return obj[1].ToString();
    }
    /// <summary>
    /// 优惠额格
    /// </summary>
    /// <param name="ProductID"></param>
    /// <returns></returns>
    public string CountEconomical(string ProductID)
    {
        object[] obj = GetDataNum(int.Parse(ProductID));
        return obj[2].ToString();
    }
    /// <summary>
    /// 多人购买后的价格
    /// </summary>
    public string TuanPrice(string ProductID)
    {
        object[] obj = GetDataNum(int.Parse(ProductID));
        return obj[0].ToString();
    }
    /// <summary>
    /// 团购是否成功
    /// </summary>
    public string JustTuanSuccess(string ProductID)
    {
        object[] obj = GetDataNum(int.Parse(ProductID));
        return obj[3].ToString();
    }
    /// <summary>
    /// 团购
    /// </summary>
    /// <param name="ProductID"></param>
    public object[] GetDataNum(int ProductID)
    {
        int num = 0;
        // When no product row exists, slots 0 to 2 return 0 and slot 3 stays null; the Rebate
        // default of 10 is never placed in the array.
        decimal Price = 0, StandPrice = 0, Rebate, YHPrice, Success = 1;
        Rebate = 10; YHPrice = 0;
        object[] obj = new object[4];
        obj[0] = 0;
        obj[1] = 0;
        obj[2] = 0;
        int BuyTimes, i, j, k, l, m;
        i = j = k = l = m = 0;
        DataTable tab = this.conn.GetDataTable("select * from BraroRia_Product where ProductID=" + ProductID);
        if (tab != null && tab.Rows.Count > 0)
        {
            // TeamNum selects which TeamPriceN column is the active price; for example, TeamNum 2
            // reads TeamPrice2.
            num = int.Parse(tab.Rows[0]["TeamNum"].ToString());
            Price = decimal.Parse(tab.Rows[0]["TeamPrice" + num].ToString());
            StandPrice = decimal.Parse(tab.Rows[0]["StandPrice"].ToString());
            // Rebate expresses the price as tenths of the standard price. A price of 60 against 80
            // gives 60/80*10 = 7.5. A zero StandPrice throws DivideByZeroException.
            Rebate = Math.Round(Price / StandPrice * 10, 2);
            // Saving is the standard price minus the active price; for 80 and 60 it is 20.
            YHPrice = StandPrice - Price;

            obj[0] = Price;
            obj[1] = Rebate;
            obj[2] = YHPrice;

            i = int.Parse(tab.Rows[0]["TeamNumber1"].ToString());          //团购人数
            j = int.Parse(tab.Rows[0]["TeamNumber2"].ToString());
            k = int.Parse(tab.Rows[0]["TeamNumber3"].ToString());
            l = int.Parse(tab.Rows[0]["TeamNumber4"].ToString());
            m = int.Parse(tab.Rows[0]["TeamNumber5"].ToString());
            BuyTimes = int.Parse(tab.Rows[0]["BuyTimes"].ToString());          //已购人数
            // Success starts at 1 and drops to 0 only when BuyTimes is below every threshold from
            // TeamNumber1 to TeamNumberN, so reaching any one tier counts. With num 3, thresholds
            // 10, 20 and 30, and BuyTimes 15, the check 15<10 fails and Success stays 1. A num
            // outside 1 to 5 leaves it at 1.
            switch (num)
            {
                case 1: if (BuyTimes < i) { Success = 0; } break;
                case 2: if (BuyTimes < i && BuyTimes < j) { Success = 0; } break;
                case 3: if (BuyTimes < i && BuyTimes < j && BuyTimes < k) { Success = 0; } break;
                case 4: if (BuyTimes < i && BuyTimes < j && BuyTimes < k && BuyTimes < l) { Success = 0; } break;
                case 5: if (BuyTimes < i && BuyTimes < j && BuyTimes < k && BuyTimes < l && BuyTimes < m) { Success = 0; } break;
                default: break;
            }
            obj[3] = Success;
        }
        tab.Dispose();
        return obj;
    }
    /// <summary>
    /// 热门团购
    /// </summary>
    public void PopularTuanBind()
    {
        // Active group buys with at least 10 hits, top 10 by hits. This query does not use the
        // WhereStr city filter.
        DataTable tab = this.conn.GetDataTable("select top 10 * from BraroRia_Product  where ProductType=3 and EnableSale=1 and Stocks>0 and DateDiff(s,getdate(),EndDate)>0 and Hits>=10 order by Hits desc");
        this.Repeater1.DataSource = tab;
        this.Repeater1.DataBind();
    }
}
