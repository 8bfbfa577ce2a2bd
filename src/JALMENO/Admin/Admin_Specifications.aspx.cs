/*
 * Lists product specifications in a Repeater, twelve per page, and builds a numbered pager with
 * previous and next links. The page number comes from the "page" query value through
 * ValidateQueString. Bind uses it to fetch one page of rows from Sepc, and GetPageLink uses it
 * with the row count from AllCount to build the pager. GetPage writes the numbered links in groups
 * of ten. Deletion works on one row through a "del" repeater command, or on every ticked row
 * through linkDelete_Click, and shows a success message that links back to this page.
 */
using System;


using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


namespace JALMENO.Admin
{
    /// <summary>
    /// 商品规格管理
    /// </summary>
    public class Admin_Admin_Specifications : MelneNex.Web.Admin.Admin
    {
        protected Repeater Repeater1;
        protected LinkButton linkDelete;
        protected Literal ltrPage;

        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="e">参数列表</param> 
        protected void Page_Load(object sender, EventArgs e)
        {
            // Binding runs only on the first request. On postback the repeater items and pager
            // text come from view state, so the delete handlers can still find the rows.
            if (!IsPostBack)
            {
                Bind();
                GetPageLink();
            }
        }

        /// <summary>
        /// The page size used both to fetch rows and to work out the page count.
        /// </summary>
        private int _returnDataCountForEach = 12;
        /// <summary>
        /// -1 means the count has not been loaded yet.
        /// </summary>
        private int _AllCount = -1;
        protected int ReturnDataCountForEach
        {
            get { return _returnDataCountForEach; }
            set { _returnDataCountForEach = value; }
        }
        protected int AllCount
        {
            get
            {
                // The value is cached on the page instance, so the count query runs at most once
                // per request.
                if (_AllCount != -1)
                    return _AllCount;
                System.Data.DataTable dt = conn.GetDataTable("select count(*) as AllCount  from HLShop_spec  ");
                // If no rows come back, _AllCount stays -1. GetPageLink then computes (-1 + 12 -
                // 1) / 12 = 0 pages and shows the empty pager.
                if (dt != null && dt.Rows.Count > 0)
                {
                    _AllCount = Convert.ToInt32(dt.Rows[0]["AllCount"]);
                }
                return _AllCount;
            }
            set { _AllCount = value; }
        }

        private MelneNex.Web.DataHelper.Shop_SepcBll _sepc;
        public MelneNex.Web.DataHelper.Shop_SepcBll Sepc
        {
            get
            {
                // Created on first access and reused for the rest of the request.
                if (_sepc == null)
                {
                    _sepc = new MelneNex.Web.DataHelper.Shop_SepcBll();
                    return _sepc;
                }
                else
                    return _sepc;
            }
            set { _sepc = value; }
        }

        public void Bind()
        {
            int pageInex = this.ValidateQueString();
            // The parsed page number is passed straight through, and GetSepcAll does the paging.
            Repeater1.DataSource = Sepc.GetSepcAll(pageInex, ReturnDataCountForEach);
            Repeater1.DataBind();
        }
        #region 设置分页样式

