/*
 * Lets a seller pick orders for a new sales stock document from a paged list of their own orders
 * that have no stock info order of any type except "xsgjd" yet. On the first request the
 * comma-separated DefaultValue IDs are checked against the order table, and the matching order
 * numbers and IDs fill the selection label and hidden field. BindList builds the filter from
 * QuestString, which also applies the trade-type filter chosen by the showProType query value.
 * Each order appears once, shown through its highest-ID order item.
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
using MelneNex.OnLinePay;
using MelneNex.Data.Bll;
using MelneNex.Web;
using MelneNex.Web.Shop.Member;
using MelneNex.Web.Shop;

public partial class Member_JXC_StockOrderSaleSelect : Member
{
    private string linkHead = "";
    private string showProType = "";
    private string proTypeWhere = "";
    /// <summary>
    /// Read from the query string on each get; the field keeps "" when the key is missing.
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

    /// <summary>
    /// Types 1 to 5 set the label and show only orders of that trade type, while any other value
    /// or empty excludes trade type 5.
    /// </summary>
    public string ProTypeWhere
    {
        get
        {
            if (ShowProType != "")
            {
                switch (ShowProType)
                {
                    case "1": ltrProType.Text = Language.Get("Shop/Product/ProductType1") + "——"; proTypeWhere = " and O.TradeType=1 "; break;
                    case "2": ltrProType.Text = Language.Get("Shop/Product/ProductType2") + "——"; proTypeWhere = " and O.TradeType=2 "; break;
                    case "3": ltrProType.Text = Language.Get("Shop/Product/ProductType3") + "——"; proTypeWhere = " and O.TradeType=3 "; break;
                    case "4": ltrProType.Text = Language.Get("Shop/Product/ProductType4") + "——"; proTypeWhere = " and O.TradeType=4 "; break;
                    case "5": ltrProType.Text = Language.Get("Shop/Product/ProductType5") + "——"; proTypeWhere = " and O.TradeType=5 "; break;
                    default: proTypeWhere = " and O.TradeType<>5 "; break;
                }
            }
            else
            {
                proTypeWhere = " and O.TradeType<>5 ";
            }
            return proTypeWhere;
        }
    }


    protected void Page_Load(object sender, EventArgs e)
    {
        if (!Page.IsPostBack)
        {
            // On the first request the preselected order IDs come from the DefaultValue parameter
            // as a comma-separated list.
            hfProductList.Value = MelneNex.Common.Fetch.Get("DefaultValue");
            if (hfProductList.Value != "")
            {
                // Only entries that parse as integers go into the IN list, so "12, x,15" becomes
                // "12,15".
                string safeOrderFormIDs = "";
                foreach (string id in hfProductList.Value.Split(','))
                {
                    int orderFormID;
                    if (int.TryParse(id.Trim(), out orderFormID))
                    {
                        safeOrderFormIDs = safeOrderFormIDs + (safeOrderFormIDs == "" ? "" : ",") + orderFormID;
                    }
                }
                // When no entry parses, "0" keeps the IN list from being empty.
                if (safeOrderFormIDs == "")
                {
                    safeOrderFormIDs = "0";
                }
                string strsql = "select OrderFormID,OrderFormNum from HLShop_Order where OrderFormID in (" + safeOrderFormIDs + ")";

                DataTable dt = conn.GetDataTable(strsql);
                string OrderFormNum = "";
                string OrderFormID = "";
                string[] allOrderFormID = hfProductList.Value.Split(',');//所有订单采购的产品
                // Builds both comma lists from the rows found, so IDs with no matching order are
                // dropped from the hidden field.
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    OrderFormNum = OrderFormNum + dt.Rows[j]["OrderFormNum"].ToString() + ",";
                    OrderFormID = OrderFormID + dt.Rows[j]["OrderFormID"].ToString() + ",";
                }
                // Removes the trailing comma after the last entry.
                if (OrderFormNum != "")
                {
                    OrderFormNum = OrderFormNum.Substring(0, OrderFormNum.Length - 1);
                    OrderFormID = OrderFormID.Substring(0, OrderFormID.Length - 1);
                }
                ProductList.Text = OrderFormNum;
                hfProductList.Value = OrderFormID;
            }
            BindList();
        }
    }

    protected void BindList()
    {
        string sqlQueryuser = QuestString();
        Shop_Order shop_order = new Shop_Order(conn);
        CurrPageLinks cpl = new CurrPageLinks();
        // A pageindex in the query string takes the place of the grid's own index; a value read as
        // 0 becomes page 1.
        int pageindex = GridView1.PageIndex;
        if (MelneNex.Common.Fetch.Get("pageindex") != null)
        {
            pageindex = MelneNex.Common.Fetch.GetID("pageindex");
            if (pageindex == 0)
            {
                pageindex = 1;
            }
        }
        // Keeps the seller's orders with a status other than 0 and no stock info order of a type
        // other than "xsgjd", and joins only the item with the highest ID per order so each order
        // yields one row.
        string strWhereTab = " From [HLShop_Order] O Inner Join [HLShop_OrderItem] I On I.OrderFormID=O.OrderFormID Where O.SalerID=" + this.user.UserID + " and o.Status<>0 and (o.OrderFormID not in (select OrderID from HLJXC_StockInfoOrder where StockOrderType<>'xsgjd' group by OrderID)) and I.ID in(select max(ID) from HLShop_OrderItem Group by OrderFormID) " + sqlQueryuser + " ";
        //排序
        string sqlOrder = "Order By O.OrderFormID Desc";
        //分页
        int pagesize = this.GridView1.PageSize;
        ClientByPage bllClientByPage = new ClientByPage();
        // The count uses the same FROM and WHERE text as the page query, so the pager total
        // matches the rows listed.
        int listcount = bllClientByPage.GetListCount("select count(*)" + strWhereTab);


        string linkhead = "StockOrderSaleSelect.aspx?1=1" + linkHead + "&pageindex";
        //创建辅助变量
        int Least = (pageindex - 1) * pagesize + 1;
        // Page 2 with a page size of 10 takes rows 11 to 20.
        int Most = pageindex * pagesize;
        string Fields = "ROW_NUMBER() OVER (" + sqlOrder + ") as row,O.OrderFormID,o.OrderFormNum,InputTime,O.BuyerName,O.TradeType,MoneyTotal,MoneyReceipt,I.ProductID,ProductName ";
        string strWhere = "select " + Fields + strWhereTab;
        DataTable MyDt = bllClientByPage.GetListPage(strWhere, "row", Least, Most);

        GridView1.DataSource = MyDt;
        GridView1.DataBind();
        // Pager links are written only when the page has rows; otherwise the literal keeps its
        // earlier text.
        if (MyDt.Rows.Count > 0)
        {
            ltrPagePanel.Text = cpl.CurrPageLink(pageindex, pagesize, listcount, "条记录&nbsp;每页" + pagesize + "条记录&nbsp;", linkhead);
        }
    }

    protected string QuestString()
    {
        // Auction orders (type 2) pass only after their update time and when their end price
        // equals the highest end price of some product, group orders (type 3) only with
        // Teameffect=1, and all other types always; reading ProTypeWhere also sets the type label.
        string sqlqueryuser = "and ((O.TradeType=2 and DateDiff(s,UpdateTime,getdate())>=0 and (AuctionEndPrice in(select max(AuctionEndPrice) from HLShop_Order as a,HLShop_OrderItem as b where a.OrderFormID=b.OrderFormID Group by b.ProductID))) or (O.TradeType=3 and O.Teameffect=1) or (O.TradeType<>2 and O.TradeType<>3)) " + ProTypeWhere + "";
        return sqlqueryuser;
    }

    protected void GridView1_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        // Rebinds with the new grid index, though a pageindex in the query string still takes its
        // place inside BindList.
        GridView1.PageIndex = e.NewPageIndex;
        BindList();
    }
}
