/*
 * Lists the current seller's single-sale, non-deleted products whose stock is below their summed
 * pending booked quantity, and lets the seller start restocking them. Page_Load checks stock
 * permission, then BindProductIn builds the filter from GetQuery and the ordering from
 * GetQueryByOrder, counts and fetches one page of rows, and writes the shortfall into each row's
 * ltrAddStock literal. Button_Command then reads those shortfall literals back from the grid and
 * redirects to StockAdd.aspx with product and quantity pairs. GetQuery fills linkHead, so it must
 * run before the pager URL is built.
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
using System.Data.SqlClient;
using MelneNex.Web;
using MelneNex.Data;
using MelneNex.Data.Bll;
using MelneNex.Data.Model;

public class Member_StockManage_StockInManage : MelneNex.Web.Shop.Member.Member
{
    protected Literal ltrTitle;
    protected DropDownList ddlProdcutType;
    protected TextBox txtProductName;
    protected Button SeachBut;
    protected GridView gvManage;
    protected Literal ltrPagePanel;
    protected Button btnMoreInStock;
    protected PlaceHolder phManage;

    /// <summary>
    /// 生成Sql语句所含QueryString
    /// </summary>
    private string linkHead = "";

    #region Page_Load
    protected void Page_Load(object sender, EventArgs e)
    {
        // A failed permission check calls WriteRightErrMsg; binding below is still reached unless
        // that call ends the response.
        if (!OwnerStockPower(this.user.UserID))
        {
            WriteRightErrMsg();
        }
        // The grid is bound only on first load; postbacks rebind through the paging, search and
        // command handlers.
        if (!IsPostBack)
        {

            BindProductIn();

        }
    }
    #endregion

    #region 绑定产品列表
    /// <summary>
    /// 绑定产品列表
    /// </summary>
    protected void BindProductIn()
    {

        string strQuery = GetQuery();
        string strOrder = GetQueryByOrder();
        int pageIndex = gvManage.PageIndex;
        // A pageindex query value overrides the grid's own index, and 0 becomes page 1.
        if (MelneNex.Common.Fetch.Get("pageindex") != null)
        {
            pageIndex = MelneNex.Common.Fetch.GetID("pageindex");
            if (pageIndex == 0)
            {
                pageIndex = 1;
            }
        }
        // Correlated subquery that totals BookCount in log rows with NoticeStatue 0 for each
        // product; it is used both in the filter and as the BookNum column.
        string bookSql = "(select SUM(BookCount) from HL_OutStockLog  where NoticeStatue=0 and ProductID=p.ProductID)";
        // A product is listed only when its Stocks value is below that booked total.
        string where = " from HLShop_Product as p where EnableSingleSell=1 and IsDeleted=0 and Stocks<" + bookSql + " and SalerID=" + user.UserID + " " + "";
        int pageSize = gvManage.PageSize;
        MelneNex.Data.Bll.ClientByPage bp = new MelneNex.Data.Bll.ClientByPage();
        int iTotlalRecord = bp.GetListCount("select count(*)" + where + strQuery);
        // One-based row range for the ROW_NUMBER paging, e.g. page 3 with page size 10 gives rows
        // 21 to 30.
        int startIndex = (pageIndex - 1) * pageSize + 1;
        int endIndex = pageIndex * pageSize;
        string field = "ROW_NUMBER() OVER (" + strOrder + ") as row,p.ProductID,ProductType,ProductSmallImageUrl,ProductName,Stocks,PUnit,StandPrice," + bookSql + " as BookNum ";
        string SQL = "select " + field + where + strQuery;
        DataTable dt = bp.GetListPage(SQL, "row", startIndex, endIndex);
        gvManage.DataSource = dt;
        gvManage.DataBind();
        // The pager appends the page number after the trailing &pageindex, and linkHead carries
        // the search filters.
        string URL = "StockInManage.aspx?1=1" + linkHead + "&pageindex";
        ltrPagePanel.Text = MelneNex.Web.CurrPageLinks.instance.CurrPageLinkStr(pageIndex, pageSize, iTotlalRecord, "条记录&nbsp;&nbsp;每页&nbsp;" + pageSize + "&nbsp;条记录", URL);

        //调整补库存
        for (int i = 0; i < gvManage.Rows.Count; i++)
        {
            // The fifth cell is read as the booked total and the sixth as stock, so this depends
            // on the grid's column order.
            string bookCount = gvManage.Rows[i].Cells[4].Text;
            int stockCount = Convert.ToInt32(gvManage.Rows[i].Cells[5].Text);
            Literal ltrAddStock = (Literal)gvManage.Rows[i].FindControl("ltrAddStock");
            int addCount = 0;
            if (bookCount != null)
            {
                // The shortfall is booked minus stock, e.g. 12 booked and 5 in stock gives 7 to
                // add.
                addCount = Convert.ToInt32(bookCount) - stockCount;
            }
            ltrAddStock.Text = addCount.ToString();
        }
    }
    #endregion

    #region 搜索信息
    /// <summary>
    /// 搜索信息
    /// </summary>
    protected string GetQuery()
    {
        string strQuery = "";

        //类别
        string strProdcutType = MelneNex.Common.Fetch.Get("ProductType");
        // A ProductType value in the query string takes precedence and also selects the matching
        // dropdown item, which keeps the filter across pager links.
        if (!string.IsNullOrEmpty(strProdcutType))
        {
            for (int i = 0; i < ddlProdcutType.Items.Count; i++)
            {
                ddlProdcutType.Items[i].Selected = false;
                if (ddlProdcutType.Items[i].Value == strProdcutType)
                {
                    ddlProdcutType.Items[i].Selected = true;
                    break;
                }
            }
        }
        else
        {

            strProdcutType = ddlProdcutType.SelectedValue.Trim();

        }
        // A type of "0" or one that is not numeric adds no type condition.
        if (!string.IsNullOrEmpty(strProdcutType) && strProdcutType != "0")
        {
            int productTypeId;
            if (int.TryParse(strProdcutType, out productTypeId))
            {
                strQuery += " and ProductType=" + productTypeId;
            }
        }

        // The type is appended to the link even when it is empty or "0".
        linkHead = linkHead + "&ProductType=" + strProdcutType;

        //名称
        string proName = MelneNex.Common.Fetch.Get("ProductName");
        if (!string.IsNullOrEmpty(proName))
        {
            // On postback, newly typed text in the box replaces the name taken from the query
            // string.
            if (IsPostBack && proName != txtProductName.Text.Trim())
            {
                proName = txtProductName.Text.Trim();
            }
            txtProductName.Text = proName;
        }
        else
        {
            proName = txtProductName.Text;

        }

        if (!string.IsNullOrEmpty(proName))
        {
            // Single quotes are doubled before the name goes into the LIKE pattern.
            strQuery += " and ProductName like '%" + proName.Replace("'", "''") + "%'";
            linkHead = linkHead + "&ProductName=" + proName;
        }


        return strQuery;
    }
    #endregion

    #region 留询信息排序
    /// <summary>
    /// 留询条件排序
    /// </summary>
    /// <returns></returns>
    private string GetQueryByOrder()
    {

        // A fixed newest-first order is used, and BindProductIn places it inside ROW_NUMBER().
        string strOrder = "order by p.ProductID desc";

        return strOrder;
    }
    #endregion

    /// <summary>
    /// GridView绑定数据后事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void gvManage_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)//返回当前行数
        {
            // Stores the row's background colour in c on hover and restores it on mouse-out.
            e.Row.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#E7EDFE'");
            e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor=c;");
        }
    }
    /// <summary>
    /// GridView分页
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void gvManage_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        // Sets the new page and rebinds; the pageindex query value, when present, still overrides
        // it in BindProductIn.
        gvManage.PageIndex = e.NewPageIndex;//新页码等于当前页码
        BindProductIn();//执行数据的绑定方法。
    }

    #region 添加到货
    protected void Button_Command(object sender, CommandEventArgs e)
    {
        string action = e.CommandName;
        if (action == "inStock")
        {
            string proId = e.CommandArgument.ToString();
            if (!string.IsNullOrEmpty(proId))
            {
                // The result has the form "id,shortfall", taken from the row on the current page
                // whose second cell equals the id; if no row matches, it stays empty.
                string proIdStock = "";

                for (int i = 0; i < gvManage.Rows.Count; i++)
                {
                    int pId = Convert.ToInt32(gvManage.Rows[i].Cells[1].Text);
                    Literal ltrAddStock = (Literal)gvManage.Rows[i].FindControl("ltrAddStock");
                    if (pId == Convert.ToInt32(proId))
                    {
                        proIdStock = proId + "," + ltrAddStock.Text;
                        break;
                    }
                }
                string PrUrl = "StockAdd.aspx?Action=addinfo&stockType=inStock&ProductID=" + proId + "&ProductIDStock=" + proIdStock;
                Response.Redirect(PrUrl);

            }

        }
        else if (action == "MoreInStock")
        {
            // Takes the posted SelectId list after passing it through CheckNumList; an empty
            // result shows the error message instead.
            string ProductID = MelneNex.Common.Text.CheckNumList(MelneNex.Common.Fetch.GetOrPost("SelectId"));
            string proIDStr = "";
            if (ProductID != "")
            {
                string proIdStock = "";
                proIDStr = ProductID;
                // Only products shown on the current page get a shortfall pair, so an id not on
                // the page appears in ProductID but not in ProductIDStock.
                string[] arrProductID = proIDStr.Split(',');
                for (int i = 0; i < arrProductID.Length; i++)
                {
                    for (int j = 0; j < gvManage.Rows.Count; j++)
                    {
                        int pId = Convert.ToInt32(gvManage.Rows[j].Cells[1].Text);
                        Literal ltrAddStock = (Literal)gvManage.Rows[j].FindControl("ltrAddStock");
                        if (pId == Convert.ToInt32(arrProductID[i]))
                        {
                            // Pairs are joined as "id,shortfall|"; the trailing bar is removed
                            // below.
                            proIdStock = proIdStock + pId + "," + ltrAddStock.Text + "|";
                        }
                    }
                }
                if (proIdStock != "")
                {
                    // For example, 5 and 9 with shortfalls 7 and 2 give "5,7|9,2".
                    proIdStock = proIdStock.Substring(0, proIdStock.Length - 1);
                }
                string PrUrl = "StockAdd.aspx?Action=addinfo&stockType=inStock&ProductID=" + proIDStr + "&ProductIDStock=" + proIdStock;
                Response.Redirect(PrUrl);
            }
            else
            {
                WriteErrMsg("", "请选择需要补货的商品！", "");
            }
        }
        // Runs only when no redirect happened, for example for another command name or an empty
        // selection.
        BindProductIn();
    }
    #endregion

    #region 搜索Button
    /// <summary>
    /// 搜索Button
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void SeachBut_Click(object sender, EventArgs e)
    {
        // Rebinding runs GetQuery again, which reads the current dropdown and text box values.
        BindProductIn();
    }
    #endregion
}
