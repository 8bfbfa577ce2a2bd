/*
 * Administrator page for site messages, in two modes chosen by the "action" query value. In "add"
 * mode it shows the compose panel and fills the group list. Otherwise it binds a paged message
 * list on every request. Power code 8 is checked to log refused access, to disable the compose
 * panel and the delete buttons, and to lock the per-row action cell. All data access goes through
 * one lazily created MessageBll that shares the page's connection.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Web;
using MelneNex.Data;
using MelneNex.Common;
public partial class SeltaRa_Admin_Message : MelneNex.Web.Admin.Admin 
{
    /// <summary>
    /// Power code passed to admin.CheckAdminPower for every permission check on this page.
    /// </summary>
    private const int MessagePower = 8;
    private MessageBll _Message = null;
    /// <summary>
    /// Creates the MessageBll on first use and returns that same instance for the rest of the
    /// request.
    /// </summary>
    protected MessageBll m_Message
    {
        get
        {
            if (_Message == null)
            {
                _Message = new MessageBll(conn);
                return _Message;
            }
            else
            {
                return _Message;
            }
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        // A failed check is logged and reported first; the lines below still disable the controls
        // that need the power.
        if (!admin.CheckAdminPower(MessagePower))
        {
            WriteLog("View", Language.GetAdminMsg("Log/Access", "0"), "Meesgae");
            WriteRightErrMsg();
        }
        if (!admin.CheckAdminPower(MessagePower)) Panel_Add.Enabled = false;

        if (!IsPostBack)
        {
            if (!admin.CheckAdminPower(MessagePower))
                DeleteMessageButton.Enabled = false;
        }


        if (Fetch.Get("action") == "add")
        {
            if (!IsPostBack)
            {
                // ClientID is used so the script receives the id the control actually renders
                // with.
                Receiver.Attributes.Add("onchange", "FControl('" + Receiver.ClientID + "');");
                ShowUser.Attributes.Add("onclick", "SelectUser('" + SendName.ClientID + "');");
                GroupBll g = new GroupBll(conn);
                SendGroup.DataSource = g.GetGroupsNameID();
                SendGroup.DataBind();
                Panel_Add.Visible = true;
                panel_List.Visible = false;
            }
        }
        else
        {
            // Outside add mode the list is rebound on every request, postbacks included, so
            // deletes show up at once.
            BindList();
        }
    }
    protected void BindList()
    {
        // The page number comes from the query value "page"; zero or a negative value falls back
        // to page 1.
        int pageIndex = Fetch.GetID("page");
        if (pageIndex <= 0) pageIndex = 1;
        int pagesize = 15;
        // The grid's own PageSize wins when set; 15 is used only when it is 0.
        if (GridView1.PageSize != 0)
        { pagesize = GridView1.PageSize; }
        GridView1.DataSource = m_Message.GetMessages(pageIndex, pagesize, "", "");
        GridView1.DataBind();
        PagePanel.Text = m_Message.GetPagePAnel("");
    }
    protected void Add_OnClick(object sender, EventArgs e)
    {
        // Only a single recipient name is checked for existence; a comma-separated list skips the
        // check.
        if (Receiver.SelectedValue == "Users"&&!SendName.Text.Trim().Contains(","))
        {
            UserBll user = new UserBll(conn);
            if (!user.CheckUserExist("UserName", SendName.Text.Trim()))
            {
                this.WriteErrMsg("", Language.Get("PassPort/NoUserName"), "");
            }
        }
        string SendGroupValue = "";
        foreach (ListItem li in SendGroup.Items)
        {
            if (li.Selected)
            {
                // Collects selected group values with a trailing comma, e.g. "3,5,", which the
                // next step trims to "3,5".
                SendGroupValue +=  li.Value+ ",";
            }
        }
        if (SendGroupValue != "")
        {
            SendGroupValue = SendGroupValue.Remove(SendGroupValue.Length - 1);
        }
        m_Message.AddMessage(Sender.Text, Receiver.SelectedValue, mtitle.Text, Content.Text, 0, 0, 1, 0, SendName.Text, SendGroupValue, 1);

        this.WriteSuccessMsg("", Language.GetAdminMsg("Message/SendSuccess"), "Admin_Message.aspx");
    }
    protected void Dele_Message(object sender, CommandEventArgs e)
    {
        if (!admin.CheckAdminPower(MessagePower))
            WriteRightErrMsg();
        m_Message.DeleteMessage(int.Parse(e.CommandArgument.ToString()));
        BindList();
    }
    protected void DeleteMessageButton_Click(object sender, EventArgs e)
    {
        if (!admin.CheckAdminPower(MessagePower))
        {
            WriteLog("Delete", Language.GetAdminMsg("Log/Access", "0"), "Meesgae");
            WriteRightErrMsg();
        }
        // CheckNumList filters the posted checkbox values; when it returns an empty string nothing
        // is deleted.
        string ids = CheckNumList(Request["chk_select"]);
        if (ids != string.Empty)
        {
            m_Message.DeleteMessage(ids);
            BindList();
        }
    }

    protected void GridView1_DataBound(object sender, EventArgs e)
    {
        bool power = admin.CheckAdminPower(MessagePower);

        foreach (GridViewRow dr in GridView1.Rows)
        {
            // The current background colour is stored in the script variable c and restored on
            // mouse-out.
            dr.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#E7EDFE'");
            dr.Attributes.Add("onmouseout", "this.style.backgroundColor=c;");

            if (!power)
            {
                // Cell 6 holds the row actions and is disabled for administrators without the
                // message power.
                dr.Cells[6].Enabled = false;
            }

            string tempData = dr.Cells[5].Text;
            // Cell 5 holds the raw read flag; "1" maps to ReadStatus1 and any other value is shown
            // as ReadStatus0.
            switch (tempData)
            {
                case "0":
                    dr.Cells[5].Text = Language.GetAdminMsg("Message/ReadStatus0"); break;
                case "1":
                    dr.Cells[5].Text = Language.GetAdminMsg("Message/ReadStatus1"); break;
                default:
                    dr.Cells[5].Text = Language.GetAdminMsg("Message/ReadStatus0"); break;
            }
            // The title and content labels both live in cell 3; hovering the title shows the
            // content element.
            Label Title = (Label)dr.Cells[3].FindControl("Title");
            Label Content = (Label)dr.Cells[3].FindControl("Content");
            if (Title != null && Content != null)
            {
                Title.Attributes.Add("onMouseOver", "ShowDiv('" + Content.ClientID + "')");
                Title.Attributes.Add("onMouseOut", "HiddenDiv('" + Content.ClientID + "')");
            }
        }
    }
}
