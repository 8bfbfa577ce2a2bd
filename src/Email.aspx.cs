/*
 * Runs the admin page for mailing site users. On load it checks the view and create privileges,
 * then picks a panel (send form, address export or user search) from the "Action" query value. The
 * export handler turns the checked groups into a comma-separated ID list, reads their users
 * through the shared UserBll and writes "name：email" lines straight to the response as a Word
 * document. The send handler resolves recipients in one of four ways into one comma-joined address
 * string and passes it, with the configured SMTP settings, to Email.SendEmail. The search handler
 * binds the users found by user name or email to a grid.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex;
using MelneNex.Common;
using MelneNex.Web;
using MelneNex.Web.Admin;

public partial class SeltaRa_Admin_Email : Admin
{
    public string ErrMssage = "";
    /// <summary>
    /// Backing field for m_User; it stays null until the property is first read.
    /// </summary>
    UserBll _user = null;
    /// <summary>
    /// Creates one UserBll on the page's connection on first use and returns that same instance
    /// afterwards, so every handler in a request shares it.
    /// </summary>
    protected UserBll m_User
    {
        get
        {
            if (_user == null)
            {
                this._user = new UserBll(conn);
                return _user;
            }
            return _user;
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        // Without the view privilege, the access attempt is logged under "Email" and the rights
        // error is written.
        if (!admin.CheckAdminPower((int)Privilege.Client_EmailView))
        {
            WriteLog("View", Language.GetAdminMsg("Log/Access", "0"), "Email");
            WriteRightErrMsg();
        }
        // Without the create privilege the page still renders, but the search, export and send
        // buttons are disabled.
        if (!admin.CheckAdminPower((int)Privilege.Client_EmailCreate))
        {
            SearchEmailButton.Enabled = Button1.Enabled = SendEmailButton.Enabled = false;
        }
        // Sender defaults and group lists are filled only on the first request, so a postback
        // keeps whatever the admin typed or checked.
        if (!IsPostBack)
        {
            EmailSender.Text = this.config["MailServerUserName"].ToString();
            SenderEmailAddress.Text = this.config["MailServerFrom"].ToString();
            BindGroup();
        }
        string action = Fetch.Get("Action");
        switch (action)
        {
            case "Export":
                Sendlist.Visible = false;
                SearchEmail.Visible = false;
                MailList.Visible = true;
                break;
            case "SearchEmail":
                SearchEmail.Visible = true;
                MailList.Visible = false;
                Sendlist.Visible = false;
                break;
            default:
                MailList.Visible = false;
                // The client scripts get the controls' rendered ClientIDs, because the server IDs
                // differ from the ids in the browser.
                SendtoSelect.Attributes.Add("onClick", "SelectSendType('" + SendtoSelect.ClientID + "')");
                ShowUserList.Attributes.Add("onClick", "SelectUser('" + SendUserList.ClientID + "');");
                break;
        }
    }
    protected void BindGroup()
    {
        // Both group lists bind to the same DataTable, so the export list and the send list offer
        // identical groups.
        GroupBll g_bll = new GroupBll(this.conn);
        DataTable groupDT = g_bll.GetGroupsNameID();
        Group.DataSource = groupDT;
        Group.DataBind();
        SendGroup.DataSource = groupDT;
        SendGroup.DataBind();
    }
    protected void Button1_Click(object sender, EventArgs e)
    {
        string GroupID = "";
        // Checked values 3 and 7 build "3,7,"; the trailing comma is removed below, leaving "3,7".
        foreach (ListItem li in Group.Items)
        {
            if (li.Selected == true)
                GroupID = GroupID + li.Value + ",";
        }
        if (GroupID != "")
        {
            GroupID = GroupID.Remove(GroupID.Length - 1);
        }
        string strResult = "";
        string strPath = "";
        DataTable dt = new DataTable();

        if (GroupID == "")
        {
            WriteErrMsg("", Language.GetAdminMsg("SendEmail/UnGroupSelect"), "");
        }
        // The "all" branch is taken only when the joined list is exactly "all", that is, when the
        // single checked item has that value. Any other list goes to GetUserByGroupID.
        switch (GroupID)
        {
            case "all":
                dt = m_User.GetAllUsers();
                break;
            default:
                dt = m_User.GetUserByGroupID(GroupID);
                break;
        }
        if (dt.Rows.Count > 0)
        {
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Users with an empty Email are left out of the export.
                if (dt.Rows[i]["Email"].ToString() != "")
                    strPath += dt.Rows[i]["UserName"].ToString() + "：" + dt.Rows[i]["Email"].ToString() + System.Environment.NewLine;
            }
           
        }
        else
        {
            strResult = Language.GetAdminMsg("Common/NotData");
        }
        // The Word content type makes the browser treat the plain text as a document. Ending the
        // response stops the page markup from being appended.
        Response.ContentType = "application/msword";
        Response.Write(strPath);
        Response.End();
    }
    protected void SendEmailButton_Click(object sender, EventArgs e)
    {
        string SendNameType = SendtoSelect.SelectedValue;
        string GroupID = "";
        string SendUser = SendUserList.Text;
        string SendEmail = SendEmailList.Text;
        // The subject text is held in mailto and passed as the last argument of SendEmail.
        string mailto = EmailTitle.Text;
        string mailbody = EmailContent.Text;
        string mailfrom = EmailSender.Text;
        string mailfromaddress = SenderEmailAddress.Text;
        string mailstring = "";
        // Each check below covers one send mode whose required input is blank: no mode at all, no
        // user names for "username", or no addresses for "email".
        if (SendNameType == "" || SendNameType == null)
        {
            WriteErrMsg("",Language.GetAdminMsg("SendEmail/SendNameTypeErr"),"");
        }
        if (SendNameType == "username" && SendUser == "")
        {
             WriteErrMsg("",Language.GetAdminMsg("SendEmail/SendNameTypeErr"),"");
        }
        if (SendNameType == "username" && SendUser == "")
        {
             WriteErrMsg("",Language.GetAdminMsg("SendEmail/SendNameTypeErr"),"");
        }
        if (SendNameType == "email" && SendEmail == "")
        {
             WriteErrMsg("",Language.GetAdminMsg("SendEmail/SendNameTypeErr"),"");
        }

        // SMTP host, account name, password and from-address are read from site config, not from
        // the editable sender fields.
        string strSmtpHost = this.config["MailSmtpServer"].ToString();
        string strMailFrom = this.config["MailServerUserName"].ToString();
        string strMailPsw = this.config["MailServerPassWord"].ToString();
        string strSendSender = this.config["MailServerFrom"].ToString();
        DataTable dt = new DataTable();
        switch (SendNameType)
        {
            case "all":
                dt = m_User.GetAllUsers();
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        if (dt.Rows[i]["Email"].ToString() != "")
                            mailstring += dt.Rows[i]["Email"].ToString() + ",";
                    }
                    if (mailstring != "")
                    {
                        mailstring = mailstring.Remove(mailstring.Length - 1);
                    }
                }
                dt.Dispose();
                break;
            case "username":
                string[] strUserName;
                // "ann,bob" splits into two names; a single name becomes a one-element array, so
                // the loop below handles both cases.
                if (SendUser.Contains(","))
                {
                    strUserName = SendUser.Split(',');
                }
                else
                {
                    strUserName = new string[1] { SendUser };
                }
                for (int i = 0; i < strUserName.Length; i++)
                {
                    // Each name is looked up separately, and only the first matching row's email
                    // is used.
                    dt = m_User.GetUserByUserName(strUserName[i]);
                    if (dt.Rows.Count > 0)
                    {
                        if (dt.Rows[0]["Email"].ToString() != "" && dt.Rows[0]["Email"].ToString() != null)
                            mailstring += dt.Rows[0]["Email"].ToString() + ",";
                    }
                }
                if (mailstring != "")
                {
                    // Only the trailing comma is removed, so "a@x,b@y," becomes "a@x,b@y".
                    if (mailstring.Contains(","))
                    {
                        mailstring = mailstring.Remove(mailstring.Length - 1);
                    }
                }
                dt.Dispose();
                break;
            case "group":
                // Checked send groups are joined the same way as in the export, and one
                // GetUserByGroupID call then fetches all their users.
                for (int i = 0; i < SendGroup.Items.Count; i++)
                {
                    if (SendGroup.Items[i].Selected == true)
                        GroupID = GroupID + SendGroup.Items[i].Value + ",";
                }
                if (GroupID != "")
                {
                    GroupID = GroupID.Remove(GroupID.Length - 1);
                    dt = m_User.GetUserByGroupID(GroupID);
                    if (dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            if (dt.Rows[i]["Email"].ToString() != "")
                                mailstring += dt.Rows[i]["Email"].ToString()+",";
                        }
                    }
                }
                if (mailstring != "")
                {
                    if (mailstring.Contains(","))
                    {
                        mailstring = mailstring.Remove(mailstring.Length - 1);
                    }
                }
                dt.Dispose();
                break;
            case "email":
                // Typed addresses are split and joined again with commas, so "a@x,b@y" comes out
                // as "a@x,b@y" once the trailing comma is trimmed. Empty pieces are kept.
                if (SendEmail.Contains(","))
                {
                    string[] strMail = SendEmail.Split(',');
                    for (int i = 0; i < strMail.Length; i++)
                    {
                        mailstring += strMail[i] + ",";
                    }
                }
                else
                {
                    mailstring = SendEmail;
                }
                if (mailstring != "")
                {
                    if (mailstring.Contains(","))
                    {
                        mailstring = mailstring.Remove(mailstring.Length - 1);
                    }
                }
                break;
        }
        // If no address was resolved, nothing is sent and the result panels stay hidden.
        if (mailstring != "")
        {
            Email em = new Email();
            if (em.SendEmail(strSmtpHost,strMailFrom,strMailPsw,strSendSender,mailbody,mailstring,mailto)==true)
                this.EmailSuccess.Visible = true;
            else
                this.EmailFail.Visible = true;
            // After a send attempt the form is hidden and the result panel shows either the
            // success or the failure message.
            this.SendResult.Visible = true;
            this.Sendlist.Visible = false;       

        }
    }
    protected void SearchEmailButton_Click(object sender, EventArgs e)
    { 
        string searchKey = SearchKey.Text;
        string searchType = SearchType.SelectedValue;
        // A key of "-1" skips the search and leaves the grid as it was.
        if (searchKey != "-1")
        {
            DataTable dt = new DataTable();
            switch (searchType)
            {
                case "UserName":
                    dt = m_User.GetUserByUserName(searchKey);
                    break;
                case "Email":
                    dt = m_User.GetUserByEmail(searchKey);
                    break;
                // An unknown search type binds null, which empties the grid.
                default:
                    dt = null;
                    break;
            }
            GridView1.DataSource = dt;
            GridView1.DataBind();
        }
    }
}
