/*
 * Shows member accounts in a paged GridView with filters, and applies batch or single admin
 * actions to them. Page_Load checks admin power 6, fills the group dropdown and binds the list.
 * BindList gets its WHERE clause, ORDER BY and SQL parameters from GetQuestString through the
 * fields whereStr, OrderByStr, linkHead and al, which only live for one request. Event handlers
 * set CanGetQuestString to false before rebinding, so control values win over query-string values.
 * A separate group path (DDL_MemberTypeSearch_SelectedIndexChanged and BindGroupMember) queries
 * HL_User joined to HL_Group directly, with fixed 15-row pages and selectGroup/pageindex links.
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
using System.Collections.Generic;
using System.Text.RegularExpressions;
using MelneNex.Web;
using MelneNex.Common;

public partial class SeltaRa_Admin_Passport : MelneNex.Web.Admin.Admin
{
    
    /// <summary>
    /// The pager is created on first access and left-joins HL_Group on GroupID, so each HL_User row
    /// also carries GroupName; P_Object is the unit label in the pager text.
    /// </summary>
    private Pagination _p = null;
    protected Pagination m_p
    {
        get
        {
            if (_p == null)
            {
                _p = new Pagination();
                _p.SQL_LeftJoinTable = "HL_Group";
                _p.SQL_LeftJoinField = "GroupName";
                _p.SQL_JoinField = "GroupID";
                _p.SQL_JoinField2 = "GroupID";
                _p.P_Object = "位会员";

                return _p;
            }
            else
            {
                return _p;
            }

        }
    }

    private UserBll _user = null;
    /// <summary>
    /// Created on first use over the page's shared conn and reused for the rest of the request.
    /// </summary>
    protected UserBll m_User
    {
        get
        {
            if (_user == null)
            {
                _user = new UserBll(conn);
                return _user;
            }
            else
            {
                return _user;
            }
        }
    }

    private AccountDetailsBll _payment = null;
    /// <summary>
    /// Created on first use over the shared conn, the same way as m_User.
    /// </summary>
    protected AccountDetailsBll m_payment
    {
        get
        {
            if (_payment == null)
            {
                _payment = new AccountDetailsBll(conn);
                return _payment;
            }
            else
            {
                return _payment;
            }
        }
    }


    /// <summary>
    /// GetQuestString appends to these and BindList reads them. Every request runs BindList at most
    /// once (on first load or in a single handler), so the appended clauses and parameters never
    /// repeat.
    /// </summary>
    private string whereStr = "";
    private string OrderByStr = "";
    private string linkHead = "";
    private ArrayList al = new ArrayList();
    private System.Data.IDbDataParameter[] param;
    /// <summary>
    /// While true, the ByType, ByName and gid query values override the controls. Postback handlers
    /// clear it so the posted control values are used instead.
    /// </summary>
    private bool CanGetQuestString = true;

    protected void Page_Load(object sender, EventArgs e)
    {
        if (admin.CheckAdminPower(6) == false)
        {
            WriteLog("View", Language.GetAdminMsg("Log/Access", "0"), "PassPort");	//记录无权限访问日志
            WriteRightErrMsg();	//如果没有浏览权限，则这里返回。
        }

        if(!this.IsPostBack)
        {
            BindAllMember();
            BindList();
            // When a pageindex value is present, BindGroupMember rebinds the grid and replaces
            // what BindList just bound.
            if (Request.QueryString["pageindex"] != null)
            {
                Response.Write(Server.HtmlEncode(Request.QueryString["pageindex"]));
                BindGroupMember();
            }
        }
    }

    /// <summary>
    /// Lists every group and inserts an extra first item with value 0, selected by default. The
    /// dropdown handler treats 0 as "no group filter".
    /// </summary>
    public void BindAllMember()
    {
        DDL_MemberTypeSearch.DataTextField = "GroupName";
        DDL_MemberTypeSearch.DataValueField = "GroupID";
        DDL_MemberTypeSearch.DataSource = conn.GetDataSet("select GroupName,GroupID from HL_Group");
        DDL_MemberTypeSearch.DataBind();
        DDL_MemberTypeSearch.Items.Insert(0, "所有的会员组");
        DDL_MemberTypeSearch.Items[0].Value = "0";
        DDL_MemberTypeSearch.Items[0].Selected = true;
    }

    protected void BindList()
    {
        GetQuestString();
        // A missing or zero page number falls back to page 1.
        int page = Fetch.GetID("page");
        if (page == 0)
            page = 1;
        int pageSize = GridView1.PageSize;
        // The collected parameters are copied into an array only when there are any; otherwise
        // param stays null and null is passed.
        if (al.Count > 0)
        {
            param = new System.Data.IDbDataParameter[al.Count];
            al.CopyTo(param, 0);
        }
        if(param !=null)
            GridView1.DataSource = m_p.GetDataTable("HL_User", page, pageSize, "UserID", whereStr, OrderByStr, conn, param);
        else
            GridView1.DataSource = m_p.GetDataTable("HL_User", page, pageSize, "UserID", whereStr, OrderByStr, conn, null);
        GridView1.DataBind();
        // linkHead is set after the fetch so the pager links repeat the active filter in the query
        // string.
        m_p.P_LinkHead = linkHead;
        PagePanel.Text = m_p.ShowPagePanel();
    }

    /// <summary>
    /// Each filter appends a clause that starts with "and ". The final step adds another "and" in
    /// front and turns the resulting "andand" into "where". Each filter also overwrites linkHead,
    /// so paging links only carry the last active filter.
    /// </summary>
    protected void GetQuestString()
    {      
        //条件分类-Start!    
        string selectedUserType = Fetch.Get("ByType");
        if (selectedUserType != string.Empty && CanGetQuestString)
            SelectUserType.SelectedValue = selectedUserType;
        else
            selectedUserType = SelectUserType.SelectedValue;
        // "all" adds no filter. Unknown values match no case but still set linkHead.
        if (selectedUserType != "all")
        {            
            switch (selectedUserType)
            {
                case "24hourlogin":
                    whereStr += "and datediff(hh,LastLoginTime,getdate())<=24 ";
                    break;
                case "24hourreg":
                    whereStr += "and datediff(hh,RegTime,getdate())<=24 ";
                    break;
                // These two choices change only the sort order and add no WHERE clause.
                case "loginmost":
                    OrderByStr = " LoginTimes Desc,HL_User.UserID Desc ";                    
                    break;
                case "balanceasc":
                    OrderByStr = " Balance Desc ";
                    break;
                default:
                    break;
            }
            linkHead = "&ByType=" + selectedUserType;
        }
        //-End       
        string selectedSearchType;
        //条件分类-Start!
        string userName = Fetch.Get("ByName");
        if (userName != string.Empty && CanGetQuestString)
        {
            // The name is URL-decoded because the paging link encodes it.
            userName = Server.UrlDecode(userName);
            SearchUserTextBox.Text = userName;
        }
        else
            userName = SearchUserTextBox.Text;       
        if (userName != string.Empty)
        {
            selectedSearchType = DDL_SearchType.SelectedValue;
            // Value "1" means a substring match; any other value means an exact match. Both forms
            // bind the same @UserName parameter.
            if (selectedSearchType == "1")
                whereStr += "and UserName like '%'+ @UserName + '%' ";
            else
                whereStr += "and UserName=@UserName ";
                al.Add(conn.CreateParameter("@UserName", DbType.String, userName));
            linkHead = "&ByName=" + Server.UrlEncode(userName);            
        }
        //条件分类-End       

        //按会员类型搜索
        int gid = Fetch.GetID("gid");
        // The group id is read only from the query string, and only while query values are
        // allowed, so postback handlers ignore it.
        if (gid > 0 && CanGetQuestString)
        {
            whereStr += "and HL_User.GroupID = " + gid + " ";            
            linkHead = "&gid=" + gid;
        }       
        if (whereStr != string.Empty)
        {
            whereStr = "and" + whereStr;
            // Example: "and UserName=@UserName " becomes "andand UserName=@UserName " and then
            // "where UserName=@UserName ".
            whereStr = whereStr.Replace("andand", "where");
        }
        
    }

    /// <summary>
    /// chkSelect holds the posted checkbox values as a comma list. The regex accepts only digit
    /// runs separated by commas with optional spaces, such as "3, 7,12". Any other value empties
    /// id, so no action runs, but the list is still rebound.
    /// </summary>
    protected void UserButtonOnCommon(object sender, CommandEventArgs e)
    {
        string id = "";
        string strname = "";
        if (Request["chkSelect"] != null && Request["chkSelect"] != "")
        {
            id = Request["chkSelect"];
        }
        if (!Regex.IsMatch(id, @"^\s*\d+(\s*,\s*\d+)*\s*$"))
            id = "";
        if (id != "")
        {
            AppSetings appset = new AppSetings();
            // When the UC_ONorOFF setting is ON, each id is sent to uc_user_delete for every
            // command, not only Delete.
            if (appset.GetConfig("UC_ONorOFF") == "ON")
            {

                foreach (string uid in id.Split(','))
                {
                    ucApi.Func.uc_user_delete(uid);
                }
            }
            if (e.CommandName.ToString() == "Delete" && config["HLIntegration"].ToString() == "1")
            {//删除前先取得会员名，以便同步
                IDataReader dr = conn.GetReader("Select UserName From [HL_User] Where UserID in (" + id + ")");
                while (dr.Read())
                {
                    strname += dr["UserName"] + ",";
                }
                dr.Close();
                dr.Dispose();
                if (strname != "")
                {
                    // Drops the trailing comma: "a,b," becomes "a,b".
                    strname = strname.Remove(strname.Length - 1);
                }
            }
            m_User.AdminUser(id, e.CommandName.ToString());
            string action = e.CommandName.ToString();
            // The log records "Delete" or, for any other command, "Check".
            if (action != "Delete") action = "Check";
            WriteLog(action, Language.GetAdminMsg("Log/ObjectID", id.ToString()), "PassPort");	//记录用户管理日志
            if (e.CommandName.ToString() == "Delete" && config["HLIntegration"].ToString() == "1")
            {
                Integrate inte = new Integrate(conn);
                inte.UserName = strname;
                inte.ComeUrl = "admin_passport.aspx";
                inte.sendEnd = "<script>alert('" + Language.GetAdminMsg("PassPort/SynDelete") + "');location.href='{#GoUrl#}'</script>";
                inte.Send("Delete", strname, "", "", "", "", 0, "", "");
            }
        }
        // Rebinds from the posted controls, not the query string.
        CanGetQuestString = false;
        BindList();
    }

    /// <summary>
    /// The command name carries a single user id; it is parsed as an Int32 before being used in
    /// SQL.
    /// </summary>
    protected void Delete_OnClick(object sender, CommandEventArgs e)
    {
        try
        {
            Int32.Parse(e.CommandName.ToString());
        }
        catch
        {
            WriteErrMsg("", Language.GetAdminMsg("Common/ParamErr"), "");
        }
        string id = e.CommandName.ToString();
        string strname = "";
        // Reads the user name first so it can be sent to Integrate after the row is handled by
        // AdminUser.
        if (config["HLIntegration"].ToString() == "1")
        {//删除前先取得会员名，以便同步
            IDataReader dr = conn.GetReader("Select UserName From [HL_User] Where UserID=" + id);
            if (dr.Read())
            {
                strname = (string)dr["UserName"];
            }
            else
            {
                WriteErrMsg("", Language.GetAdminMsg("Common/NotData"), "");
            }
            dr.Close();
        }
        AppSetings appset = new AppSetings();
        if (appset.GetConfig("UC_ONorOFF") == "ON")
            ucApi.Func.uc_user_delete(id);
        m_User.AdminUser(id, "Delete");      
        WriteLog("Delete", Language.GetAdminMsg("Log/ObjectID", id.ToString()), "PassPort");	//记录用户管理日志
        //删除老主机同步数据
        if (config["HLIntegration"].ToString() == "1")
        {
            Integrate inte = new Integrate(conn);
            inte.ComeUrl = "admin_passport.aspx";
            inte.sendEnd = "<script>alert('" + Language.GetAdminMsg("PassPort/SynDelete") + "');location.href='{#GoUrl#}'</script>";
            inte.Send("Delete", strname, "", "", "", "", 0, "", "");
        }
        CanGetQuestString = false;
        BindList();
    }
    protected void SearchButton_Click(object sender, EventArgs e)
    {
        CanGetQuestString = false;
        SelectUserType.SelectedValue = "all";
        BindList();
    }

    protected void SelectUserType_SelectedIndexChanged(object sender, EventArgs e)
    {
        CanGetQuestString = false;
        SearchUserTextBox.Text = "";
        BindList();
    }

    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            e.Row.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#E7EDFE'");
            e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor=c;");
            // A labelIsLocked value of "1" is shown as the locked status; any other value is shown
            // as normal.
            Label lb = (Label)e.Row.FindControl("labelIsLocked");
            if (lb.Text == "1")
                lb.Text = "锁定";
            else
                lb.Text = "正常";
        }
    }

    /// <summary>
    /// Counts users in the selected group and binds the first 15 joined rows. For group 3, str is "
    /// where a.GroupID=3 and ", which gives "where a.GroupID=3 and a.GroupID=b.GroupID". For value
    /// 0, str becomes " where " and only the join condition remains.
    /// </summary>
    protected void DDL_MemberTypeSearch_SelectedIndexChanged(object sender, EventArgs e)
    {
        CurrPageLinks page = new CurrPageLinks();
        int pageindex = 1;
        if (Request.QueryString["pageindex"] != null)
        {
            pageindex = int.Parse(Request.QueryString["pageindex"].ToString());
        }
        string str = "";
        string strcount="";
        if (DDL_MemberTypeSearch.SelectedValue != "0")
        {
            str = " where a.GroupID=" + int.Parse(DDL_MemberTypeSearch.SelectedValue) + " and ";
            strcount = " where a.GroupID=" + int.Parse(DDL_MemberTypeSearch.SelectedValue) + " ";
        }
        int count = conn.ExecuteCount("select count(*) from HL_User as a "+strcount);
        int PageCount = count / 15;
        if (str == "")
        {
            str = " where ";
        }
        GridView1.DataSource = conn.GetDataSet("select top 15 * from HL_User as a,HL_Group as b " + str + "  a.GroupID=b.GroupID");
        GridView1.DataBind();
        PagePanel.Text = page.CurrPageLink(pageindex, 15, count, "个会员", "Admin_Passport.aspx?selectGroup=" + DDL_MemberTypeSearch.SelectedValue + "&pageindex");      
    }

    /// <summary>
    /// Needs integer selectGroup and pageindex query values. Paging skips the first
    /// 15*(pageindex-1) UserIDs of the group; for pageindex 3 it excludes the top 30 and takes the
    /// next 15.
    /// </summary>
    public void BindGroupMember()
    {
        CurrPageLinks page = new CurrPageLinks();
        int count = conn.ExecuteCount("select count(*) from HL_User where GroupID=" + int.Parse(Request.QueryString["selectGroup"].ToString()));
        int pageindex = int.Parse(Request.QueryString["pageindex"].ToString());
        int selectGroup = int.Parse(Request.QueryString["selectGroup"].ToString());
        DDL_MemberTypeSearch.SelectedValue = selectGroup.ToString();
        string strwhere = "";
        int pageCount = 15 * (pageindex - 1);
        if (pageindex == 1)
        {
            strwhere = "";
        }
        else
        {
            strwhere = " a.UserID not in(select top " + pageCount + " UserID from HL_User where GroupID=" + selectGroup + ") and";
        }
        GridView1.DataSource = conn.GetDataSet("select top 15 * from HL_User as a,HL_Group as b where " + strwhere + " a.GroupID=" + selectGroup + " and a.GroupID=b.GroupID");
        GridView1.DataBind();
        PagePanel.Text = page.CurrPageLink(pageindex, 15, count, "个会员", "Admin_Passport.aspx?selectGroup=" + DDL_MemberTypeSearch.SelectedValue + "&pageindex");      
    }

    /// <summary>
    /// Builds the login link from the raw user id plus DES-encrypted copies of the id and the
    /// current time.
    /// </summary>
    protected string UserLogUrl(object userid)
    {
        return string.Format("UserLogin.aspx?UserID={0}&login1={1}&login2={2}", userid,
            DesEncrypt.Encrypt(StaticFun.IsNull(userid)),
            DesEncrypt.Encrypt(StaticFun.IsNull(DateTime.Now)));
    }
}
