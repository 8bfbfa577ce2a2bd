/*
 * Lists shop reviews for administrators in a paged grid and applies bulk actions to the ticked
 * rows. The list can be filtered by a quick-search choice, a field text search and a date range.
 * BandPages calls QuestString, which builds the SQL WHERE fragment in m_WhereStr, the query
 * parameters in al and param, and the pager link suffix in m_LinkHead. Shop_Review then returns
 * the page of data and the pager HTML from these. m_tag decides where filter values come from: on
 * a first load query-string values fill the controls, but after a search or an action the
 * controls' current values win.
 */
using MelneNex.Common;
using MelneNex.Data;
using MelneNex.Web;
using MelneNex.Web.Admin;
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using ASP;
using System.Web.Profile;

public class SeltaRa_Admin_ShopReviewManage : Admin
{
    protected DropDownList QuickSearch;
    protected DropDownList DetailSearchType;
    protected TextBox DetailSearchText;
    protected CheckBox SelectDate;
    protected TextBox TxtBeginDate;
    protected RegularExpressionValidator RegularExpressionValidator3;
    protected TextBox TxtEndDate;
    protected RegularExpressionValidator RegularExpressionValidator2;
    protected Button DetailSearchButton;
    protected GridView GridView1;
    protected Label PagePanel;
    protected Button deleteButton;
    protected Button Button1;
    protected Button illegalButton;
    protected Button legalButton;

    protected DefaultProfile Profile
    {
        get
        {
            return (DefaultProfile)Context.Profile;
        }
    }

    protected global_asax ApplicationInstance
    {
        get
        {
            return (global_asax)this.Context.ApplicationInstance;
        }

    }


    private Shop_Review _review;
    /// <summary>
    /// Created on first use with the page's connection and reused for the rest of the request, so
    /// GetAllReviews and GetPagePanel act on the same instance.
    /// </summary>
    protected Shop_Review m_review
    {
        get
        {
            if (_review == null)
            {
                _review = new Shop_Review(this.conn);
                return _review;
            }
            else
            {
                return _review;
            }
        }
    }
    public string m_QuickSearchName = "";
    public string m_DetailSearchType = "";
    public string m_DetailSearchName = "";
    public string m_BeginTime = "";
    public string m_EndTime = "";
    public bool m_tag = true;
    /// <summary>
    /// Built as a series of 'and ...' clauses; at the end QuestString turns the leading 'and' into
    /// 'Where'.
    /// </summary>
    public string m_WhereStr = "";
    /// <summary>
    /// Accumulates pairs such as '&amp;QSN=week&amp;DST=title&amp;DSN=abc' and is passed to
    /// GetPagePanel, so the pager links carry the same filters to other pages.
    /// </summary>
    public string m_LinkHead = "";

    protected void Page_Load(object sender, EventArgs e)
    {
        // Without the review permission, the attempt is logged before the rights error is written.
        if (!admin.CheckAdminPower((int)AdminPurview.Review_Check))
        {
            WriteLog("View", Language.GetAdminMsg("Log/Access", "0"), "Review");

            WriteRightErrMsg();
        }
        // Wires the client-side date picker to both date boxes, passing each box's UniqueID and
        // the yyyy-MM-dd format; the checkbox calls showsearchdate.
        TxtBeginDate.Attributes.Add("onfocus", "SelectDate(" + TxtBeginDate.UniqueID + ",'yyyy-MM-dd');");
        TxtEndDate.Attributes.Add("onfocus", "SelectDate(" + TxtEndDate.UniqueID + ",'yyyy-MM-dd');");
        SelectDate.Attributes.Add("onClick", "showsearchdate();");
        if (!IsPostBack)
        {
            BandPages();
        }
    }


    /// <summary>
    /// Collects parameters in the order QuestString adds them; SetDBParam copies them into param.
    /// </summary>
    private ArrayList al = new ArrayList();

    protected void SetDBParam()
    {
        // When no text or date filter was set, param stays null and BandPages uses the
        // GetAllReviews overload without parameters.
        if (al.Count > 0)
        {
            param = new IDbDataParameter[al.Count];
            al.CopyTo(param, 0);
        }
    }

    IDbDataParameter[] param;//参数数组

    protected void QuickSearch_SelectedIndexChanged(object sender, EventArgs e)
    {
        m_tag = false;
        BandPages();
    }
 
