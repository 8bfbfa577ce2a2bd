/*
 * Shows the signed-in seller a paged grid of stock info orders joined to their shop orders,
 * leaving out any order already referenced by a row in HLJXC_AccountAoucher for the same owner. On
 * the first request Page_Load checks the user's right and then calls BindList. BindList takes its
 * extra filter from QuestString, which appends ProTypeWhere, which reads ShowProType from the
 * query string. Reading ProTypeWhere also sets the ltrProType caption. The page number comes from
 * the pageindex query value, or from GridView1.PageIndex when that value is absent.
 */
using System;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls; 
using System.Web.UI.HtmlControls;
using System.Web.Profile;
using System.Web.Security;
using MelneNex.Common;
using MelneNex.Data;
using MelneNex.Web;

public partial class Member_JXC_StockInfoOrderSelect : MelneNex.Web.Shop.Member.Member
{
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            if (!OwnerPowerFinancemanage(user.UserID))
            {
                // Without the right, the script alerts and closes the window, and the return skips
                // BindList.
                Page.ClientScript.RegisterStartupScript(this.GetType(), "", "<script>alert('" + Language.GetMemberMsg("Common/RightErr") + "');window.close();</script>");
                return;
            }
            BindList();
        }
    }

    private string linkHead = "";
    /// <summary>
    /// Re-reads the query string on every get. When showProType is missing, the field keeps its
    /// last value, which starts empty.
    /// </summary>
    public string ShowProType
    {
        get
        {
            if (Request.QueryString["showProType"] != null)
            {
                showProType = Request.QueryString["showProType"].ToString();
            }
            return showProType;
        }
    }
    private string showProType = "";
    /// <summary>
    /// Rebuilds the clause on each read and writes the matching type caption into ltrProType as a
    /// side effect. Only "1" to "5" select one exact TradeType. For example, "7" or a missing value
    /// yields TradeType&lt;&gt;5 and leaves the caption untouched.
    /// </summary>
    public string ProTypeWhere
    {
        get
        {
            if (!string.IsNullOrEmpty(ShowProType))
            {
                switch (ShowProType)
                {
                    case "1":
                        ltrProType.Text = Language.Get("Shop/Product/ProductType1") + "——";
                        proTypeWhere = " and O.TradeType=1 ";
                        break;
                    case "2":
                        ltrProType.Text = Language.Get("Shop/Product/ProductType2") + "——";
                        proTypeWhere = " and O.TradeType=2 ";
                        break;
                    case "3":
                        ltrProType.Text = Language.Get("Shop/Product/ProductType3") + "——";
                        proTypeWhere = " and O.TradeType=3 ";
                        break;
                    case "4":
                        ltrProType.Text = Language.Get("Shop/Product/ProductType4") + "——";
                        proTypeWhere = " and O.TradeType=4 ";
                        break;
                    case "5":
                        ltrProType.Text = Language.Get("Shop/Product/ProductType5") + "——";
                        proTypeWhere = " and O.TradeType=5 ";
                        break;
                    default:
                        proTypeWhere = " and O.TradeType<>5 ";
                        break;
                }
            }
            else
            {
                proTypeWhere = " and O.TradeType<>5 ";
            }
            return proTypeWhere;
        }
    }
    private string proTypeWhere = "";

    protected void BindList()
    {
        string where = QuestString();
        Shop_Order bll = new Shop_Order(this.conn);
        CurrPageLinks cPageLink = new CurrPageLinks();

        int pageindex = GridView1.PageIndex;

        if (Fetch.Get("pageindex") != null)
        {
            pageindex = Fetch.GetID("pageindex");
            if (pageindex == 0)
                pageindex = 1;
        }

        where = " from HLJXC_StockInfoOrder as sio,HLShop_Order as o where sio.OrderID=o.OrderFormID and o.SalerID=" + user.UserID
            + " and sio.InfoOrderID not in (select StockOrderID from HLJXC_AccountAoucher where OwnerID=" + user.UserID + ") " + where + " ";

        // The same ordering feeds ROW_NUMBER, so row numbers follow descending OrderFormID.
        string OrderString = "Order By O.OrderFormID Desc";

        int PageSize = GridView1.PageSize; //每页记录

        MelneNex.Data.Bll.ClientByPage bllClientByPager = new MelneNex.Data.Bll.ClientByPage();
        int recordCount = bllClientByPager.GetListCount("select count(*)" + where);
        // linkHead is never changed in this class, so the links are the request path plus
        // "?1=1&pageindex". The "1=1" lets every later parameter start with "&".
        string beforeUrl = Request.Path + "?1=1" + linkHead + "&pageindex";
        // Converts the page number into an inclusive row range. For example, page 3 with PageSize
        // 10 gives rows 21 to 30.
        int pageIndex = (pageindex - 1) * PageSize + 1;
        int PageRecord = pageindex * PageSize;

        string Parameters = "ROW_NUMBER() OVER (" + OrderString + ") as row,sio.InfoOrderID,sio.InfoNumber,sio.CreateDate,sio.Fee,sio.ReceiptMoney,sio.AlreadyReceiptMoney,MoneyGoods,Deliver_TotalPrice,Invoice_TotalPrice,MoneyTotal,o.TradeType ";
        
        string Table = "select " + Parameters + where;

        DataTable table = bllClientByPager.GetListPage(Table, "row", pageIndex, PageRecord);

        GridView1.DataSource = table;
        GridView1.DataBind();

        // Pager text is written only when the page has rows. Otherwise ltrPagePanel keeps its
        // previous text.
        if (table.Rows.Count > 0)
            ltrPagePanel.Text = cPageLink.CurrPageLink(pageindex, PageSize, recordCount, "条记录&nbsp;每页" + PageSize + "条记录&nbsp;", beforeUrl);
    }

    /// <summary>
    /// 查询条件
    /// </summary>
    /// <returns></returns>
    protected string QuestString()
    {
        // TradeType 2 rows pass only when UpdateTime is not later than now and AuctionEndPrice
        // equals some product's maximum AuctionEndPrice. TradeType 3 rows need Teameffect=1, and
        // all other types pass. ProTypeWhere then narrows the result; for example, showProType=3
        // leaves only the Teameffect branch.
        string condition = "and ((O.TradeType=2 and DateDiff(s,UpdateTime,getdate())>=0 and (AuctionEndPrice in" +
            "(select max(AuctionEndPrice) from HLShop_Order as a,HLShop_OrderItem as b where a.OrderFormID=b.OrderFormID Group by b.ProductID)))" +
            " or (O.TradeType=3 and O.Teameffect=1) or (O.TradeType<>2 and O.TradeType<>3)) "
            + ProTypeWhere;
        return condition;
    }


    protected void GridView1_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        // BindList uses this index only when the query string carries no pageindex.
        GridView1.PageIndex = e.NewPageIndex;

        BindList();
    }
}
