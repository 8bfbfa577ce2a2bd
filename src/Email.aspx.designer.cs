public partial class SeltaRa_Admin_Email
{
    protected global::System.Web.UI.WebControls.Panel Sendlist;

    protected global::System.Web.UI.WebControls.RadioButtonList SendtoSelect;

    protected global::System.Web.UI.WebControls.TextBox SendUserList;

    protected global::System.Web.UI.HtmlControls.HtmlInputButton ShowUserList;

    protected global::System.Web.UI.WebControls.ListBox SendGroup;

    protected global::System.Web.UI.WebControls.TextBox SendEmailList;

    protected global::System.Web.UI.WebControls.TextBox EmailTitle;

    protected global::System.Web.UI.WebControls.TextBox EmailContent;

    protected global::System.Web.UI.WebControls.TextBox EmailSender;

    protected global::System.Web.UI.WebControls.TextBox SenderEmailAddress;

    protected global::System.Web.UI.WebControls.Button SendEmailButton;

    protected global::System.Web.UI.WebControls.Panel SendResult;

    protected global::System.Web.UI.WebControls.Label EmailSuccess;

    protected global::System.Web.UI.WebControls.Label EmailFail;

    protected global::System.Web.UI.WebControls.Panel MailList;

    protected global::System.Web.UI.WebControls.CheckBoxList Group;

    protected global::System.Web.UI.WebControls.Button Button1;

    protected global::System.Web.UI.WebControls.Panel SearchEmail;

    protected global::System.Web.UI.WebControls.TextBox SearchKey;

    protected global::System.Web.UI.WebControls.DropDownList SearchType;

    protected global::System.Web.UI.WebControls.Button SearchEmailButton;

    protected global::System.Web.UI.WebControls.GridView GridView1;
}