    protected void DetailSearchButton_Click(object sender, EventArgs e)
    {
        m_tag = false;
        BandPages();
    }
    //快速搜索处理，同时执行地址栏查询处理
    public void QuestString()
    {
        m_QuickSearchName = Fetch.Get("QSN");
        // A non-empty QSN is honoured only while m_tag is true; it also sets the drop-down so the
        // choice shows on screen.
        if (m_QuickSearchName != string.Empty && m_tag)
        {
            QuickSearch.SelectedValue = m_QuickSearchName;
        }
        else
        {
            m_QuickSearchName = QuickSearch.SelectedValue;
        }
        if (m_QuickSearchName != "all")
        {
            // Each case appends one fixed clause with no user text in it. An unknown value resets
            // m_WhereStr to empty, which at this point removes nothing, since the quick filter is
            // the first clause added.
            switch (m_QuickSearchName)
            {
                case "today":
                    m_WhereStr += "and DateDiff(dd,ReviewDate,GetDate())=0 ";
                    break;
                case "week":
                    m_WhereStr += "and ReviewDate>dateadd(day,-7,GetDate()) ";
                    break;
                case "legal":
                    m_WhereStr += "and ReviewStatus=1 ";
                    break;
                case "illegal":
                    m_WhereStr += "and ReviewStatus=0 ";
                    break;
                case "salergood":
                    m_WhereStr += "and ReviewStar=1 AND TransSize=1 ";
                    break;
                case "salercom":
                    m_WhereStr += "and ReviewStar=0 AND TransSize=1 ";
                    break;
                case "salerbad":
                    m_WhereStr += "and ReviewStar=-1 AND TransSize=1 ";
                    break;
                case "buyergood":
                    m_WhereStr += "and ReviewStar=1 AND TransSize=0 ";
                    break;
                case "buyercom":
                    m_WhereStr += "and ReviewStar=0 AND TransSize=0 ";
                    break;
                case "buyerbad":
                    m_WhereStr += "and ReviewStar=-1 AND TransSize=0 ";
                    break;
                default:
                    m_WhereStr = "";
                    break;
            }
            m_LinkHead = m_LinkHead + "&QSN=" + m_QuickSearchName;
        }
        m_DetailSearchType = Fetch.Get("DST");
        if (m_DetailSearchType != string.Empty && m_tag)
        {
            DetailSearchType.SelectedValue = m_DetailSearchType;
        }
        else
        {
            m_DetailSearchType = DetailSearchType.SelectedValue;
        }
        // The text search applies only when both a field type and non-empty text are given. The
        // text goes in as a parameter inside a LIKE '%...%' pattern, so 'abc' matches any value
        // that contains abc.
        if (m_DetailSearchType != string.Empty)
        {
            m_DetailSearchName = Fetch.Get("DSN");
            if (m_DetailSearchName != string.Empty && m_tag)
            {
                DetailSearchText.Text = m_DetailSearchName;
            }
            else
            {
                m_DetailSearchName = DetailSearchText.Text.Trim();
            }
            if (m_DetailSearchName != string.Empty)
            {
                switch (m_DetailSearchType)
                {
                    case "reviewer":
                        m_WhereStr += "and UserName like '%'+ @UserName +'%' ";
                        //添加数据库查询参数
                        IDbDataParameter searchParam = conn.CreateParameter("@UserName", DbType.String, m_DetailSearchName);
                        al.Add(searchParam);
                        break;
                    case "review_to":
                        m_WhereStr += "and ReviewerName like '%'+ @ReviewerName +'%' ";
                        //添加数据库查询参数
                        searchParam = conn.CreateParameter("@ReviewerName", DbType.String, m_DetailSearchName);
                        al.Add(searchParam);
                        break;
                    case "title":
                        m_WhereStr += "and ReviewTitle like '%'+ @ReviewTitle +'%' ";
                        //添加数据库查询参数
                        searchParam = conn.CreateParameter("@ReviewTitle", DbType.String, m_DetailSearchName);
                        al.Add(searchParam);
                        break;
                    case "content":
                        m_WhereStr += "and ReviewContent like '%'+ @ReviewContent +'%' ";
                        //添加数据库查询参数
                        searchParam = conn.CreateParameter("@ReviewContent", DbType.String, m_DetailSearchName);
                        al.Add(searchParam);
                        break;
                }
                // Server.UrlEncode keeps spaces and symbols in the search text from breaking the
                // pager link.
                m_LinkHead += "&DST=" + m_DetailSearchType + "&DSN=" + Server.UrlEncode(m_DetailSearchName);
            }
        }

        //时间段搜索处理
        m_BeginTime = Fetch.Get("BT");
        if (m_BeginTime != string.Empty && m_tag)
        {
            TxtBeginDate.Text = m_BeginTime;
        }
        else
        {
            m_BeginTime = TxtBeginDate.Text;
        }
        // The begin date is exclusive: rows must be strictly later than it.
        if (m_BeginTime != "")
        {
            m_WhereStr += "and [ReviewDate]>@ReviewDate ";
            //添加数据库查询参数
            IDbDataParameter searchParam = conn.CreateParameter("@ReviewDate", DbType.DateTime, m_BeginTime);
            al.Add(searchParam);
            m_LinkHead = m_LinkHead + "&BT=" + m_BeginTime;
        }

        m_EndTime = Fetch.Get("ET");
        if (m_EndTime != string.Empty && m_tag)
        {
            TxtEndDate.Text = m_EndTime;
        }
        else
        {
            m_EndTime = TxtEndDate.Text;
        }
        if (m_EndTime != "")
        {
            // When both dates are present and the end is earlier, the date-order error is written.
            // Convert.ToDateTime throws on text it cannot parse.
            if (m_BeginTime != string.Empty)
            {
                if (System.Convert.ToDateTime(m_EndTime) < System.Convert.ToDateTime(m_BeginTime)) { WriteErrMsg("", Language.GetAdminMsg("Common/DateTimeErr"), ""); }
            }
            m_WhereStr += "and [ReviewDate]<@ReviewDateand ";
            //添加数据库查询参数
            IDbDataParameter searchParam = conn.CreateParameter("@ReviewDateand", DbType.DateTime, m_EndTime);

            al.Add(searchParam);
            m_LinkHead = m_LinkHead + "&ET=" + m_EndTime;
        }

        // Example: quick filter 'today' plus a begin date gives 'and DateDiff(...)=0 and
        // [ReviewDate]>@ReviewDate '. Prefixing 'and' gives 'andand DateDiff...', and the replace
        // yields 'Where DateDiff(...)=0 and [ReviewDate]>@ReviewDate '.
        if (m_WhereStr != "")
        {
            m_WhereStr = "and" + m_WhereStr;
            m_WhereStr = m_WhereStr.Replace("andand", "Where");
        }

       // Must come after every al.Add above, because the array is a one-time copy.
       SetDBParam();
    }

