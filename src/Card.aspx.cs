/*
 * Lists cards in a paged grid filtered by card state and agent name, and lets administrators with
 * the right powers run the sell (logged as "Check") or delete operations on one card or on the
 * checked rows. Page_Load sets two power flags for powers 106 and 107, which GridView1_DataBound
 * later reads to hide each row's buttons. BindList asks QuestString for a where clause and a
 * paging link suffix, then binds one page from CardBll. m_tag decides whether the query string or
 * the form controls supply the filters: filter-change handlers clear it first, so the values the
 * user just entered win.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using MelneNex.Web;
using MelneNex.Common;

public partial class SeltaRa_Admin_Card : global::MelneNex.Web.Admin.Admin, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Set from power 106 on every load; when false, each row's delete button is hidden.
    /// </summary>
    public bool amingdeleteflag = true;
    /// <summary>
    /// Set from power 107 on every load; when false, each row's sell button is hidden.
    /// </summary>
    public bool amingckeckflag = true;
    protected global::System.Web.UI.WebControls.DropDownList DropMoment;
    protected global::System.Web.UI.WebControls.TextBox TextBox1;
    protected global::System.Web.UI.WebControls.Button Button1;
    protected global::System.Web.UI.WebControls.GridView GridView1;
    protected global::System.Web.UI.WebControls.Label PagePanel;
    protected global::System.Web.UI.WebControls.Button ButDel;
    protected global::System.Web.UI.WebControls.Button ButSell;
    private string m_Moment = "";
    private string merchar = "";
    /// <summary>
    /// True means filters come from the query string when present; cleared by the filter handlers
    /// before rebinding.
    /// </summary>
    private bool m_tag = true;
    string linkhead = "";
    private string wherestr = "";

    private CardBll _card = null;
    /// <summary>
    /// Creates the CardBll on first use and reuses it for the rest of the request.
    /// </summary>
    private CardBll m_card
    {
        get
        {
            if (_card == null)
            {
                _card = new CardBll();
                return _card;
            }
            return _card;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {

        // These flags must be set before any binding, because GridView1_DataBound reads them while
        // building the rows.
        amingckeckflag = admin.CheckAdminPower(107);
        amingdeleteflag = admin.CheckAdminPower(106);

        if (!admin.CheckAdminPower(104))
        {
            WriteLog("View", Language.GetAdminMsg("Log/Access", "0"), "Card");
            WriteRightErrMsg();
        }
        if (!IsPostBack)
        {
            if (!admin.CheckAdminPower(106))
            {
                ButDel.Enabled = false;
                amingdeleteflag = false;
            }
            if (!admin.CheckAdminPower(107))
            {
                ButSell.Enabled = false;
                amingckeckflag = false;
            }
            BindList();
        }
    }
    protected void BindList()
    {
        // A missing, zero or negative page number falls back to the first page.
        int pageIndex = Fetch.GetID("page");
        if (!(pageIndex > 0))
            pageIndex = 1;

        QuestString();
        int pageSize = 15;
        // Uses the grid's configured page size, and 15 only when that size is zero.
        if (GridView1.PageSize != 0)
            pageSize = GridView1.PageSize;

        GridView1.DataSource = m_card.GetCards(pageIndex, pageSize, wherestr, "");
     
        GridView1.DataBind();
        // The link suffix built by QuestString keeps the active filters in the pager's links.
        PagePanel.Text = m_card.GetPagePanel(linkhead);
    }

    /// <summary>
    /// Appends to wherestr and linkhead, so it must run only once per request; BindList runs once
    /// per request here, either on first load or from a single postback handler.
    /// </summary>
    protected void QuestString()
    {
        // 状态查询
        m_Moment = Fetch.Get("mt");
        if (m_Moment != string.Empty && m_tag == true)
            DropMoment.SelectedValue = m_Moment;
        else
            m_Moment = DropMoment.SelectedValue;

        if (m_Moment != "-1")
        {
            // The state goes through Int32.Parse, so only a number reaches the clause; "-1" means
            // all states and adds nothing.
            wherestr += "and CardState=" + Int32.Parse(m_Moment) + " ";
            linkhead += "&mt=" + m_Moment;
        }

        // 商家查询
        merchar = Fetch.Get("mc");
        if (merchar != string.Empty && m_tag == true)
            TextBox1.Text = merchar;
        else
            merchar = TextBox1.Text;

        if (merchar != string.Empty)
        {
            // Single quotes are doubled before the name is placed inside the LIKE pattern.
            wherestr += "and CardAgentName like '%" + merchar.Replace("'", "''") + "%' ";
            linkhead += "&mc=" + Server.UrlEncode(merchar);
        }

        if (wherestr != "")
        {
            // Each filter begins with "and", so prefixing another "and" and replacing "andand"
            // turns the first one into "where": state 2 and name "ab" give "where CardState=2 and
            // CardAgentName like '%ab%' ".
            wherestr = "and" + wherestr;
            wherestr = wherestr.Replace("andand", "where");
        }
    }

    protected void DropMoment_OnChange(object sender, EventArgs e)
    {
        m_tag = false;
        BindList();
    }

    protected void Button1_OnClick(object sender, EventArgs e)
    {
        m_tag = false;
        BindList();
    }

    /// <summary>
    /// The card ID arrives in CommandName; the list is rebound only after a permitted delete.
    /// </summary>
    protected void DeleteCard(object sender, CommandEventArgs e)
    {
        if (admin.CheckAdminPower(106))
        {
            m_card.DeleteCard(Convert.ToInt32(e.CommandName));
            WriteLog("Delete", Language.GetAdminMsg("Log/ObjectID", e.CommandName.ToString()), "Card");
            BindList();
        }
        else
        {
            WriteLog("Delete", Language.GetAdminMsg("Log/Access", e.CommandName.ToString()), "Card");
            WriteRightErrMsg();
        }
    }
    protected void GridView1_DataBound(object sender, EventArgs e)
    {
        foreach (GridViewRow myRow in GridView1.Rows)
        {
            DateTime sdt = DateTime.Now;
            // If parsing fails, TryParse leaves DateTime.MinValue in sdt, not the current time,
            // and that date is shown.
            DateTime.TryParse(myRow.Cells[5].Text, out sdt);
            myRow.Cells[5].Text = sdt.ToShortDateString();
            Literal lit = (Literal)myRow.Cells[8].FindControl("CardState");
            Panel myPanel = (Panel)myRow.Cells[9].FindControl("ModifyPanel");
            Panel mypanel2 = (Panel)myRow.Cells[9].FindControl("ShowPanl");
            CheckBox check = (CheckBox)myRow.Cells[0].FindControl("chkSelect");

            // States 1 and 2 hide the edit panel and show the read-only panel; states 0 and 3 keep
            // the panels as the markup sets them.
            switch (lit.Text)
            {
                case "0":
                    lit.Text = Language.Get("Shop/Card/Stutas0");

                    break;
                case "1":
                    lit.Text = Language.Get("Shop/Card/Stutas1");
                    myPanel.Visible = false;
                    mypanel2.Visible = true;
                    break;
                case "2":
                    lit.Text = Language.Get("Shop/Card/Stutas2");
                    myPanel.Visible = false;
                    mypanel2.Visible = true;
                    break;
                case "3":
                    lit.Text = Language.Get("Shop/Card/Stutas3");

                    break;
            }
            // Cell 1 holds a type code; "1" gets the Type1 text and any other value gets Type0.
            if (myRow.Cells[1].Text == "1")
            {
                myRow.Cells[1].Text = Language.Get("Shop/Card/Type1");
            }
            else
                myRow.Cells[1].Text = Language.Get("Shop/Card/Type0");

            if (!amingckeckflag)
            {
                LinkButton btnsell = (LinkButton)myRow.Cells[9].FindControl("btnSell");
                btnsell.Visible = false;
            }
            if (!amingdeleteflag)
            {
                LinkButton btndel = (LinkButton)myRow.Cells[9].FindControl("btnDelete");
                btndel.Visible = false;
            }
        }
    }
    protected void Sell_Click(object sender, CommandEventArgs e)
    {
        if (!admin.CheckAdminPower(107))
        {
            WriteLog("Check", Language.GetAdminMsg("Log/Access", e.CommandName.ToString()), "Card");
            WriteRightErrMsg();
            return;
        }
        // A CommandName that is not an integer makes the handler return without doing anything,
        // and IDs of zero or below are ignored.
        int ID = 0;
        try
        {
            ID = int.Parse(e.CommandName);
        }
        catch
        {
            return;
        }
        if (ID > 0)
        {
            // The log entry and the rebind happen only when SellCard reports success.
            if (m_card.SellCard(ID))
            {
                WriteLog("Check", Language.GetAdminMsg("Log/ObjectID", ID.ToString()), "Card");
                BindList();
            }
        }
    }
    protected void ButSell_Click(object sender, EventArgs e)
    {
        if (!admin.CheckAdminPower(107))
        {
            WriteLog("Check", Language.GetAdminMsg("Log/Access", "0"), "Card");
            WriteRightErrMsg();
            return;
        }
        // The checked rows post their values under "chk_select"; CheckNumList reduces them to an
        // ID list, and an empty result skips the call and the log entry.
        String ID = CheckNumList(Request["chk_select"]);
        if (ID != "")
        {
            m_card.SellCard(ID);
            WriteLog("Check", Language.GetAdminMsg("Log/ObjectID", ID), "Card");
            BindList();
        }
    }

    protected void ButDel_Click(object sender, EventArgs e)
    {
        if (!admin.CheckAdminPower(106))
        {
            WriteLog("Delete", Language.GetAdminMsg("Log/Access", "0"), "Card");
            WriteRightErrMsg();
            return;
        }
        // Uses the same checkbox list as ButSell_Click, but runs the delete operation, guarded by
        // power 106.
        String ID = CheckNumList(Request["chk_select"]);
        if (ID != "")
        {
            m_card.DeleteCards(ID);
            WriteLog("Delete", Language.GetAdminMsg("Log/ObjectID", ID), "Card");
            BindList();
        }
    }
}
