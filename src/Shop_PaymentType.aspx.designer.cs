public partial class Shop_Member_Shop_PaymentType
{
    protected global::System.Web.UI.WebControls.DropDownList DropPayAttribute;

    protected global::System.Web.UI.WebControls.DropDownList ShopOnlinePaytype;

    protected global::System.Web.UI.WebControls.DropDownList outLinePayType;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl online_payTypeSelect;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl outLinePayTypeDiv;

    protected global::System.Web.UI.WebControls.Button btnEdit;

    protected global::System.Web.UI.WebControls.Button OnLinePaySubmit;

    protected global::System.Web.UI.WebControls.HiddenField payTypeID;

    protected global::System.Web.UI.WebControls.TextBox OnlinePayEmail;

    protected global::System.Web.UI.WebControls.TextBox Account;

    protected global::System.Web.UI.WebControls.TextBox OnlinePayFlag;

    protected global::System.Web.UI.WebControls.TextBox Md5Code;

    protected global::System.Web.UI.WebControls.TextBox TxtPayName;

    protected global::System.Web.UI.WebControls.TextBox TxtDisCount;

    protected global::System.Web.UI.WebControls.TextBox TxtIntro;

    protected global::System.Web.UI.WebControls.TextBox UserSavePass;

    protected global::System.Web.UI.WebControls.CheckBox ChDisable;

    protected global::System.Web.UI.WebControls.GridView GridView1;
}
