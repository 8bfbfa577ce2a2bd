/*
 * Shows a member's experience-point history: the UserEP total for the member and a grid of their
 * HL_UserExpRecorde rows, newest first, which can be narrowed by record type and by a
 * creation-date range. Page_Load shows the total and binds the unfiltered list on the first
 * request. The type drop-down, the search button and grid paging each rebuild the filter with
 * QuestString and then rebind with BindList. The filter is held in wherestr, which starts empty on
 * every request, so QuestString must run before BindList for a filter to apply.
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
using MelneNex.Data;
using MelneNex.Web;

public partial class Member_Shop_UserExpRecorde : MelneNex.Web.Shop.Member.Member
{
    /// <summary>
    /// Empty means no filter; otherwise it holds a complete clause starting with "where", built by
    /// QuestString.
    /// </summary>
    private string wherestr = "";

    private Pagination _pagehander;
    /// <summary>
    /// Created on first access with its object label set; the same instance is returned on later
    /// reads.
    /// </summary>
    protected Pagination m_pagehander
    {
        get
        {
            if (_pagehander == null)
            {
                _pagehander = new Pagination();
                _pagehander.P_Object = "记录";
            }
            return _pagehander;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Attached on every request, because handlers wired in code are not kept across postbacks.
        this.GridView1.PageIndexChanging += new GridViewPageEventHandler(this.GridView1_PageIndexChanging);
        string UserEx = "0";
        // When the member has no records, SUM returns NULL, which comes back as an empty string,
        // so the total shows 0.
        if (!string.IsNullOrEmpty(this.GetUserExpRecorde()))
        {
            UserEx = this.GetUserExpRecorde();
        }
        this.LitUserExp.Text = UserEx;
        if (!IsPostBack)
        {
            this.BindList();
        }
        // Clicking either date box calls the client-side SelectDate picker with the box's name and
        // the date format.
        begindate.Attributes.Add("onClick", "SelectDate(" + begindate.UniqueID + ",'yyyy-MM-dd');"); 
        EndDate.Attributes.Add("onClick", "SelectDate(" + EndDate.UniqueID + ",'yyyy-MM-dd');"); 
    }

    /// <summary>
    /// 获得会员积分
    /// </summary>
    /// <returns></returns>
    protected string GetUserExpRecorde()
    {
        // The member ID comes from a cookie and is parsed as an integer, so a missing or
        // non-numeric cookie throws here.
        string sql = "select sum(UserEP) as TotalCount from HL_UserExpRecorde where UserID=" + Int32.Parse(Fetch.GetCookies("Melnenex_UserID"));
        DataSet ds = conn.GetDataSet(sql);
        return ds.Tables[0].Rows[0]["TotalCount"].ToString();
    }

    private void GridView1_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        // The new page index is set before rebinding, and the filter is rebuilt because wherestr
        // is empty again on a postback.
        this.GridView1.PageIndex = e.NewPageIndex;
        this.QuestString();
        this.BindList();
    }

    protected void BindList()
    {
        if (wherestr != string.Empty)
        {
            this.GridView1.DataSource = this.conn.GetDataTable("Select * From [HL_UserExpRecorde] " + wherestr + " ORDER BY ID DESC");
            this.GridView1.DataBind();
        }
        else
        {
            this.GridView1.DataSource = this.conn.GetDataTable("Select * From [HL_UserExpRecorde] Where UserID=" + user.UserID + " ORDER BY ID DESC");
            this.GridView1.DataBind();
        }
    }

    protected void QuestString()
    {
        // Each condition starts with "and"; the first one is turned into "where" at the end.
        wherestr = "and UserID=" + user.UserID + " ";
        string Searchurl = DropType.SelectedValue;
        if (Searchurl != "")
        {
            wherestr += string.Format("and cType={0} ", StaticFun.ToInt32(Searchurl));
        }
        string begindatevalue = begindate.Text;
        if (begindatevalue != string.Empty)
        {
            try
            {
                Convert.ToDateTime(begindatevalue);
            }
            catch
            {
                WriteErrMsg("", Language.Get("Common/DateTimeFormatErr"), "");
            }
            // Keeps rows whose CreateTime falls on or after the begin day. DATEDIFF gives begin
            // minus CreateTime in days, so zero or less means the same day or later. Single quotes
            // are doubled before the text goes into the SQL.
            wherestr = wherestr + "and datediff(dd,CreateTime,'" + begindatevalue.Replace("'", "''") + "')<=0 ";
        }
        string enddate = EndDate.Text;
        if (enddate != string.Empty)
        {
            try
            {
                Convert.ToDateTime(enddate);
            }
            catch
            {
                WriteErrMsg("", Language.Get("Common/DateTimeFormatErr"), "");
            }
            //添加日期之间的判断开始时间之后的时间
            if (!string.IsNullOrEmpty(begindatevalue) && Convert.ToDateTime(enddate) < Convert.ToDateTime(begindatevalue))
            {
                // An end date earlier than the begin date is reported as an error.
                WriteErrMsg("", Language.Get("Common/DateTimeErr"), "");
            }
            // Mirrors the begin test: end minus CreateTime of zero or more keeps rows up to and
            // including the end day.
            wherestr = wherestr + "and datediff(dd,CreateTime,'" + enddate.Replace("'", "''") + "')>=0 ";
        }
        if (wherestr != string.Empty)
        {
            // Worked case: "and UserID=7 " becomes "andand UserID=7 " and then "where UserID=7 ".
            // Later conditions keep their own "and".
            wherestr = "and" + wherestr;
            wherestr = wherestr.Replace("andand", "where");
        }
    }

    protected void DropType_Onchange(object sender, EventArgs e)
    {
        this.QuestString();
        this.BindList();
    }
    protected void Search_OnClick(object sender, EventArgs e)
    {
        this.QuestString();
        this.BindList();
    }

    protected string GetcType(object obj)
    {
        String type = StaticFun.IsNull(obj);
        String map_name = "";
        switch (type)
        {
            case "0":
                map_name = "消耗";
                break;
            case "1":
                map_name = "获得";
                break;
            case "2":
                map_name = "推广";
                break;
            case "3":
                map_name = "抽奖花费";
                break;
            case "5":
                map_name = "货币兑换";
                break;
            // Codes that are not listed, such as 4, fall through to this label.
            default:
                map_name = "后台处理";
                break;
        }
        return map_name;
    }
}
