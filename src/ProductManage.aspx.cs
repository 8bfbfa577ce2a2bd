/*
 * Lists the current seller's products in a paged grid, filtered by product type and name, for
 * picking or managing products. On a first request it also turns a DefaultValue list of product
 * IDs into matching names and IDs for the picker fields, then binds the grid. GetQuery builds the
 * extra SQL conditions and, as a side effect, appends the same filters to linkHead. BindProduct
 * turns linkHead into the paging links, so GetQuery must run before the link URL is built. A
 * SelectOne value of 1 switches to single-choice mode by disabling the header select-all box.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using MelneNex.Common;
using MelneNex.Data.Bll;
using MelneNex.Web;
using MelneNex.Web.Shop.Member;

    public partial class Member_ProductManage : Member
    {
        #region 变量定义

        /// <summary>
        /// Query-string tail that carries the current filters into the paging links; GetQuery and
        /// BindProduct fill it anew on each request.
        /// </summary>
        private string linkHead = "";
        private int _selectone = -1;
        /// <summary>
        /// Each read parses SelectOne from the query string again, overriding any value set
        /// earlier. A non-numeric value makes Convert.ToInt32 throw, and -1 remains when the value
        /// is absent.
        /// </summary>
        public int selectone
        {
            get {
                if (Request.QueryString["SelectOne"] != null)
                {
                    _selectone = Convert.ToInt32(Request.QueryString["SelectOne"].ToString());
                }
                return _selectone;
            }
            set {
                _selectone = value;
            }
        }

        #endregion 变量定义

        #region 页面加载

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                this.hfProductList.Value = Fetch.Get("DefaultValue");
                if (!string.IsNullOrEmpty(this.hfProductList.Value))
                {
                    // Starting with 0 keeps the IN list non-empty, and only entries that parse as
                    // integers are added; for example, DefaultValue "5, x,7" gives 0,5,7.
                    string safeIdList = "0";
                    foreach (string id in this.hfProductList.Value.Split(','))
                    {
                        int productId;
                        if (int.TryParse(id.Trim(), out productId))
                            safeIdList += "," + productId;
                    }
                    string strsql = "select ProductID,ProductName from HLShop_Product where ProductID in ("+safeIdList+")";
                    DataTable dtx=conn.GetDataTable(strsql);                    
                    
                    string strproduct="";
                    string strproductID="";
                    string[] strarr = this.hfProductList.Value.Split(',');
                    // Names and IDs are rebuilt from the rows found, so unknown IDs drop out and
                    // the order is whatever the query returns.
                    for (int i = 0; i < dtx.Rows.Count; i++)
                    {
                        strproduct+=dtx.Rows[i]["ProductName"].ToString()+",";
                        strproductID+=dtx.Rows[i]["ProductID"].ToString()+",";
                    }
                    // Trailing commas are trimmed only when at least one row came back.
                    if (strproduct != "")
                    {
                        strproduct=strproduct.Substring(0,strproduct.Length-1);
                        strproductID=strproductID.Substring(0,strproductID.Length-1);
                    }
                    this.ProductList.Text = strproduct;
                    this.hfProductList.Value = strproductID;
                }               
               
                BindProduct();
            }
        }

        #endregion 页面加载

        #region 绑定数据

        protected void BindProduct()
        {
            string strQuery = GetQuery();

            int pageindex = gvManage.PageIndex;
            // A pageindex value in the query replaces the grid's own index, and 0 is treated as
            // the first page.
            if (Fetch.Get("pageindex") != null)
            {
                pageindex = Fetch.GetID("pageindex");
                if (pageindex == 0)
                {
                    pageindex = 1;
                }
            }

            ClientByPage bll = new ClientByPage();
            string tableName = " from HLShop_Product where SalerID=" + user.UserID + "";
            int PageSize = gvManage.PageSize;//每页显示条数
            int RecordCount = bll.GetListCount("select count(*)" + tableName + strQuery);
            // The page number is one-based here: page 3 with PageSize 10 asks for rows 21 to 30.
            int startIndex = (pageindex - 1) * PageSize + 1;
            int endIndex = pageindex * PageSize;
            string filed = "(select ShopName from HLShop_Shop where ShopID=HLShop_Product.ShopID) ShopName,";
            filed += "(select UserName from HL_User where UserID=HLShop_Product.SalerID) as SalerName,";
            // Row numbers follow ProductID descending, so the highest IDs come first; the two
            // subqueries add shop and seller names as columns.
            string query = " ROW_NUMBER() OVER (order by ProductID desc) as row," + filed + "*";
            // strQuery starts with "and", so it extends the SalerID condition of tableName; the
            // count above uses the same filter, so the page links match the rows.
            string sql = "select " + query + tableName + strQuery;
            DataTable order = bll.GetListPage(sql, "row", startIndex, endIndex);

            this.gvManage.DataSource = order;
            this.gvManage.DataBind();
            // In single-choice mode the header select-all box is disabled; HeaderRow is read only
            // when there are rows.
            if (selectone == 1)
            {
                if (this.gvManage.Rows.Count > 0)
                {
                    HtmlInputCheckBox chkAll = this.gvManage.HeaderRow.Cells[0].FindControl("chkAll") as HtmlInputCheckBox;
                    if (chkAll != null)
                    {
                        chkAll.Disabled = true;
                    }
                }
            }
            CurrPageLinks myLink = new CurrPageLinks();

            if (selectone == 1)
                linkHead += "&SelectOne=" + selectone;
            // The ?1=1 prefix lets every filter part start with &, and the URL ends in &pageindex,
            // the parameter BindProduct reads the page number from.
            string linkUrl = "?1=1" + linkHead + "&pageindex";
            this.ltrPagePanel.Text = myLink.CurrPageLink(pageindex, PageSize, RecordCount, "条记录&nbsp;&nbsp;每页&nbsp;&nbsp;条记录", linkUrl);
        }

        protected string GetQuery()
        {
            string result = "";

            string iProductTypeSel = Fetch.Get("ProductTypeSel");
            // A ProductTypeSel value in the query takes priority and is selected in the drop-down;
            // otherwise the drop-down's own value is used.
            if (!string.IsNullOrEmpty(iProductTypeSel))
            {
                StaticFunApp.ddlSelect(this.ddlProdcutType, iProductTypeSel);
            }
            else {
                iProductTypeSel = this.ddlProdcutType.SelectedValue.Trim();
            }
            int productTypeId;
            // Only an integer other than 0 adds a filter, yet the value goes into linkHead even
            // when it is empty or not numeric.
            if ((!string.IsNullOrEmpty(iProductTypeSel)) && iProductTypeSel != "0" && int.TryParse(iProductTypeSel, out productTypeId))
            {
                result = result + " and ProductType=" + productTypeId;
            }
            linkHead += "&ProductTypeSel=" + iProductTypeSel;

            if (Request.QueryString["ProductType"] != null)
            {
                string type = Request.QueryString["ProductType"].ToString();
                // ProductType=4 in the query hides the type drop-down and adds its own ProductType
                // condition alongside any from the drop-down.
                if(type=="4")//秒杀商品
                {
                    this.ddlProdcutType.Style["display"] = "none";
                    this.ltrProductType.Text = "促销(秒杀)商品";
                    result = result + " and ProductType=" + type;
                }
            }

            string innerproductname = Fetch.Get("ProductName");
            if (!string.IsNullOrEmpty(innerproductname))
            {
                // On postback, an edited text box overrides the name from the query string, so a
                // new search replaces the one in the paging link.
                if (IsPostBack && innerproductname != this.txtProductName.Text.Trim())
                {
                    innerproductname = this.txtProductName.Text.Trim();
                }
                this.txtProductName.Text = innerproductname;
            } else {
                innerproductname = this.txtProductName.Text;
            }
            if (!string.IsNullOrEmpty(innerproductname))
            {
                // Single quotes are doubled for the SQL literal, so O'Neil becomes O''Neil inside
                // the like pattern, which matches any substring.
                result = result + " and ProductName like '%" + innerproductname.Replace("'", "''") + "%'";
                linkHead += "&ProductName=" + innerproductname;
            }

            return result;
        }
        #endregion 绑定数据

        #region 相关事件

        protected void gvManage_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Mouse-over highlights the row and keeps its previous colour in the page-global
                // script variable c for mouse-out.
                e.Row.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#E7EDFE'");
                e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor=c;");
            }
        }

         #region 页数改变

        protected void gvManage_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            // BindProduct still uses a pageindex query value in place of this new index when one
            // is present.
            gvManage.PageIndex = e.NewPageIndex;
            BindProduct();
        }

        #endregion

        #region 查询
        protected void SeachBut_Click(object sender, EventArgs e)
        {
            BindProduct();
        }
        #endregion

        #endregion 相关事件
    }
