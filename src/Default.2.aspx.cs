/*
 * Lists market, team-buy and flash-sale products 12 to a page, using a stored procedure that takes
 * a condition string, an order clause and a start row, and builds paging links that carry the
 * filters into the next request. Page_Load first calls ShopClass, which loads the top five
 * categories, and on the first request it binds the list. ProductDataBind then builds the shared
 * WhereStr: WhereAddress adds the city clause, and SearchMethod adds the type, category and price
 * clauses and sets the sort order and page number from the query string. Item helpers such as
 * ShowRebate and ShowNowPrice each call GetDataNum, which reads one product row and returns its
 * prices and discount in a fixed seven-slot array.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Web.Shop;
using System.Data.SqlClient;

public partial class Tuan_Default : MelneNex.Web.Shop.Shop
{
    public string tag = "";
    /// <summary>
    /// Set by SearchMethod from the Type value; it stays 0 when Type is empty or not one of the
    /// three known names.
    /// </summary>
    public int flag = 0;   //1表示市场3表示团购4表示拍卖
    /// <summary>
    /// Number of rows the stored procedure returned for the current page, which is at most the 12
    /// asked for.
    /// </summary>
    public int PageSizeNum = 0;

    private string StrType = "";
    private string WhereStr = "";
    /// <summary>
    /// Default order, used when Sorting is missing or is 3 or an unknown number.
    /// </summary>
    private string StrOrderby = " order by ProductID desc ";
    /// <summary>
    /// One-based page number; SearchMethod replaces it from the pageindex query value.
    /// </summary>
    private int Pageindex = 1;

    /// <summary>
    /// These three IDs are echoed into the paging URL so that moving between pages keeps the same
    /// category, price band and sort.
    /// </summary>
    private int ClassificationID = 0;
    private int PriceID = 0;
    private int SortingID = 0;
    /// <summary>
    /// 0 means all three product types; SearchMethod uses this value to choose which price columns
    /// a price band tests.
    /// </summary>
    private int ProductType = 0;
    /// <summary>
    /// Filled by ShopClass from the first five category rows. The IDs default to "0" so the
    /// five-item "not in" list in SearchMethod still has five entries when fewer categories exist.
    /// </summary>
    public string ClassName1 = "";
    public string ClassName2 = "";
    public string ClassName3 = "";
    public string ClassName4 = "";
    public string ClassName5 = "";
    public string ParentID1 = "0";
    public string ParentID2 = "0";
    public string ParentID3 = "0";
    public string ParentID4 = "0";
    public string ParentID5 = "0";
    protected void Page_Init(object sender, EventArgs e)
    {

        try
        {

        }
        catch (Exception ex)//如果过程报错
        {
            WriteTemErrMsg(ex.Message.ToString());
        }
    }
    /// <summary>
    /// ShopClass runs on every request, postbacks included, before any binding, because the
    /// Classification=-1 filter in SearchMethod reads ParentID1 to ParentID5. On a postback the
    /// initial bind is skipped and SearchButton_Click binds the list instead.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        //自定义变量
        ShopClass();
        if (!IsPostBack)
        {
            ShowCityArea();
            // When Type is empty or missing, StrType stays "" and SearchMethod adds a clause that
            // allows all three types.
            if (Request.QueryString["Type"] != null && Request.QueryString["Type"].ToString() != "")
            {
                StrType = Request.QueryString["Type"].ToString();
            }
            // JustID 0 keeps the page number taken from the query string.
            ProductDataBind(WhereStr, StrType, 0);
        }
    }

    /// <summary>
    /// A site setting of "0" turns the city filter off. Otherwise the URL-decoded _Name subkey of
    /// the city cookie is matched as a substring of ProductPlace. Without the cookie, or when the
    /// name equals the fixed value checked below, no city clause is added.
    /// </summary>
    public void WhereAddress()
    {
        MelneNex.Web.SiteConfigBll SiteConfigService = new MelneNex.Web.SiteConfigBll();
        if (SiteConfigService.GetSiteString("SiteConfigInfo/CityArea") != "0")
        {
            string strCityArea = "";
            if (Request.Cookies["Melnenex_City"] != null)
            {
                strCityArea = HttpUtility.UrlDecode(Request.Cookies["Melnenex_City"].Values["_Name"]).ToString();
                if (strCityArea != "全国")
                {
                    // Single quotes are doubled so that the name stays inside the SQL string
                    // literal.
                    WhereStr += " and ProductPlace like '%" + strCityArea.Replace("'", "''") + "%'";
                }

            }

        }
    }

    /// <summary>
    /// The clause order is city first, then type, category and price, all appended after any
    /// keyword clause that SearchButton_Click has already added.
    /// </summary>
    public void ProductDataBind(string CityAddress, string type, int JustID)
    {
        WhereAddress();
        MelneNex.Web.CurrPageLinks PageLinks = new MelneNex.Web.CurrPageLinks();
        int totalcount = 0;
        SearchMethod(type);
        // A new keyword search can change the result count, so the search button passes 1 to start
        // again at the first page.
        if (JustID == 1)
        {
            Pageindex = 1;
        }
        // Zero-based row offset; for example page 3 gives (3 - 1) * 12 = 24. It is sent under the
        // name @PageSize as a varchar.
        int StartRow = (Pageindex - 1) * 12;
        SqlParameter[] parm = new SqlParameter[4];
        parm[0] = conn.CreateSQlParameter("@StrWhere", SqlDbType.VarChar, WhereStr, ParameterDirection.Input);
        parm[1] = conn.CreateSQlParameter("@StrOrderby", SqlDbType.VarChar, StrOrderby, ParameterDirection.Input);
        parm[2] = conn.CreateSQlParameter("@PageSize", SqlDbType.VarChar, StartRow, ParameterDirection.Input);
        // The total is an output parameter, read only after GetDataTable has run the procedure.
        parm[3] = conn.CreateSQlParameter("@TotalCount", SqlDbType.Int, 0, ParameterDirection.Output);

        DataTable dt = conn.GetDataTable("PR_GetMarketAndSecondkillsAndTuan", parm);
        PageSizeNum = dt.Rows.Count;
        DataList1.DataSource = dt;
        DataList1.DataBind();

        // A null or empty output leaves totalcount at 0.
        if (parm[3].Value != null && parm[3].Value.ToString() != "")
        {
            totalcount = int.Parse(parm[3].Value.ToString());
        }

        dt.Dispose();
        // JustPage=0 is included because SearchMethod accepts pageindex only when a JustPage key
        // is present. The link ends in "pageindex", and CurrPageLinks is given 12 per page and the
        // total.
        LbPage.Text = PageLinks.CurrPageLink(Pageindex, 12, totalcount, "个商品", "default.aspx?Type=" + type + "&Classification=" + ClassificationID + "&Price=" + PriceID + "&Sorting=" + SortingID + "&JustPage=0&pageindex");
    }

    /// <summary>
    /// ProductID must parse as an int, or int.Parse throws. Slot 3 holds the price label chosen by
    /// product type.
    /// </summary>
    public string ShowProductType(string ProductID)
    {
        object[] obj = GetDataNum(int.Parse(ProductID));
        return obj[3].ToString();
    }

    /// <summary>
    /// Slot 1 is the discount on a 10-point scale, where 10 means no discount.
    /// </summary>
    public string ShowRebate(string ProductID)
    {
        object[] obj = GetDataNum(int.Parse(ProductID));
        return obj[1].ToString();
    }

    /// <summary>
    /// For types 1 and 4 it returns the larger of StandPrice and MemberPrice; for example, 80 and
    /// 100 give "100". Type 3 returns StandPrice, and any other type returns "".
    /// </summary>
    public string ShowYuanPrice(string ProductID)
    {
        string Price = "";
        object[] obj = GetDataNum(int.Parse(ProductID));
        switch (int.Parse(obj[6].ToString()))
        {
            case 1:
                if (decimal.Parse(obj[5].ToString()) > decimal.Parse(obj[4].ToString()))
                {
                    Price = obj[5].ToString();
                }
                else
                {
                    Price = obj[4].ToString();
                }
                break;
            case 3:
                Price = obj[4].ToString();
                break;
            case 4:
                if (decimal.Parse(obj[5].ToString()) > decimal.Parse(obj[4].ToString()))
                {
                    Price = obj[5].ToString();
                }
                else
                {
                    Price = obj[4].ToString();
                }
                break;
        }
        return Price;
    }

    /// <summary>
    /// Type 3 shows the current team price and every other type shows StandPrice. For a missing
    /// product, slot 6 is 0, so the result is "0".
    /// </summary>
    public string ShowNowPrice(string ProductID)
    {
        object[] obj = GetDataNum(int.Parse(ProductID));
        if (int.Parse(obj[6].ToString()) == 3)
        {
            return obj[0].ToString();
        }
        else
        {
            return obj[4].ToString();
        }
    }

    /// <summary>
    /// Slots: [0] team price, [1] discount out of 10, [2] amount saved, [3] label, [4] StandPrice,
    /// [5] MemberPrice, [6] ProductType as a string. If no row is found, every slot stays the
    /// integer 0. Each call runs its own query.
    /// </summary>
    public object[] GetDataNum(int ProductID)
    {
        int TeamNum = 0;
        decimal TeamPrice = 0;
        decimal StandPrice = 0;
        decimal MemberPrice = 0;
        decimal rebate = 10;
        decimal reduce = 0;
        object[] data = new object[7];
        data[0] = 0;
        data[1] = 0;
        data[2] = 0;
        data[3] = 0;
        data[4] = 0;
        data[5] = 0;
        data[6] = 0;
        DataTable dt = conn.GetDataTable("select * from HLShop_Product where ProductID=" + ProductID);
        if (dt != null && dt.Rows.Count > 0)
        {
            // TeamNum picks which TeamPriceN column holds the current team price; for example,
            // TeamNum 2 reads TeamPrice2. With TeamNum 0 the team price stays 0.
            TeamNum = int.Parse(dt.Rows[0]["TeamNum"].ToString());
            if (TeamNum > 0)
            {
                TeamPrice = decimal.Parse(dt.Rows[0]["TeamPrice" + TeamNum].ToString());
            }
            StandPrice = decimal.Parse(dt.Rows[0]["StandPrice"].ToString());
            // An empty MemberPrice leaves 0, which sends types 1 and 4 to the no-discount branch.
            if (!string.IsNullOrEmpty(dt.Rows[0]["MemberPrice"].ToString()))
            {
                //判断跟原价的
                MemberPrice = decimal.Parse(dt.Rows[0]["MemberPrice"].ToString());
            }
            data[0] = TeamPrice;
            data[6] = dt.Rows[0]["ProductType"].ToString();

            switch (int.Parse(dt.Rows[0]["ProductType"].ToString()))
            {
                case 1:
                    data[3] = "一口价";
                    // The discount applies only when MemberPrice is above StandPrice. For example,
                    // StandPrice 80 and MemberPrice 100 give a rebate of 80 / 100 * 10 = 8.00 and
                    // a saving of 20.
                    if (MemberPrice > 0 && MemberPrice > StandPrice)
                    {
                        rebate = Math.Round(StandPrice / MemberPrice * 10, 2);
                        reduce = MemberPrice - StandPrice;
                    }
                    else
                    {
                        rebate = decimal.Parse("10.0");
                        reduce = 0;
                    }
                    break;
                case 3:
                    data[3] = "团购价";
                    // Team price against StandPrice; for example, 60 and 100 give 6.00, and the
                    // saving is 40. A StandPrice of 0 gives a rebate of 10, which avoids dividing
                    // by zero, and the saving is then minus the team price.
                    rebate = StandPrice > 0 ? Math.Round(TeamPrice / StandPrice * 10, 2) : decimal.Parse("10.0");
                    reduce = StandPrice - TeamPrice;
                    break;
                case 4:
                    data[3] = "秒杀价";
                    if (MemberPrice > 0 && MemberPrice > StandPrice)
                    {
                        rebate = Math.Round(StandPrice / MemberPrice * 10, 2);
                        reduce = MemberPrice - StandPrice;
                    }
                    else
                    {
                        rebate = decimal.Parse("10.0");
                        reduce = 0;
                    }
                    break;
            }
            data[1] = rebate;
            data[2] = reduce;
            data[4] = StandPrice;
            data[5] = MemberPrice;
        }
        dt.Dispose();
        return data;
    }

    //搜索
    protected void SearchButton_Click(object sender, EventArgs e)
    {
        // The keyword clause goes in before ProductDataBind, so it comes before the city and type
        // clauses. Quotes are doubled the same way as for the city name.
        if (KeyBox.Text != "")
        {
            WhereStr = WhereStr + " and ProductName like '%" + KeyBox.Text.Replace("'", "''") + "%' ";
        }
        if (Request.QueryString["Type"] != null && Request.QueryString["Type"].ToString() != "")
        {
            StrType = Request.QueryString["Type"].ToString();
        }
        // Passing 1 resets the list to page 1.
        ProductDataBind(WhereStr, StrType, 1);
    }
    /// <summary>
    /// Reads up to five category rows ordered by ParentID and stores a shortened name and the
    /// ClassID of each. The early returns stop at the last row that exists and leave the rest at ""
    /// and "0".
    /// </summary>
    public void ShopClass()
    {
        DataTable Dt = conn.GetDataTable("select top 5 * from HLShop_Class order by ParentID asc ");

        if (Dt != null && Dt.Rows.Count > 0)
        {
            ClassName1 = MelneNex.Common.StaticFun.GetShortString(Dt.Rows[0]["ClassName"], 2, "");
            ParentID1 = Dt.Rows[0]["ClassID"].ToString();

            if (Dt.Rows.Count <= 1) return;
            ClassName2 = MelneNex.Common.StaticFun.GetShortString(Dt.Rows[1]["ClassName"], 2, "");
            ParentID2 = Dt.Rows[1]["ClassID"].ToString();

            if (Dt.Rows.Count <= 2) return;
            ClassName3 = MelneNex.Common.StaticFun.GetShortString(Dt.Rows[2]["ClassName"], 2, "");
            ParentID3 = Dt.Rows[2]["ClassID"].ToString();

            if (Dt.Rows.Count <= 3) return;
            ClassName4 = MelneNex.Common.StaticFun.GetShortString(Dt.Rows[3]["ClassName"], 2, "");
            ParentID4 = Dt.Rows[3]["ClassID"].ToString();

            if (Dt.Rows.Count <= 4) return;
            ClassName5 = MelneNex.Common.StaticFun.GetShortString(Dt.Rows[4]["ClassName"], 2, "");
            ParentID5 = Dt.Rows[4]["ClassID"].ToString();
        }
        Dt.Dispose();
    }

    //搜索
    public void SearchMethod(string type)
    {
        // An unknown type adds no type clause and leaves ProductType at 0, so the price filter
        // later uses its combined form.
        switch (type)
        {
            case "market":
                flag = 1;
                WhereStr = WhereStr + " and ProductType=1 ";
                ProductType = 1;
                break;
            case "teamBuy":
                flag = 3;
                WhereStr = WhereStr + " and ProductType=3 ";
                ProductType = 3;
                break;
            case "auctionMall":
                flag = 4;
                WhereStr = WhereStr + " and ProductType=4 ";
                ProductType = 4;
                break;
            case "":
                WhereStr = WhereStr + " and (ProductType=1 or ProductType=4 or ProductType=3) ";
                ProductType = 0;
                break;
        }

        // A numeric pageindex is used only if a JustPage key is present as well. A non-numeric
        // value, or one without JustPage, resets to page 1, and a missing key keeps the default.
        if (Request.QueryString["pageindex"] != null)
        {
            if (Request.QueryString["pageindex"].ToString() != "")
            {
                if (IsNumberic(Request.QueryString["pageindex"].ToString()) && Request.QueryString["JustPage"] != null)
                {
                    Pageindex = int.Parse(Request.QueryString["pageindex"].ToString());
                }
                else
                {
                    Pageindex = 1;
                }
            }

        }
        if (Request.QueryString["Classification"] != null)
        {
            if (Request.QueryString["Classification"].ToString() != "")
            {
                if (IsNumberic(Request.QueryString["Classification"].ToString()))
                {
                    ClassificationID = int.Parse(Request.QueryString["Classification"].ToString());
                    // Any other number keeps products whose class is a child of that category. -1
                    // excludes children of the five categories from ShopClass, and 0 adds no
                    // category filter.
                    if (ClassificationID != 0 && ClassificationID != -1)
                    {
                        WhereStr = WhereStr + " and ClassID in (select ClassID from HLShop_Class where ParentID=" + ClassificationID + ") ";
                    }
                    else if (ClassificationID == -1)
                    {
                        WhereStr = WhereStr + " and ClassID not in (select ClassID from HLShop_Class where ParentID in (" + ParentID1 + "," + ParentID2 + "," + ParentID3 + "," + ParentID4 + " ," + ParentID5 + "))";
                    }
                }
            }

        }
        if (Request.QueryString["Price"] != null)
        {
            if (Request.QueryString["Price"].ToString() != "")
            {
                if (IsNumberic(Request.QueryString["Price"].ToString()))
                {
                    PriceID = int.Parse(Request.QueryString["Price"].ToString());
                    // The bands are 1: up to 50, 2: 50 to 100, 3: 100 to 200, 4: 200 to 300, and
                    // 5: over 300. Types 1 and 4 test StandPrice. Type 3 tests the TeamPriceN
                    // column whose N equals TeamNum, for N from 1 to 5. Type 0 joins both tests
                    // with OR. Other numbers add nothing.
                    switch (PriceID)
                    {
                        case 1:
                            if (ProductType == 1 || ProductType == 4)
                            {
                                WhereStr = WhereStr + " and (StandPrice<=50 and StandPrice>0) ";
                            }
                            else if (ProductType == 3)
                            {
                                WhereStr = WhereStr + " and ((TeamPrice1>0 and TeamPrice1<=50 and TeamNum=1) or(TeamPrice2>=0 and TeamPrice2<=50 and TeamNum=2) or (TeamPrice3>0 and TeamPrice3<=50 and TeamNum=3) or (TeamPrice4>0 and TeamPrice4<=50 and TeamNum=4) or (TeamPrice5>0 and TeamPrice5<=50 and TeamNum=5)) ";
                            }
                            else if (ProductType == 0)
                            {
                                WhereStr = WhereStr + " and (((StandPrice<=50 and StandPrice>0) and (ProductType=1 or ProductType=4)) or ((TeamPrice1>0 and TeamPrice1<=50 and TeamNum=1) or(TeamPrice2>=0 and TeamPrice2<=50 and TeamNum=2) or (TeamPrice3>0 and TeamPrice3<=50 and TeamNum=3) or (TeamPrice4>0 and TeamPrice4<=50 and TeamNum=4) or (TeamPrice5>0 and TeamPrice5<=50 and TeamNum=5))) ";
                            }
                            break;
                        case 2:
                            if (ProductType == 1 || ProductType == 4)
                            {
                                WhereStr = WhereStr + " and (StandPrice<=100 and StandPrice>50) ";
                            }
                            else if (ProductType == 3)
                            {
                                WhereStr = WhereStr + " and ((TeamPrice1>50 and TeamPrice1<=100 and TeamNum=1) or(TeamPrice2>=50 and TeamPrice2<=100 and TeamNum=2) or (TeamPrice3>50 and TeamPrice3<=100 and TeamNum=3) or (TeamPrice4>50 and TeamPrice4<=100 and TeamNum=4) or (TeamPrice5>50 and TeamPrice5<=100 and TeamNum=5)) ";
                            }
                            else if (ProductType == 0)
                            {
                                WhereStr = WhereStr + " and (((StandPrice<=100 and StandPrice>50) and (ProductType=1 or ProductType=4)) or ((TeamPrice1>50 and TeamPrice1<=100 and TeamNum=1) or (TeamPrice2>=50 and TeamPrice2<=100 and TeamNum=2) or (TeamPrice3>50 and TeamPrice3<=100 and TeamNum=3) or (TeamPrice4>50 and TeamPrice4<=100 and TeamNum=4) or (TeamPrice5>50 and TeamPrice5<=100 and TeamNum=5))) ";
                            }
                            break;
                        case 3:
                            if (ProductType == 1 || ProductType == 4)
                            {
                                WhereStr = WhereStr + " and (StandPrice<=200 and StandPrice>100) ";
                            }
                            else if (ProductType == 3)
                            {
                                WhereStr = WhereStr + " and ((TeamPrice1>100 and TeamPrice1<=200 and TeamNum=1) or(TeamPrice2>=100 and TeamPrice2<=200 and TeamNum=2) or (TeamPrice3>100 and TeamPrice3<=200 and TeamNum=3) or (TeamPrice4>100 and TeamPrice4<=200 and TeamNum=4) or (TeamPrice5>100 and TeamPrice5<=200 and TeamNum=5)) ";
                            }
                            else if (ProductType == 0)
                            {
                                WhereStr = WhereStr + " and (((StandPrice<=200 and StandPrice>100) and (ProductType=1 or ProductType=4)) or ((TeamPrice1>100 and TeamPrice1<=200 and TeamNum=1) or(TeamPrice2>=100 and TeamPrice2<=200 and TeamNum=2) or (TeamPrice3>100 and TeamPrice3<=200 and TeamNum=3) or (TeamPrice4>100 and TeamPrice4<=200 and TeamNum=4) or (TeamPrice5>100 and TeamPrice5<=200 and TeamNum=5)))";
                            }
                            break;
                        case 4:
                            if (ProductType == 1 || ProductType == 4)
                            {
                                WhereStr = WhereStr + " and (StandPrice<=300 and StandPrice>200) ";
                            }
                            else if (ProductType == 3)
                            {
                                WhereStr = WhereStr + " and ((TeamPrice1>200 and TeamPrice1<=300 and TeamNum=1) or(TeamPrice2>=200 and TeamPrice2<=300 and TeamNum=2) or (TeamPrice3>200 and TeamPrice3<=300 and TeamNum=3) or (TeamPrice4>200 and TeamPrice4<=300 and TeamNum=4) or (TeamPrice5>200 and TeamPrice5<=300 and TeamNum=5)) ";
                            }
                            else if (ProductType == 0)
                            {
                                WhereStr = WhereStr + " and (((StandPrice<=300 and StandPrice>200) and (ProductType=1 or ProductType=4)) or ((TeamPrice1>200 and TeamPrice1<=300 and TeamNum=1) or(TeamPrice2>=200 and TeamPrice2<=300 and TeamNum=2) or (TeamPrice3>200 and TeamPrice3<=300 and TeamNum=3) or (TeamPrice4>200 and TeamPrice4<=300 and TeamNum=4) or (TeamPrice5>200 and TeamPrice5<=300 and TeamNum=5))) ";
                            }
                            break;
                        case 5:
                            if (ProductType == 1 || ProductType == 4)
                            {
                                WhereStr = WhereStr + " and StandPrice>300 ";
                            }
                            else if (ProductType == 3)
                            {
                                WhereStr = WhereStr + " and ((TeamNum=1 and TeamPrice1>300) or (TeamNum=2 and TeamPrice2>300) or (TeamNum=3 and TeamPrice3>300) or (TeamNum=4 and TeamPrice4>300) or (TeamNum=5 and TeamPrice5>300))  ";
                            }
                            else if (ProductType == 0)
                            {
                                WhereStr = WhereStr + " and (((StandPrice>300 and ProductType=1) or (StandPrice>300 and ProductType=4)) or ((TeamNum=1 and TeamPrice1>300) or (TeamNum=2 and TeamPrice2>=300) or (TeamNum=3 and TeamPrice3>300) or (TeamNum=4 and TeamPrice4>300) or (TeamNum=5 and TeamPrice5>300))) ";
                            }
                            break;
                    }
                }
            }

        }
        if (Request.QueryString["Sorting"] != null)
        {
            if (Request.QueryString["Sorting"].ToString() != "")
            {
                if (IsNumberic(Request.QueryString["Sorting"].ToString()))
                {
                    SortingID = int.Parse(Request.QueryString["Sorting"].ToString());
                    // 1 restores ProductID order, 2 sorts newest first by CreateTime and 4 sorts
                    // by Hits. 3 and unknown numbers keep the current order.
                    switch (SortingID)
                    {
                        case 1:
                            StrOrderby = " order by ProductID desc ";
                            break;
                        case 2:
                            StrOrderby = " order by CreateTime desc ";
                            break;
                        case 3:
                            break;
                        case 4:
                            StrOrderby = " order by Hits desc ";
                            break;
                    }
                }
            }

        }


    }

    /// <summary>
    /// Returns true when Convert.ToInt32 accepts the text. Non-numeric text and values outside the
    /// int range return false. Because of this check, the int.Parse calls after it do not throw.
    /// </summary>
    public static bool IsNumberic(string oText)
    {
        try
        {
            int number = System.Convert.ToInt32(oText);
            return true;
        }
        catch
        {
            return false;
        }
    }
}
