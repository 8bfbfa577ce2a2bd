/*
 * Shows the user list a page at a time, filtered by a user-name keyword. First load and each
 * search click run BandPage, which reads the page number, lets QuestString build the filter, binds
 * that page of users and renders the pager.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Web.Admin;
using MelneNex.Web;
using MelneNex.Common;
public class SeltaRa_Admin_SourceList : Admin
{
    public int m_pageSize = 40;
    public string m_where = "";
    public string linkhead = "";
    public string m_KeyWord = "";
    private UserBll _user;
    protected TextBox UserList;
    protected TextBox KeyWord;
    protected Button SearchBtn;
    protected DataList showuserlist;
    protected Label PagePanel;
    protected HtmlForm userform;
    /// <summary>
    /// Built on first use over the page's connection, then reused.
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

    protected void Page_Load(object sender, EventArgs e)
    {

        if (!IsPostBack)
        {
            UserList.Text = Fetch.Get("DefaultValue");
            BandPage();
        }
    }
    protected void BandPage()
    {
        int id = Fetch.GetID("page");
        // A missing or non-positive page number falls back to 1.
        if (id <= 0) id = 1;
        QuestString();
        showuserlist.DataSource =m_User.GetAllUsersOnPage(id,m_where,"",m_pageSize);
        showuserlist.DataBind();
        PagePanel.Text = m_User.ShowPagePanelJs(false);
    }
    protected void QuestString()
    {
        m_KeyWord = Fetch.Get("keyname");
        // The keyname query value wins over the search box and is copied into it.
        if (m_KeyWord != string.Empty)
        {
            KeyWord.Text = m_KeyWord;
        }
        else
        {
            m_KeyWord = KeyWord.Text;
        }
        if (m_KeyWord != "")
        {
            // For the keyword ann this gives Where UserName like '%ann%'.
            m_where = "Where UserName like '%" + Server.HtmlEncode(m_KeyWord).Replace("'", "''") + "%'";
            linkhead = "&keyname=" + Server.HtmlEncode(m_KeyWord);
        }
    }
    protected void SearchBtn_Click(object sender, EventArgs e)
    {
        BandPage();
    }
}
