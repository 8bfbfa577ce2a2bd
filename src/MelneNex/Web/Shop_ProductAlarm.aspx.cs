/*
 * Lists products whose stock has fallen to or below their alarm level, together with the seller's
 * user name and the class name, with filters and paging. GetQuery builds a where fragment and a
 * link suffix from the sale, product-type and detail-search filters. BindProductAlarm counts the
 * matching rows, fetches one page numbered with ROW_NUMBER through BllClientByPage, and renders a
 * pager whose links carry the filters. On first load the filters may come from the query string;
 * on postbacks only the form controls are read.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Web.Admin;
using MelneNex.Common;
using MelneNex.Data;
using MelneNex.Data.Bll;
using MelneNex.Data.Model;
namespace MelneNex.Web
{
    public class Admin_Admin_Stock_AlarmManage : MelneNex.Web.Admin.Admin
    {
        protected ScriptManager ScriptManager1;
        protected Literal ltrTitle;
        protected HtmlTable table_item;
        protected DropDownList ddlEnableSale;
        protected DropDownList ddlProdcutType;
        protected DropDownList ddlDetailSearchType;
        protected TextBox DetailSearchName;
        protected Button SeachBut;
        protected GridView gvManage;
        protected Literal ltrPagePanel;
        protected UpdatePanel UpdatePanel1;
        protected Panel pnlManage;

        /// <summary>
        /// Filled by GetQuery and read when the pager link is built, so GetQuery has to run first
        /// within BindProductAlarm.
        /// </summary>
        private string linkHead = "";
        /// <summary>
        /// Base address for the pager links; the filters and the page parameter are appended to it.
        /// </summary>
        private string beforeUrl = "Admin_Stock_AlarmManage.aspx?MenuID=5&MenuName=库存管理&FileName=库存报警管理";
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!admin.CheckAdminPower(45))
            {
                WriteLog("Modidy", Language.GetAdminMsg("Log/Access", "0"), "Admin_Stock_AlarmManage");
                WriteRightErrMsg();
            }
            if (!IsPostBack)
            {
                BindProductAlarm();
            }     
        }

        /// <summary>
        /// 绑定库存报警产品
        /// </summary>
        protected void BindProductAlarm()
        {
            string queryStr = GetQuery();
            string queryOrder = GetQueryByOrder();
            int pageIndex = gvManage.PageIndex;
            // A pageindex value in the query string overrides the grid's own index, and a value
            // read as 0 becomes page 1.
            if (Fetch.Get("pageindex") != null)
            {
                pageIndex = Fetch.GetID("pageindex");
                if (pageIndex == 0)
                {
                    pageIndex = 1;
                }
            }

            // Keeps only products not marked deleted whose Stocks is at or below AlarmNum, joined
            // to their seller in HL_User.
            string joinSql = " from HLShop_Product,HL_User where SalerID=HL_User.UserID and IsDeleted=0 and Stocks<=AlarmNum ";
            int pageSize = 10;
            int row = BLLInstance.BllClientByPage.GetListCount("select count(*)" + joinSql + queryStr);

            // One-based, inclusive row bounds: page 3 with 10 rows per page gives rows 21 to 30.
            int rowIndex = (pageIndex - 1) * pageSize + 1;
            int lastIndex = pageIndex * pageSize;

            // Rows are numbered in GetQueryByOrder's order, which is ProductID descending. The
            // class name is looked up for each product through a subquery.
            string queryParam = "ROW_NUMBER() OVER (" + queryOrder + ") as row,UserName,(select ClassName from HLShop_Class where ClassID=HLShop_Product.ClassID) as ClassName,HLShop_Product.* ";
            string strpages = "select " + queryParam + joinSql + queryStr;
            DataTable infoTable = BLLInstance.BllClientByPage.GetListPage(strpages, "row", rowIndex, lastIndex);
            gvManage.DataSource = infoTable;
            gvManage.DataBind();

            // The link ends in the bare pageindex parameter name, which CurrPageLinkStr receives
            // together with the page index, page size and total count.
            string link = this.beforeUrl + this.linkHead + "&pageindex";
            string pageinfo = MelneNex.Web.CurrPageLinks.instance.CurrPageLinkStr(pageIndex, pageSize, row, "条记录&nbsp;&nbsp;每页" + pageSize + "&nbsp;&nbsp;记录", link, true);
            string strsPagePanel = "";
            if (!string.IsNullOrEmpty(pageinfo))
            {
                strsPagePanel = "<div class=\"page\">&nbsp;&nbsp;&nbsp;&nbsp;" + pageinfo + "</div>";
            }
            ltrPagePanel.Text = strsPagePanel;
        }

        protected string GetQuery()
        {
            string whereStr = "";
            //源码结开始
            string enableSale = IsPostBack ? null : Fetch.Get("EnableSale");
            if (!string.IsNullOrEmpty(enableSale))
            {
                StaticFunApp.ddlSelect(ddlEnableSale, enableSale);
            }
            else
            {
                enableSale = ddlEnableSale.SelectedValue.Trim();
            }
            if (!string.IsNullOrEmpty(enableSale))
            {
                // The value is converted with StaticFun.ToInt32 before going into the SQL.
                // Selecting "1" also requires EnableSingleSell=1.
                whereStr = whereStr + " and EnableSale=" + StaticFun.ToInt32(enableSale);
                if (enableSale == "1")
                {
                    whereStr += " and EnableSingleSell=1";
                }
            }
            
            // Added to the link even when empty, unlike the other filters.
            linkHead = linkHead + "&EnableSale=" +Server.UrlEncode(enableSale);

            //本段代码结束
            //源码开始
            string productType = IsPostBack ? null : Fetch.Get("ProductType");
            if (!string.IsNullOrEmpty(productType))
            {
                StaticFunApp.ddlSelect(ddlProdcutType, productType);
            }
            else
            {
                productType = ddlProdcutType.SelectedValue.Trim();
            }
            // "0" is treated as no product-type filter.
            if (!string.IsNullOrEmpty(productType) &&　productType!="0")
            {
                whereStr = whereStr + " and ProductType=" + StaticFun.ToInt32(productType); 
                linkHead = linkHead + "&ProductType=" + Server.UrlEncode(productType);
            }
            //本段代码结束

            //详细搜索框开始
            string detailSearch = IsPostBack ? null : Fetch.Get("DetailSearch");
            if (!string.IsNullOrEmpty(detailSearch))
            {
                StaticFunApp.ddlSelect(ddlDetailSearchType, detailSearch);
            }
            else
            {
                detailSearch = ddlDetailSearchType.SelectedValue;
            }

            string detailSearchName = IsPostBack ? null : Fetch.Get("DetailSearchName");
            if (!string.IsNullOrEmpty(detailSearchName))
            {
                DetailSearchName.Text = detailSearchName;
            }
            else
            {
                detailSearchName = DetailSearchName.Text;
            }
            if (!string.IsNullOrEmpty(detailSearchName)&&!string.IsNullOrEmpty(detailSearch))
            {
                // Single quotes are doubled before the text is placed inside the LIKE pattern.
                string safeSearchName = detailSearchName.Replace("'", "''");
                // Only these three search types add a condition. Any other value adds nothing,
                // although the link still records it.
                switch (detailSearch)
                {
                    case "product_name": whereStr = whereStr + " and ProductName like '%" + safeSearchName + "%'"; break;
                    case "saler_name": whereStr = whereStr + " and UserName like '%" + safeSearchName + "%'"; break;
                    case "product_class": whereStr = whereStr + " and ClassID in (Select ClassID From [HLShop_Class] Where ClassName like '%" + safeSearchName + "%')"; break;
                }
                this.linkHead = this.linkHead + "&DetailSearch=" + Server.UrlEncode(detailSearch)+"&DetailSearchName="+Server.UrlEncode(detailSearchName);
            }

            //详细搜索框结束
            return whereStr;
        }
        private string GetQueryByOrder()
        {
            string whereStr = "order by ProductID desc";
            return whereStr;
        }
        /// <summary>
        /// Adds hover highlighting to data rows only, so the header and footer keep their style.
        /// </summary>
        protected void gvManage_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                e.Row.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#E7EDFE'");
                e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor=c;");
            }
        }
        /// <summary>
        /// Sets the new index before rebinding so BindProductAlarm picks it up, unless a pageindex
        /// value in the query string overrides it.
        /// </summary>
        protected void gvManage_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            gvManage.PageIndex = e.NewPageIndex;
            BindProductAlarm();
        }
        //搜索
        protected void SeachBut_Click(object sender, EventArgs e)
        {
            BindProductAlarm();
        }
    }
}