    protected void BandPages()//绑定评论数据列表
    { 
        
        // A missing or non-positive page number falls back to the first page.
        int page = Fetch.GetID("page");
        if (page <= 0) page = 1;
        // Must run before the query, because it fills m_WhereStr, param and m_LinkHead.
        QuestString();
        
        // 15 rows per page unless the grid defines its own PageSize.
        int PSize=15;
        if (GridView1.PageSize != 0)
        {
            PSize = GridView1.PageSize;
        }
        if (param == null)
        {
            GridView1.DataSource = m_review.GetAllReviews(page, PSize,m_WhereStr,"");
        }
        else
        {
            GridView1.DataSource = m_review.GetAllReviews(page, PSize, m_WhereStr,"",param);
        }
        GridView1.DataBind();
        PagePanel.Text = m_review.GetPagePanel(m_LinkHead);
    }
// 评论的按钮操作，删除，审核合格等
    protected void ReviewButton_OnCommon(object sender, CommandEventArgs e)
    {
        bool bo = false;
        // Each of the four known commands needs the review permission. Any other command name
        // leaves bo false and produces the rights error.
        switch (e.CommandName.ToString())
        {
            case "delete_substract":

                if (admin.CheckAdminPower((int)AdminPurview.Review_Check)) if (admin.CheckAdminPower((int)AdminPurview.Review_Check)) { bo = true; }

                break;
            case "delete":
                if (admin.CheckAdminPower((int)AdminPurview.Review_Check)) { bo = true; }
                break;
            case "illegal":
                if (admin.CheckAdminPower((int)AdminPurview.Review_Check)) { bo = true; }
                break;
            case "legal":
                if (admin.CheckAdminPower((int)AdminPurview.Review_Check)) { bo = true; }
                break;
        }
        if (!bo)
        {
            WriteRightErrMsg();
        }
        string CheckID = "";
        // The ids come from the posted chk_select values, passed through CheckNumList. With none
        // selected no action runs, but the list is still rebound.
        CheckID = CheckNumList(Request["chk_select"]);
        if (CheckID != string.Empty)
        {
            // The command name itself is passed on as the action, for example 'delete' or 'legal'.
            m_review.AdminReview(CheckID, e.CommandName);
        }
        // Rebinds from the controls so the current filter stays in effect after the action.
        m_tag = false;
        BandPages();
    }

    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // Row hover highlight: the original background colour is kept in the page-level JavaScript
        // variable c and restored on mouseout.
        e.Row.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#E7EDFE'");
        e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor=c;");

    }
}
