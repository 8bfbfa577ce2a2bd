/*
 * Fills a client picker popup with the current user's clients in a paged grid, filtered by type
 * and name. Page_Load checks the client-relation permission, shows an alert and closes the window
 * on failure, and binds only on the first request. Paging and search rebind through BindClient.
 * BindClient calls GetQuery, which builds the WHERE text, sets the page title from the query
 * values and fills linkHead for the pager links.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using MelneNex.Common;
using MelneNex.Web;
using MelneNex.Data.Bll;
using MelneNex.Data;
using MelneNex.Data.Model;

public partial class Member_ClientRelation_ClientList : MelneNex.Web.Shop.Member.Member
{
    /// <summary>
    /// Collects URL-encoded filter pairs for the pager links; it starts empty on each request and
    /// GetQuery fills it.
    /// </summary>
    String linkHead = "";
    protected void Page_Load(object sender, EventArgs e)
    {
        // Binding happens only on the first request, and later requests rebind through the paging
        // and search events.
        if (!IsPostBack)
        {
            if (!OwnerPowerClientRelation(this.user.UserID))
            {
                Page.ClientScript.RegisterStartupScript(this.GetType(), "", "<script>alert('" + Language.GetMemberMsg("Common/RightErr") + "');window.close();</script>");//没有权限执行此操作
                return;
            }
            BindClient();
        }
    }

    protected void BindClient()
    {
        MelneNex.Data.Bll.Client myPage = new MelneNex.Data.Bll.Client();
        String strSql = GetQuery();
        int page = gvClient.PageIndex;

        //直接"pageindex"，跳页用（勿删）
        if (Fetch.Get("pageindex") != null)
        {
            // A pageindex request value overrides the grid's index, and 0 becomes page 1.
            page = Fetch.GetID("pageindex");
            if (page == 0) page = 1;
        }

        int pagesize = gvClient.PageSize;

        int recordCount = myPage.GetRecordCount(strSql);

        // Bounds are 1-based and inclusive, e.g. page 2 with 20 per page gives rows 21 to 40.
        int start = (page - 1) * pagesize + 1;
        int end = page * pagesize;

        DataTable dt = myPage.GetListByPage(strSql, "", start, end).Tables[0];

        gvClient.DataSource = dt;
        gvClient.DataBind();
        // "?1=1" gives the link a first parameter, so every linkHead pair can start with "&".
        string qry = "?1=1" + linkHead + "&pageindex";//分页增加条件链接
        ltrPagePanel.Text = CurrPageLinks.instance.CurrPageLinkStr(page, pagesize, recordCount, "条记录&nbsp;&nbsp;每页&nbsp;" + pagesize + "&nbsp;条记录", qry);
    }

    protected string GetQuery()
    {
        // Starting with " 1=1 " lets every later condition begin with " and".
        String strSql = " 1=1 ";
        string TypeSelect = "";
        // A non-empty TypeSelect limits clients to that type. Without the parameter the title is
        // set for choosing a parent contacter.
        if (Request.QueryString["TypeSelect"] != null)
        {
            TypeSelect = Request.QueryString["TypeSelect"];
            if (!string.IsNullOrEmpty(TypeSelect))
            {
                ltrPageTitle.Text = "选择对应客户";
                strSql += " and ClientType='" + TypeSelect.Replace("'", "''") + "'";
                linkHead += "&TypeSelect=" + HttpUtility.UrlEncode(TypeSelect);
            }
        }
        else
        {
            ltrPageTitle.Text = "选择上级联系人";
        }

        // These title settings run after the TypeSelect one and replace it when their value
        // matches.
        if (Request.QueryString["TypeSelectZhuCi"] != null)
        {
            string zhuCi = Request.QueryString["TypeSelectZhuCi"];
            if (zhuCi == "Zhu")
            {
                ltrPageTitle.Text = "选择主客户名称";
            }
            else if(zhuCi == "Ci")
            {
                ltrPageTitle.Text = "选择从客户名称";
            }
        }

        if (Request.QueryString["TypeSelectClientName"] != null)
        {
            string clientName = Request.QueryString["TypeSelectClientName"];
            if (clientName == "clientname")
            {
                ltrPageTitle.Text = "选择客户名称";
            }
        }

        //客户关系:客户范围权限处理***************************************
        string owner = this.user.UserID.ToString();
        // The owner condition is added on every request, so only the current user's clients are
        // listed.
        strSql += " and Owner ='" + owner.Replace("'", "''") + "'";
        linkHead += "&ClientOwner=" + HttpUtility.UrlEncode(owner);
        
        string txtValue = txtClientName.Text.Trim();
        // The search box comes before the ClientName request value, the reverse of the order used
        // on the annal page.
        if (txtValue == "") txtValue = Fetch.Get("ClientName");
        if (!string.IsNullOrEmpty(txtValue))
        {
            strSql += " and ClientName like '%" + txtValue.Replace("'", "''") + "%'";
            linkHead += "&ClientName=" + HttpUtility.UrlEncode(txtValue);
        }

        return strSql;
    }

    //获取字典表对应的值
    protected string GetDictionaryTitle(string fieldValue)
    {
        string result = "";
        // Returns empty text when the value has no dictionary entry.
        MelneNex.Data.Bll.Dictionary dicBll = new MelneNex.Data.Bll.Dictionary();
        MelneNex.Data.Model.Dictionary dicModel = dicBll.GetDictionary(fieldValue);
        if (dicModel != null)
        {
            result = dicModel.FieldText;
        }
        return result;
    }

    protected void gvClient_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // The previous row colour is kept in the script variable c and restored when the mouse
            // leaves.
            e.Row.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#E7EDFE'");
            e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor=c;");
        }
    }
    protected void gvClient_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        // Stores the new page index and rebinds, since the grid is bound by hand.
        gvClient.PageIndex = e.NewPageIndex;
        BindClient();
    }
    protected void SeachBut_Click(object sender, EventArgs e)
    {
        BindClient();
    }
}
