/*
 * Lists the current user's auction products, or, for action=record, the bid orders on one product,
 * and supplies helpers the grids call to label each bid. Page_Load normalises the type and action
 * query values, and on first load it picks the panel and binds it. BindList combines the filter
 * text wherestr and the parameter list al into the product query. GetStatus and GetStrStatus read
 * the productid query value again and look up the product's deposit rate and the top end price of
 * a cycle.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Profile;
using MelneNex.Common;
using MelneNex.Data;
using MelneNex.Web.Shop.Member;

public partial class Member_Shop_MyAuctionProduct : Member
{
    
    /// <summary>
    /// Filter text for the product query. QuestString turns a leading "and" into a WHERE clause.
    /// </summary>
    private string wherestr = "";
    private ArrayList al = new ArrayList();
    /// <summary>
    /// Stays null unless al held parameters, and null selects the GetAuctionProduct overload
    /// without parameters.
    /// </summary>
    private IDbDataParameter[] param = null;

    /// <summary>
    /// Backing field for m_order, built on first access with the page's connection.
    /// </summary>
    private MelneNex.Web.Shop_Order _order = null;
    protected MelneNex.Web.Shop_Order m_order
    {
        get
        {
            if (_order == null)
            {
                _order = new MelneNex.Web.Shop_Order(conn);
                return _order;
            }
            else
            {
                return _order;
            }
        }
    }
    
    private int mtype = 0;
    private string m_action = "";

    protected void Page_Load(object sender, EventArgs e)
    {
        mtype = Fetch.GetID("type");
        m_action = Fetch.Get("action");
        // Any type other than 1 becomes 0; for example, type=5 gives 0.
        if (mtype != 1) mtype = 0;

        if (!IsPostBack)
        { 
            // ToLower makes action=Record and action=record both open the bid record panel.
            if (m_action.ToLower() == "record")
            {
                RecordPanel.Visible = true;
                ListPanel.Visible = false;
                BindRecordList();
            }
            else
            {
                RecordPanel.Visible = false;
                ListPanel.Visible = true;
                BindList();
            }
        }
    }

    protected void BindList()
    {
        QuestString();
        if (al.Count > 0)
        {
            param = new IDbDataParameter[al.Count];
            al.CopyTo(param, 0);
        }

        MelneNex.Web.Shop_Product ObjItem = new MelneNex.Web.Shop_Product(conn);

        if (param == null)
            GridView1.DataSource = ObjItem.GetAuctionProduct(user.UserID, mtype, wherestr);
        else
            GridView1.DataSource = ObjItem.GetAuctionProduct(user.UserID, mtype, wherestr, param);
        GridView1.DataBind();
    }

    protected void BindRecordList()
    {
        int productid = Fetch.GetID("productid");
        // A productid of 0 means the query value is missing or not positive, and a lost-parameter
        // error is reported.
        if (productid == 0) WriteErrMsg("", Language.Get("Common/LostParam","productid"), "");
        MelneNex.Web.Shop_Order o = new MelneNex.Web.Shop_Order(conn);            
        GridView2.DataSource = o.GetBuyerAuctionOrderByProductID(productid, user.UserID);
        GridView2.DataBind();
    }
     /*buyer 竞标*/
    protected void QuestString()
    {          
        // Example: wherestr "and Price>0" becomes "andand Price>0", and the replace yields "Where
        // Price>0". An empty wherestr is left empty.
        if (wherestr != "")
        {
            wherestr = "and" + wherestr;
            wherestr = wherestr.Replace("andand", "Where");
        }
    }
    protected string GetStatus(int MoneyReceipt, string str)
    {
        int ProductID = Fetch.GetID("productid");
        decimal temp = (decimal)conn.GetScalar("Select TempSubScriptionRate From [HLShop_Product] Where productid=" + ProductID);

        // A product with a deposit rate above zero gets the third status when this row has no
        // money received. This check comes before the str check.
        if (MoneyReceipt <= 0 && temp > 0) return Language.GetMemberMsg("Order/Auction/Status/Status3");

        if (str == "1")
            return Language.GetMemberMsg("Order/Auction/Status/Status1");
        else
            return Language.GetMemberMsg("Order/Auction/Status/Status0");
    }
    public string GetStrStatus(string rowsPrice,string Cycle)
    { 
        int ProductID = Fetch.GetID("productid");
        string status = "";
        // The subquery finds the highest AuctionEndPrice among this product's orders in the given
        // cycle. The outer select returns the orders at that price.
        DataSet ds = conn.GetDataSet("select AuctionEndPrice from HLShop_Order where AuctionEndPrice in(select max(AuctionEndPrice) from HLShop_Order as a, HLShop_OrderItem as b where a.OrderFormID=b.OrderFormID and Cycle=" + int.Parse(Cycle) + " and b.ProductID=" + ProductID + ")");
      
        // Example: with a top price of 120, a row at 120 is leading and gets the tick image, and a
        // row at 100 is out.
        if (decimal.Parse(rowsPrice) >= decimal.Parse(ds.Tables[0].Rows[0]["AuctionEndPrice"].ToString()))
        {
            status = "领先<img src='../Images/okhank.gif'></img>";
        }
        else
        {
            status = "出局";
        }
        return status;
    }
}
