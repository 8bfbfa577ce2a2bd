/*
 * Lists HL_AccountDetails records, filtered by user name, type and date range, in pages built by
 * Pagination, which joins HL_User to show user names. On the first load BindList takes the filters
 * from the query string. A search sets tag to false so the form controls are used instead.
 * QueryString adds one "and ..." clause per active filter, along with its parameter and a
 * query-string fragment for the page links. A row is deleted by its data key, and the page then
 * reloads.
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
using MelneNex.Data.Bll;
using MelneNex.Web;
using MelneNex.Web.Shop;
using MelneNex.Web.Admin;
using MelneNex.Common;

public partial class SeltaRa_Admin_ShopBankrollItemView : Admin
{
    /// <summary>
    ///p_where SQL查询过滤字段
    /// </summary>
    private string wherestr = "";
    private string orderbystr = "";
    /// <summary>
    /// Filter fragments are added here so that page links keep the filters, e.g.
    /// "&amp;un=bob&amp;type=1".
    /// </summary>
    private string linkhead = "";

    /// <summary>
    /// While true, query-string values win over the form controls; OnSearch sets it to false.
    /// </summary>
    private bool tag = true;

    private IDbDataParameter[] param = null;
    /// <summary>
    /// Collects the SQL parameters in the same order as the clauses added to wherestr.
    /// </summary>
    System.Collections.ArrayList al = new System.Collections.ArrayList();

    private Pagination _pagehander = null;
    /// <summary>
    /// Sets up the pagination once per request to left join HL_User on UserID and pull in UserName.
    /// </summary>
    protected Pagination m_pagehander
    {
        get
        {
            if (_pagehander == null)
            {
                this._pagehander = new Pagination();
                //执行分页相关参数
                _pagehander.SQL_LeftJoinTable = "HL_User";
                _pagehander.SQL_LeftJoinField = "UserName";
                _pagehander.SQL_JoinField2 = "UserID";
                _pagehander.SQL_JoinField = "UserID";
                _pagehander.P_Object = "记录";
                return _pagehander;
            }
            return _pagehander;

        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {       
        if (!admin.CheckAdminPower((int)Privilege.Client_ChargeItemView ))
        {
            WriteLog("View", Language.GetAdminMsg("Log/Access", "0"), "ShopBank");
            WriteRightErrMsg(); 
        }
        if (!IsPostBack)
        {
            BindList();
        }
        this.TxtBeginDate.Attributes.Add("onClick", "show_cele_date(" + this.TxtBeginDate.UniqueID + ",'','',"+this.TxtBeginDate.UniqueID + ");");
        this.TxtEndDate.Attributes.Add("onClick", "show_cele_date(" + this.TxtEndDate.UniqueID + ",'','',"+this.TxtEndDate.UniqueID + ");");
    }
    protected void BindList()
    {
        QueryString();
        int pageIndex = Fetch.GetID("page");
        // A missing page value yields 0 and is treated as page 1.
        if (pageIndex == 0) pageIndex = 1;
        int pageSize = GridView1.PageSize;       
        // A parameter array is built only when a filter was added; otherwise null is passed to the
        // query.
        if (al.Count > 0)
        {
            param = new IDbDataParameter[al.Count];
            al.CopyTo(param, 0);
        }
        if (param != null)
            this.GridView1.DataSource = m_pagehander.GetDataTable("HL_AccountDetails", pageIndex, pageSize, "ID", wherestr, orderbystr, this.conn, param);
        else
            this.GridView1.DataSource = m_pagehander.GetDataTable("HL_AccountDetails", pageIndex, pageSize, "ID", wherestr, orderbystr, this.conn, null);
        this.GridView1.DataBind();

        // The link head must be set before ShowPagePanel so the page links carry the active
        // filters.
        m_pagehander.P_LinkHead = linkhead;
        PagePanel.Text = m_pagehander.ShowPagePanel();
    }
    protected void QueryString()
    {
        string username = Fetch.Get("un");
        if (username != string.Empty && tag == true)
        {
            this.TxtUserName.Text = username;
        }
        else
        {
            username = TxtUserName.Text;
        }
        if (username != string.Empty)
        {
            // The parameter sits inside '%'+@UserName+'%', so any user whose name contains the
            // text matches.
            wherestr += "and HL_AccountDetails.UserID in (Select UserID From [HL_User] Where UserName like '%'+ @UserName +'%') ";
            al.Add(this.conn.CreateParameter("@UserName", DbType.String, username));
            linkhead += "&un=" + Server.UrlEncode(username);
        }

        string type = Fetch.Get("type");
        if (type != string.Empty && tag == true)
        {
            // A type from the query string is copied into the dropdown so the form shows the
            // active filter.
            this.Dropincome_output.Text = type;
        }
        else
        {
            type = Dropincome_output.SelectedValue;
        }
        if (type != string.Empty)
        {
            wherestr += "and HL_AccountDetails.cType=@Type ";
            al.Add(this.conn.CreateParameter("@Type", DbType.String, type));
            linkhead += "&type=" + type;
        }

        string beginDate = Fetch.Get("bt");
        string endDate = Fetch.Get("et");
        if (beginDate != string.Empty && tag == true)
        {
            this.TxtBeginDate.Text = beginDate;
        }
        else
        {
            beginDate = TxtBeginDate.Text;
        }
        if (endDate != string.Empty && tag == true)
        {
            this.TxtEndDate.Text = endDate;
        }
        else
        {
            endDate = TxtEndDate.Text;
        }
        if (beginDate != string.Empty)
        {
            if ((endDate != string.Empty))
            {
                // When both dates are given and the end comes before the begin, the date error is
                // written.
                if (Convert.ToDateTime(endDate) < Convert.ToDateTime(beginDate))
                    WriteErrMsg("", Language.Get("Common/DateTimeErr"), "");
            }
            // DateDiff in days <= 0 keeps records created on or after the begin day; the time of
            // day is ignored.
            wherestr += "and DateDiff(d, CreateTime, @BeginDate)<=0 ";
            al.Add(this.conn.CreateParameter("@BeginDate", DbType.DateTime, beginDate));
            linkhead += "&bt=" + beginDate;
        }
        if (endDate != string.Empty)
        {
            // DateDiff >= 0 keeps records created on or before the end day, including that whole
            // day.
            wherestr += "and DateDiff(d, CreateTime, @EndDate)>=0 ";
            al.Add(this.conn.CreateParameter("@EndDate", DbType.DateTime, endDate));
            linkhead += "&et=" + endDate;
        }

        // Every clause starts with "and", so adding one more "and" turns "and A and B" into
        // "andand A and B", and the replace gives "where A and B".
        if (wherestr != "")
        {
            wherestr = "and" + wherestr;
            wherestr = wherestr.Replace("andand", "where");
        }
    }
    #region 按钮事件
    protected void OnSearch(object sender, EventArgs e)
    {
        tag = false;
        BindList();
    }
    #endregion

    #region  列表绑定
    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // The row's old background is stored in the client variable c so mouseout can restore it.
        e.Row.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#E7EDFE'");
        e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor=c;");
    }
    #endregion

    #region 列表编辑
    protected void GridView1_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {
        // The record ID comes from the grid's data keys for the clicked row.
        string IdStr = GridView1.DataKeys[(int)e.RowIndex].Value.ToString();
        conn.Execute("delete HL_AccountDetails where [ID]=@Id", conn.CreateParameter("@Id", DbType.String, IdStr));
        // Redirecting to the raw URL reloads the list with the same query-string filters and page.
        Response.Redirect(Request.RawUrl);
    }
    #endregion
}
