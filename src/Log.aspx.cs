/*
 * Shows the "HL_Log" table in a paged grid for super administrators and lets them delete entries
 * one at a time, by a posted list of IDs, or everything older than a given number of days.
 * BindList turns any parameters collected in al into an array and passes it to Pagination together
 * with wherestr and orderstr. QruestString adds nothing, so al stays empty, param stays null and
 * the full table is paged by "LogID". Each delete rebinds the grid afterwards so that the page
 * reflects the change.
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
using MelneNex.Web;
using MelneNex.Common;
using System.Collections.Generic;

public partial class SeltaRa_Admin_Log : global::MelneNex.Web.Admin.Admin, System.Web.SessionState.IRequiresSessionState
{
    private Pagination _pagehander;
    private string wherestr = "";
    private string orderstr = "";
    string linkhead = "";
    ArrayList al = new ArrayList();
    System.Data.IDbDataParameter[] param = null;
    protected global::System.Web.UI.WebControls.GridView GridView1;
    protected global::System.Web.UI.WebControls.Label PagePanel;
    protected global::System.Web.UI.WebControls.Button Button1;
    protected global::System.Web.UI.WebControls.TextBox Days;
    protected global::System.Web.UI.WebControls.Button Button2;
    /// <summary>
    /// Creates the Pagination object on first use and sets its object label once.
    /// </summary>
    protected MelneNex.Web.Pagination m_pagehander
    {
        get
        {
            if (_pagehander == null)
            {
                _pagehander = new MelneNex.Web.Pagination();
                _pagehander.P_Object = "记录";
                return _pagehander;
            }
            return _pagehander;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!admin.CheckSuperAdmin())
        {
            WriteLog("View", Language.GetAdminMsg("Log/Access", "0"), "AdminLog");
            WriteRightErrMsg();
        }
        if (!IsPostBack)
        {
            BindList();
        }
    }

    protected void BindList()
    {
        QruestString();
        int pageIndex = MelneNex.Common.Fetch.GetID("page");
        // Only a zero page number is replaced by 1.
        if (pageIndex == 0)
            pageIndex = 1;
        int pagesize = GridView1.PageSize;
        // Copies the collected parameters only when there are any; otherwise null is passed to
        // GetDataTable.
        if (al.Count > 0)
        {
            param = new System.Data.IDbDataParameter[al.Count];
            al.CopyTo(param, 0);
        }
        if (param != null)
            GridView1.DataSource = m_pagehander.GetDataTable("HL_Log", pageIndex, pagesize, "LogID", wherestr, orderstr, conn, param);
        else
            GridView1.DataSource = m_pagehander.GetDataTable("HL_Log", pageIndex, pagesize, "LogID", wherestr, orderstr, conn, null);

        GridView1.DataBind();
        // The link head must be set before ShowPagePanel builds the pager.
        m_pagehander.P_LinkHead = linkhead;
        PagePanel.Text = m_pagehander.ShowPagePanel();
    }

    protected void QruestString()
    {

    }

    protected void DeleteLog(object sender, System.Web.UI.WebControls.CommandEventArgs e)
    {
        // The log ID comes from CommandArgument, not from CommandName.
        int ID = Convert.ToInt32(e.CommandArgument);
        LogBll log = new LogBll(conn);
        log.DeleteLog(ID);
        BindList();
    }

    protected void DeleteAllLog(object sender, System.EventArgs e)
    {
        // The selected IDs come from the posted "IDs" field and are reduced by CheckNumList before
        // the delete.
        string ID = Text.CheckNumList(Fetch.GetOrPost("IDs"));
        LogBll log = new LogBll(conn);
        log.DeleteLog(ID);
        BindList();
    }

    protected void DeleteLogByDate(object sender, System.Web.UI.WebControls.CommandEventArgs e)
    {
        if (Days.Text != "")
        {
            // Only a numeric day count is used; an empty or non-numeric entry leaves the log
            // untouched.
            if (Text.IsNumber(Days.Text))
            {
                DateTime dt = DateTime.Now;
                // The day count is negated by prefixing "-": entering 7 gives a cutoff seven days
                // before now, which DeleteLogBf receives.
                DateTime pretime = dt.AddDays(Convert.ToInt32("-" + Days.Text));
                LogBll log = new LogBll(conn);
                log.DeleteLogBf(pretime);
                BindList();
            }
        }
    }

    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // The row's current background is saved in the page-global variable c so that onmouseout
        // can restore it.
        e.Row.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#E7EDFE'");
        e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor=c;");
    }
}