        /// <summary>
        /// Writes yushu links numbered last+1 to last+yushu. For example, page 2 of 3 gives (3, 2,
        /// 0, 3): links 1 to 3 with 2 marked; page 23 of 25 gives (5, 23, 20, 25): links 21 to 25
        /// with 23 marked.
        /// </summary>
        private string GetPage(int yushu, int page, int last, int allpage)
        {
            string re = "";
            for (int i = 1; i <= yushu; i++)
            {
                if (page == last && page != allpage && page % 10 != 0)
                {
                    re = re + "<li><a  href='?page=" + (last + i) + "'><span class='" + ((page == last + i - 1) ? "currentpage" : "") + "'>" + (last + i) + "</span></a></li>";
                }
                else if (page == last && page == allpage)
                {
                    // Here last is lowered on every pass through the loop, not just once.
                    last -= 10;
                    re = re + "<li><a  href='?page=" + (last + i) + "'><span class='" + ((page == last + i) ? "currentpage" : "") + "'>" + (last + i) + "</span></a></li>";
                }
                else if (page == last && page != allpage && page % 10 == 0)
                {
                    last -= 10;
                    re = re + "<li><a  href='?page=" + (last + i) + "'><span class='" + ((page == last + i - 1) ? "currentpage" : "") + "'>" + (last + i) + "</span></a></li>";
                }
                else
                {
                    re = re + "<li><a  href='?page=" + (last + i) + "'><span class='" + ((page == last + i) ? "currentpage" : "") + "'>" + (last + i) + "</span></a></li>";
                }
            }
            return re;
        }
        private void GetPageLink()
        {
            string url = Request.Url.ToString().ToLower();
            int beginIndexOfPage = url.LastIndexOf("page=");
            int restOfBeginIndex = this.GetDeletePoint(beginIndexOfPage, url);
            int page = this.ValidateQueString();
            // Ceiling division. For example, 25 rows at 12 per page give (25 + 11) / 12 = 3 pages.
            int allPage = (AllCount + ReturnDataCountForEach - 1) / ReturnDataCountForEach;
            string first = "";
            if (allPage == 0)
            {
                // With no pages, both links point to "javascript:" and go nowhere.
                this.ltrPage.Text = "<li><a  href='javascript:;'><span>上一页</span></a></li>" + "<li><a  href='javascript:'><span>下一页</span></a></li>";
                return;
            }
            if (page > allPage || page <= 0)
            {
                // For a page number outside 1 to allPage, ltrPage keeps its current text.
                return;
            }


            first = first + ((page == 1) ? "<li><a  href='javascript:;'><span>上一页</span></a></li>" : "<li><a  href='?page=" + (page - 1) + "'><span>上一页</span></a></li>");
            if (page > 0 && page <= 10)
            {
                // The first group of ten shows up to ten links, or all the pages if there are
                // fewer than ten.
                int yushu = (allPage / 10 > 0) ? 10 : allPage;
                first = first + GetPage(yushu, page, 0, allPage);
            }
            else if (page > 10 && page <= (10 * (allPage / 10)))
            {
                // For a middle page, the group starts at the page rounded down to a multiple of
                // ten. For example, page 15 of 30 gives last = 10 and links 11 to 20.
                int last = (page / 10) * 10;
                first = first + GetPage(10, page, last, allPage);
            }
            else if (page > (10 * (allPage / 10)) && page <= (allPage))
            {
                // The last part-filled group. For example, 25 pages give allPage % 10 = 5 links
                // starting after 20.
                int yushu = allPage % 10;
                int last = (allPage / 10) * 10;
                first = first + GetPage(yushu, page, last, allPage);
            }
            // The next link is inert only on the last page.
            first = first + ((allPage == page) ? "<li><a  href='javascript:'><span>下一页</span></a></li>" : "<li><a  href='?page=" + (page + 1) + "'><span>下一页</span></a></li>");

            #endregion
            this.ltrPage.Text = first;
        }

        /// <summary>
        /// 得出需要删除的截取点开始-url
        /// </summary>
        /// <param name="begin">page开始位置</param>
        /// <param name="url">当前url</param>
        /// <returns></returns>
        private int GetDeletePoint(int begin, string url)
        {
            // Returns the index of the last '&' after begin, or begin + 1 if there is none. A
            // begin of 0 or less, such as -1 when "page=" is absent, is returned as it is.
            int point = begin;
            if (begin > 0)
            {
                point = begin + 1;
                for (int i = begin + 1; i < url.Length; i++)
                {
                    if (url[i] == '&')
                    {
                        point = i;
                    }
                }
            }
            return point;
        }
        private int ValidateQueString()
        {
            string pageIndex = Request.QueryString["page"];
            int page = 1;
            // A missing, empty or non-numeric value gives 1. Numbers that parse, even 0 or -3, are
            // returned unchanged, and GetPageLink then leaves the pager unchanged.
            if (!string.IsNullOrEmpty(pageIndex))
            {
                if (!int.TryParse(pageIndex, out page))
                {
                    return 1;
                }
                else
                    return page;
            }
            else
                return 1;
        }

        #region 执行删除

        /// <summary>
        /// 执行删除
        /// </summary> 
        protected void Repeater1_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            if (e.CommandName == "del")
            {
                // Convert.ToInt32 throws if the command argument is not a number.
                var result = Sepc.GetDeleteSepc(Convert.ToInt32(e.CommandArgument));
                // If the delete returns false, no message is shown.
                if (result)
                {
                    WriteSuccessMsg(
                       "",
                       MelneNex.Common.Language.GetAdminMsg("Common/DeleteSuccess"), "Admin_Specifications.aspx");
                }
            }
        }
        /// <summary>
        /// 批量删除
        /// </summary> 
        protected void linkDelete_Click(object sender, EventArgs e)
        {
            bool key = false;
            foreach (RepeaterItem item in Repeater1.Items)
            {
                // Every row must contain an "itemsbox" checkbox, or the cast result is null and
                // reading Checked throws.
                HtmlInputCheckBox box1 = (HtmlInputCheckBox)item.FindControl("itemsbox");
                if (box1.Checked)
                {
                    // key is overwritten on each ticked row, so the success message depends on the
                    // last delete's result alone.
                    key = Sepc.GetDeleteSepc(Convert.ToInt32(box1.Value));
                }
            }
            if (key)
            {
                WriteSuccessMsg(
                   "",
                   MelneNex.Common.Language.GetAdminMsg("Common/DeleteSuccess"), "Admin_Specifications.aspx");
            }
        }
        #endregion
    }
}
