public partial class Member_Shop_BuyManageOrder
{
    protected global::System.Web.UI.WebControls.Literal ltrProType;

    protected global::System.Web.UI.WebControls.Literal ltrPagePanel;

    protected global::System.Web.UI.WebControls.TextBox TxtBeginDate;

    protected global::System.Web.UI.WebControls.TextBox TxtEndDate;

    protected global::System.Web.UI.WebControls.TextBox TelPhoneBox;

    protected global::System.Web.UI.WebControls.TextBox TxtOrderNum;

    protected global::System.Web.UI.WebControls.TextBox TxtOrderName;

    protected global::System.Web.UI.WebControls.TextBox TxtBeginMoney;

    protected global::System.Web.UI.WebControls.TextBox TxtEndMoney;

    protected global::System.Web.UI.WebControls.DropDownList DroOrderStatic;

    protected global::System.Web.UI.WebControls.DropDownList DroPayStatic;

    protected global::System.Web.UI.WebControls.DropDownList DropDeliverStatus;

    protected global::System.Web.UI.WebControls.DropDownList DropMoment;

    protected global::System.Web.UI.WebControls.Repeater rptOrderInfo;
}
