public partial class UserControls_PayMent
{
    protected global::System.Web.UI.WebControls.DropDownList Province;

    protected global::System.Web.UI.WebControls.DropDownList City;

    protected global::System.Web.UI.WebControls.DropDownList ddlArea;

    protected global::System.Web.UI.WebControls.TextBox ContacterName;

    protected global::System.Web.UI.WebControls.TextBox TelBox;

    protected global::System.Web.UI.WebControls.TextBox HomePhoneBox;

    protected global::System.Web.UI.WebControls.TextBox EmailBox;

    protected global::System.Web.UI.WebControls.TextBox zipCode;

    protected global::System.Web.UI.WebControls.TextBox Address;

    protected global::System.Web.UI.WebControls.Label Label1;

    protected global::System.Web.UI.WebControls.RadioButtonList address_list;

    protected global::System.Web.UI.WebControls.RadioButtonList paytype;

    protected global::System.Web.UI.WebControls.RadioButtonList rblDeliverFashion;

    protected global::System.Web.UI.WebControls.RadioButtonList deliverType;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl confirDeliver;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl deliverInfo;

    protected global::System.Web.UI.WebControls.Panel show_new_address;

    protected global::System.Web.UI.WebControls.Button CmdNewAddress;

    protected global::System.Web.UI.WebControls.HiddenField hfdeliverPayType;
}
