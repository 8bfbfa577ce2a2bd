/*
 * Lists the signed-in seller's products of type 5 from HLShop_Product in a paged GridView and runs
 * single or batch actions on them: delisting, relisting and moving to the recycle bin. The TabMenu
 * query value picks the listing through ShowPanelDisplay, which sets m_flag ("1" on sale, "0" in
 * stock) and shows the matching batch buttons. BindProductScore then builds the SQL from m_flag,
 * the name filter from GetQuery and the sort from GetQueryByOrder. Button_Command runs the update
 * helpers, which only touch rows whose SalerID is the current user, and then rebinds the grid.
 */
using System;
using System.Linq;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MelneNex.Data;
using MelneNex.Data.Bll;
using MelneNex.Web;

namespace MelneNex.Web.Shop.Member
{
    public partial class Member_PromotionManage_ProductScore : Member
    {
        /// <summary>
        /// Extra text appended to the paging and redirect URLs; GetQuery adds
        /// "&amp;ProductName=..." when a name filter is active, otherwise it stays empty.
        /// </summary>
        string linkHead = "";
        /// <summary>
        /// Spliced straight into "EnableSale=" in the listing SQL. Fields are re-created on every
        /// request, so on a postback that does not pass through ShowPanelDisplay it is "1".
        /// </summary>
        public string m_flag = "1";
        /// <summary>
        /// Appended right after m_flag in the where clause; while empty it adds nothing.
        /// </summary>
        public string EnableSingleSell = "";
        /// <summary>
        /// ProductType value used in the listing filter.
        /// </summary>
        public string ProType = "5";
        private string tabMenu = "";
        public string TabMenu
        {
            // The getter re-reads the query string on each access, trims it, and falls back to
            // "tabSale" when the parameter is absent.
            get
            {
               
                if (Request.QueryString["TabMenu"] != null)
                {
                    tabMenu = Request.QueryString["TabMenu"].Trim();
                }
                else
                {
                    tabMenu = "tabSale";
                }
                return tabMenu;
            }
            set
            {
                tabMenu = value;
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // The permission check runs on every request, before any binding.
            if (!this.OwnerPromotionPower(this.user.UserID))
            {
                this.WriteRightErrMsg();
            }
            // The grid is bound here only on first load; postbacks rebind from their own handlers.
            if (!IsPostBack)
            {
                ShowPanelDisplay(TabMenu);
                BindProductScore();
            }
        }
        protected void ShowPanelDisplay(string DisplayName)
        {
            // All three batch buttons are hidden first, so only those enabled by the matching case
            // stay visible; an unknown tab name leaves all of them hidden and m_flag unchanged.
            btnMoreDelete.Visible = false;
            btnMoreStopSale.Visible = false;
            btnMoreOnSale.Visible = false;
           
            switch (DisplayName)
            {
                case "tabSale": m_flag = "1";
                    btnMoreStopSale.Visible = true;
                    break;
                case "tabStock": m_flag = "0";
                    btnMoreDelete.Visible = true;
                    btnMoreOnSale.Visible = true;
                    this.ltrTishi.Text = "提示：这里的删除是把商品放到回收站中。";
                    break;
                default:
                    break;
            }
            // The flag chosen for this tab is also saved in the "Contacter_m_flag" cookie.
            MelneNex.Common.Cookie.SaveCookie("Contacter_m_flag", m_flag, 0);
        }
        /// <summary>
        /// 绑定积分商城商品
        /// </summary>
        protected void BindProductScore()
        {
            CurrPageLinks cpages = new CurrPageLinks();

            string query = this.GetQuery();
            string OrderBy = this.GetQueryByOrder();

            // The page number starts from the grid's PageIndex, but a pageindex URL parameter
            // overrides it, and a parsed value of 0 becomes page 1.
            int Page = gvManage.PageIndex;        //当前页
            if (MelneNex.Common.Fetch.Get("pageindex") != null)     //判断是否存在该参数
            {
                Page = MelneNex.Common.Fetch.GetID("pageindex");
                if (Page == 0)
                {
                    Page = 1;
                }
            }

            // Shared by the count and the data query: rows that are not deleted, in the sale state
            // from m_flag, of type ProType and owned by the current user.
            string from = " from HLShop_Product where IsDeleted=0 and EnableSale=" + this.m_flag + EnableSingleSell+" and ProductType="+ProType+" and SalerID=" + this.user.UserID + " ";
            int PageSize = gvManage.PageSize;
            ClientByPage PageBll = new ClientByPage(); //跳页
            // The count uses the same from clause and filter, so the pager total matches the rows
            // that can be listed.
            int RecordCount = PageBll.GetListCount("select count(*)" + from + query);//总记录条数
            // Ends in "&pageindex" so CurrPageLink can append the page number; linkHead carries
            // the name filter from GetQuery, which has just run.
            string pageLinkUrl = "PromotionManage/ProductScore.aspx?TabMenu=" + this.TabMenu + linkHead + "&pageindex";     //用于传递给下个一页头(因为跳页不属于本页)

            // Worked example: pageindex=3 with PageSize 20 gives mindex 41 and maxdex 60.
            int mindex = (Page - 1) * PageSize + 1;     //开始记录行数
            int maxdex = (Page) * PageSize;     //结束记录行数

            // ROW_NUMBER numbers the filtered rows in the GetQueryByOrder order, and GetListPage
            // keeps the rows whose "row" falls between mindex and maxdex.
            string rows = "ROW_NUMBER() OVER (" + OrderBy + ") as row,ProductID,ProductType,ProductSmallImageUrl,ProductName,Stocks,AlarmNum,PUnit,StandPrice,IsElite,EnableSale,NeedPresentExp ";
            string sql = "select " + rows + from + query;
            DataTable dt = PageBll.GetListPage(sql, "row", mindex, maxdex);           //按照SQL语句返回某段中的记录集对象

            gvManage.DataSource = dt;
            gvManage.DataBind();

            // The pager text is only written when the page has rows.
            if (dt.Rows.Count > 0)
            {
                this.ltrPagePanel.Text = cpages.CurrPageLink(Page, PageSize, RecordCount, "条记录", pageLinkUrl);
            }

            ///显示与隐藏功能模块
            if (this.m_flag == "1")
            {
                // Sale tab: each row shows only its lbtnStopSale link.
                for (int i = 0; i < gvManage.Rows.Count; i++)
                {
                    LinkButton Delete = (LinkButton)gvManage.Rows[i].FindControl("lbtnStopSale");
                    LinkButton OnSale = (LinkButton)gvManage.Rows[i].FindControl("lbtnOnSale");
                    LinkButton StopSale = (LinkButton)gvManage.Rows[i].FindControl("lbtnDelete");
                    Delete.Visible = true;
                    OnSale.Visible = false;
                    StopSale.Visible = false;
                }
            }
            else if (this.m_flag == "0")
            {
                // Stock tab: each row shows lbtnOnSale and lbtnDelete and hides lbtnStopSale.
                for (int i = 0; i < gvManage.Rows.Count; i++)
                {
                    LinkButton Delete = (LinkButton)gvManage.Rows[i].FindControl("lbtnStopSale");
                    LinkButton OnSale = (LinkButton)gvManage.Rows[i].FindControl("lbtnOnSale");
                    LinkButton StopSale = (LinkButton)gvManage.Rows[i].FindControl("lbtnDelete");
                    Delete.Visible = false;
                    OnSale.Visible = true;
                    StopSale.Visible = true;
                }
            }
        }

        #region 提交/得到查询字符串
        protected string GetQuery()
        {
            string query = "";
            // The name filter comes from the ProductName URL parameter when present, otherwise
            // from the search textbox.
            string prodName = MelneNex.Common.Fetch.Get("ProductName");

            if (!string.IsNullOrEmpty(prodName))
            {
                // On a postback, text typed in the box wins over a different value still in the
                // URL, and the box is then set to the value in use.
                if (IsPostBack && prodName != this.txtProductName.Text.Trim())
                {
                    prodName = this.txtProductName.Text.Trim();
                }
                this.txtProductName.Text = prodName;
            }
            else
            {
                prodName = this.txtProductName.Text;
            }

            if (!string.IsNullOrEmpty(prodName))
            {
                // Single quotes are doubled inside the LIKE pattern, while linkHead gets the name
                // as typed.
                query += " and ProductName like '%" + prodName.Replace("'", "''") + "%'";
                linkHead += "&ProductName=" + prodName;
            }

            return query;
        }
        #endregion

        private string GetQueryByOrder()
        {
            // ROW_NUMBER needs an ORDER BY in its OVER clause; ProductID descending lists the
            // highest ids first.
            string orderby = "order by ProductID desc";
            return orderby;
        }

        protected void gvManage_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Saves the row's current background in a page-level script variable c and
                // restores it on mouseout.
                e.Row.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#E7EDFE'");
                e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor=c;");
            }
        }
        protected void gvManage_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            // The new index must be set before rebinding, since BindProductScore reads PageIndex
            // unless the URL carries pageindex.
            this.gvManage.PageIndex = e.NewPageIndex;
            this.BindProductScore();
        }

        #region 执行操作
        protected void Button_Command(object sender, CommandEventArgs e)
        {
            // Redirect target after a successful action; it uses linkHead as it stands when the
            // command runs.
            string rh = "ProductScore.aspx?TabMenu=" + this.TabMenu + linkHead + "&pageindex";

            string CommandName = e.CommandName;
            switch (CommandName)
            {
                case "MoreDelete":
                    // Batch commands read the SelectId form or query value, pass it through
                    // CheckNumList and split the result on commas.
                    string selectid = MelneNex.Common.Text.CheckNumList(MelneNex.Common.Fetch.GetOrPost("SelectId"));
                    if (selectid != "")
                    {
                        int BatchNum = 0;
                        string[] pids = selectid.Split(',');
                        for (int i = 0; i < pids.Length; i++)
                        {
                            // BatchNum is overwritten on each pass, so the success message depends
                            // only on the update count of the last id.
                            BatchNum = ProdcutDelete(pids[i]);
                        }

                        if (BatchNum > 0)
                        {
                            this.WriteErrMsg("", "批量信息删除成功！", rh);
                        }
                    }
                    else
                    {
                        this.WriteErrMsg("", "请选择您要删除的信息", "");
                    }
                    break;
                case "MoreStopSale":
                    string selectid1 = MelneNex.Common.Text.CheckNumList(MelneNex.Common.Fetch.GetOrPost("SelectId"));
                    if (selectid1 != "")
                    {
                        int BatchNum = 0;
                        string[] pids = selectid1.Split(',');
                        for (int i = 0; i < pids.Length; i++)
                        {
                            BatchNum = ProdcutStopSale(pids[i]);
                        }

                        if (BatchNum > 0)
                        {
                            this.WriteErrMsg("", "批量商品下架成功！", rh);
                        }
                    }
                    else
                    {
                        this.WriteErrMsg("", "请选择您要下架的商品的信息", "");
                    }
                    break;
                case "MoreOnSale":
                    string selectid2 = MelneNex.Common.Text.CheckNumList(MelneNex.Common.Fetch.GetOrPost("SelectId"));
                    if (selectid2 != "")
                    {
                        int BatchNum = 0;
                        string[] pids = selectid2.Split(',');
                        for (int i = 0; i < pids.Length; i++)
                        {
                            BatchNum = ProdcutOnSale(pids[i]);
                        }

                        if (BatchNum > 0)
                        {
                            this.WriteErrMsg("", "批量商品上架成功！", rh);
                        }
                    }
                    else
                    {
                        this.WriteErrMsg("", "请选择您要上架的商品的信息", "");
                    }
                    break;
                case "DelInfo":
                    // Row commands take the product id from the button's CommandArgument.
                    string pId = e.CommandArgument.ToString();
                    int delNum = ProdcutDelete(pId);
                    if (delNum > 0)
                    {
                        this.WriteErrMsg("", "删除成功！", rh);
                    }
                    break;
                case "StopSale":
                    string spId = e.CommandArgument.ToString();
                    int ssaleNum = ProdcutStopSale(spId);
                    if (ssaleNum > 0)
                    {
                        this.WriteErrMsg("", "商品下架成功！", rh);
                    }
                    break;
                case "OnSale":
                    string mid = e.CommandArgument.ToString();
                    int usaleNum = ProdcutOnSale(mid);
                    if (usaleNum > 0)
                    {
                        this.WriteErrMsg("", "商品上架成功！", rh);
                    }
                    break;
                default:
                    break;
            }
            // The grid is rebound after every command, including unknown ones and actions that
            // updated no rows.
            this.BindProductScore();
        }
        #endregion

        /// <summary>
        /// Soft delete: sets IsDeleted=1 so the row drops out of both tabs; returns 0 without
        /// touching the database when pID is empty.
        /// </summary>
        private int ProdcutDelete(string pID)
        {
            int num = 0;
            if (!string.IsNullOrEmpty(pID))
            {
                string strSQL = "update HLShop_Product set IsDeleted=1 where ProductID=" + pID + " and SalerID=" + this.user.UserID;
                num = this.conn.Execute(strSQL);
            }
            return num;
        }
        private int ProdcutStopSale(string pID)
        {
            int num = 0;
            if (!string.IsNullOrEmpty(pID))
            {
                // Sets EnableSale to 0, moving the product from the sale tab to the stock tab.
                string strSQL = "update HLShop_Product Set EnableSale=0 where ProductID=" + pID + " and SalerID=" + this.user.UserID;
                num = this.conn.Execute(strSQL);
            }
            return num;
        }
        private int ProdcutOnSale(string pID)
        {
            int num = 0;
            if (!string.IsNullOrEmpty(pID))
            {
                // Also restarts the sale window. With ValidDay 30, BeginDate becomes now and
                // EndDate becomes 30 days from now.
                string strSQL = "update HLShop_Product Set EnableSale=1, EnableSingleSell=1,UpdateTime=getdate(),BeginDate=getdate(),EndDate=dateadd(day,ValidDay,GetDate()) where ProductID=" + pID + " and SalerID=" + this.user.UserID;
                num = this.conn.Execute(strSQL);
            }
            return num;
        }

        protected void SeachBut_Click(object sender, EventArgs e)
        {
            // Searching re-applies the tab state before rebinding; GetQuery then picks up the
            // textbox value.
            this.ShowPanelDisplay(TabMenu);
            this.BindProductScore();
        }

        protected string GetStatus(object value)
        {
            // Returns a green tick for "true" and a red cross for "false", in any case and with
            // surrounding spaces trimmed; any other value is returned as its own string, and a
            // null value throws on ToString.
            string strState = value.ToString();
            if (value.ToString().ToLower().Trim() == "true")
            {
                strState = "<span style='color:Green; font-size:12px;'>√</span>";
            }
            else if (value.ToString().ToLower().Trim() == "false")
            {
                strState = "<span style='color:Red; font-size:12px;'>×</span>";
            }
            return strState;
        }
    }
}
