public partial class Message
{
    protected global::System.Web.UI.WebControls.TextBox titleBox;

    protected global::System.Web.UI.WebControls.TextBox ContactMenBox;

    protected global::System.Web.UI.WebControls.RadioButtonList RadioButtonList1;

    protected global::System.Web.UI.WebControls.TextBox CompanyNameBox;

    protected global::System.Web.UI.WebControls.TextBox AddressBox;

    protected global::System.Web.UI.WebControls.TextBox TelPhoneBox;

    protected global::System.Web.UI.WebControls.TextBox HomeTelBox;

    protected global::System.Web.UI.WebControls.TextBox FacsimileBox;

    protected global::System.Web.UI.WebControls.TextBox WebsiteBox;

    protected global::System.Web.UI.WebControls.TextBox EmailBox;

    protected global::System.Web.UI.WebControls.TextBox ContentBox;
}
