/*
 * Lists the products a member has sold and, for one chosen product, the credit ratings the member
 * received on orders containing it. Without ProductID, the page shows a filtered product grid.
 * QuestString builds extra WHERE text and parameters from the search boxes, and BindList appends
 * it to a query limited to products in orders where the user is the seller. With ProductID, the
 * quote characters around the id are stripped and GridView2 is bound to the ratings. Clicking a
 * rating's link button loads its comment text into a box.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using MelneNex.Web;
using MelneNex.Common;
using MelneNex.Data;
using MelneNex.Web.Shop.Member;

public partial class Member_ShopProductSold : MelneNex.Web.Shop.Member.Member
{
    /// <summary>
    /// Filled by QuestString and read by BindList within the same request.
    /// </summary>
    private string wherestr = "";
    private ArrayList al = new ArrayList();
    private IDbDataParameter[] param = null;

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            if (Request["ProductID"] != null)
            {
                // CountNum's link wraps the id in single quotes, so ProductID='42' becomes 42 by
                // dropping the first and last characters.
                string ProductID = Request["ProductID"].ToString().Substring(1, Request["ProductID"].ToString().Length - 2);
                //绑定评价信息.
                BindViewComment(int.Parse(ProductID));
                product_history.Visible = false;
                tb1.Visible = false;
                Panel1.Visible = true;
            }
            else
            {
                Panel1.Visible = false;
                BindList();
            }
        }
        //绑定TxtBeginDate.
        TxtBeginDate.Attributes.Add("onclick", "SelectDate(" + TxtBeginDate.UniqueID + ",'yyyy-MM-dd');");
        TxtEndDate.Attributes.Add("onclick", "SelectDate(" + TxtEndDate.UniqueID + ",'yyyy-MM-dd');");
        // The private paging handler is wired in code on every load, since event wiring is not
        // carried between requests.
        GridView1.PageIndexChanging += new GridViewPageEventHandler(GridView1_PageIndexChanging);
    }

    /// <summary>
    /// Counts HLMall_Credit rows whose order contains the product and whose rated party is the
    /// current user. With a count above zero, the link points back to this page with the quoted id;
    /// otherwise the anchor has no href and just shows the count 0.
    /// </summary>
    public string CountNum(string StrProductID, object productid)
    {
        string str = "";
        int ProductID = int.Parse(StrProductID);
        int valuerAmount = this.conn.ExecuteCount("select COUNT(*) from HLMall_Credit where OrderFormNum in (select OrderFormNum from HLShop_OrderItem where ProductID=" + ProductID + ") and ByValuerID=" + user.UserID);
        if (valuerAmount > 0)
        {
            str = "<a href=\"Shop_ProductSold.aspx?ProductID='" + productid + "'&tag=Views\">查看评价(<span style=\"color: Red; font-weight: bold\">" + valuerAmount + "</span>)</a>";
        }
        else
        {
            str = "<a>查看评价(<span style=\"color: Red; font-weight: bold\">" + valuerAmount + "</span>)</a>";
        }
        return str;

    }

    protected void BindList()
    {
        QuestString();

        // The subquery keeps products from orders whose SalerID is the current user; wherestr
        // always begins with "and SalerID=", so appending it directly forms valid SQL.
        String query = "Select * From [HLShop_Product] Where ProductID in" +
                   "(Select I.ProductID From [HLShop_OrderItem] I Inner Join [HLShop_Order] O On O.OrderFormID=I.OrderFormID Where O.SalerID=" + user.UserID + ") ";
        query += wherestr;
        query += " ";

        // When no named parameters were collected, param stays null and the overload without
        // parameters is used.
        if (al.Count > 0)
        {
            param = new IDbDataParameter[al.Count];
            al.CopyTo(param, 0);
        }

        if (param == null)
            GridView1.DataSource = this.conn.GetDataTable(query);
        else
            GridView1.DataSource = this.conn.GetDataTable(query, param);

        GridView1.DataBind();

        // After binding, each row's view link is retargeted by its hidden product type: 3 goes to
        // the team-buy page with the product name, 2 to the auction page, and other types keep the
        // link set in markup.
        for (int intr = 0; intr < GridView1.Rows.Count; intr++)
        {
            GridViewRow gr=GridView1.Rows[intr];
            HiddenField producttype=(HiddenField)gr.FindControl("hfProductType");
            HiddenField productname = (HiddenField)gr.FindControl("hfProductName");
            HyperLink view = (HyperLink)gr.FindControl("view");
            if (producttype != null && productname != null)
            {
                string _producttype = producttype.Value.Trim();
                if (_producttype == "3")
                {
                    if (view != null)
                    {
                        view.NavigateUrl = "Shop_TeamBuy.aspx?productname=" + productname.Value;
                    }
                }
                else if (_producttype == "2")
                {
                    if (view != null)
                    {
                        view.NavigateUrl = "Shop_SalerAuction.aspx";
                    }
                }
            }
        }

    }

    /// <summary>
    /// Rebuilds wherestr from scratch; the name and dates become named parameters, while the
    /// product type is parsed to int and written inline.
    /// </summary>
    protected void QuestString()
    {
        wherestr = "and SalerID=" + user.UserID + " ";
        string orderName = TxtOrderName.Text.Trim();
        if (orderName != string.Empty)
        {
            wherestr += "and ProductName like '%' + @OrderName + '%' ";
            al.Add(conn.CreateParameter("@OrderName", DbType.String, orderName.Trim()));
        }

        string beginDate = TxtBeginDate.Text;
        if (beginDate != string.Empty)
        {
            if (!Text.IsDate(beginDate))
            {
                // A malformed date is reported through WriteErrMsg with the localized format-error
                // text.
                WriteErrMsg("", Language.Get("Common/DateTimeFormatErr"), "");
            }
            // Both date filters are strict: BeginDate must be later than the given start, and
            // EndDate earlier than the given end.
            wherestr += " and BeginDate > @BeginDate ";
            al.Add(conn.CreateParameter("@BeginDate", DbType.DateTime, Convert.ToDateTime(beginDate)));
        }

        string endDate = TxtEndDate.Text;
        if (endDate != string.Empty)
        {
            if (!Text.IsDate(endDate))
            {
                WriteErrMsg("", Language.Get("Common/DateTimeFormatErr"), "");
            }
            if (beginDate != string.Empty)
            {
                // Start and end are compared only when both are filled; a start after the end is
                // reported with the DateTimeErr text.
                if (Convert.ToDateTime(beginDate) > Convert.ToDateTime(endDate))
                {
                    WriteErrMsg("", Language.Get("Common/DateTimeErr"), "");
                }
            }
            wherestr += " and EndDate < @EndDate ";
            al.Add(conn.CreateParameter("@EndDate", DbType.DateTime, Convert.ToDateTime(endDate)));
        }

        string radProductTypes = RadProductType.SelectedValue;
        if (radProductTypes != string.Empty)
        {
            // The value "0" means all product types, so no type filter is added.
            if (radProductTypes != "0")
            {

                this.wherestr = this.wherestr + "and ProductType=" + int.Parse(radProductTypes) + " ";
            }
        }//商品类型{团购,一口价}
    }

    protected void Search_OnClick(object sender, EventArgs e)
    {
        BindList();
    }
    private void GridView1_PageIndexChanging(Object sender, GridViewPageEventArgs e)
    {
        GridView1.PageIndex = e.NewPageIndex;
        // Rebinding is needed because the grid's data source is not kept between postbacks; the
        // filters are rebuilt from the text boxes.
        BindList();
    }

    protected void GridView1_DataBound(object sender, EventArgs e)
    {
        foreach (GridViewRow GVR in GridView1.Rows)
        {
            if (GVR.RowType == DataControlRowType.DataRow)
            {
                //只绑定数据
                //添加鼠标事件
                GVR.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#E7EDFE'");
                GVR.Attributes.Add("onmouseout", "this.style.backgroundColor=c" + ";");
            }
        }
    }

    public void BindViewComment(int ProID)
    {
        DataSet ds = this.conn.GetDataSet("select * from HLMall_Credit where OrderFormNum in (select OrderFormNum from HLShop_OrderItem where ProductID=" + ProID + ") and ByValuerID=" + user.UserID);
        GridView2.DataSource=ds;
        GridView2.DataBind();
    }

    /// <summary>
    /// "0" maps to neutral and "-1" to bad; any other value, including null, keeps the default good
    /// rating.
    /// </summary>
    public string Levelrate(object RateScore)
    {
        string Str = "<img src='../Images/CreditImage/rate-ok.gif'/>好评";
        if (RateScore != null)
        {
            switch (RateScore.ToString())
            {
                case "0":
                    Str = "<img src='../Images/CreditImage/rate-normal.gif'/>中评";
                    break;
                case "-1":
                    Str = "<img src='../Images/CreditImage/rate-bad.gif'/>差评";
                    break;
            }
        }

        return Str;
    }

    public DataSet GetComment(int CommentID)
    {
        return this.conn.GetDataSet("select * from HLMall_Credit where CreditID=" + CommentID);
    }
    protected void GridView2_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        if (e.CommandName == "LBut")
        {
            // The row is found through the clicked button's naming container, and its cell 0 must
            // hold the CreditID.
            GridViewRow gr = (GridViewRow)((LinkButton)e.CommandSource).NamingContainer;
            int selectedID = gr.RowIndex;
            int commentID = int.Parse(GridView2.Rows[selectedID].Cells[0].Text);
            DataSet ds = GetComment(commentID);
            // When no row matches, the box keeps its previous text, but the panel is still shown.
            if (ds.Tables[0].Rows.Count > 0)
            {
                ComentBox.Text = ds.Tables[0].Rows[0]["Comment"].ToString();
            }
            divCommnet.Visible = true;
        }
    }
    protected void ReturnBut_Click(object sender, EventArgs e)
    {
        // Redirecting without ProductID returns the page to list mode.
        Response.Redirect("Shop_ProductSold.aspx");
    }
}
