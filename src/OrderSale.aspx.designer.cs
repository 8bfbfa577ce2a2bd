public partial class Member_JXC_OrderSale
{
    protected global::System.Web.UI.WebControls.TextBox txtBuyer;

    protected global::System.Web.UI.WebControls.TextBox Contacter_Name;

    protected global::System.Web.UI.WebControls.TextBox Contacter_Address;

    protected global::System.Web.UI.WebControls.TextBox Contacter_ZipCode;

    protected global::System.Web.UI.WebControls.TextBox Contacter_Email;

    protected global::System.Web.UI.WebControls.TextBox Contacter_Mobile;

    protected global::System.Web.UI.WebControls.TextBox Contacter_Phone;

    protected global::Shop_UserControls_MelnenexProvinceCity MelneNexProvinceCity1;

    protected global::System.Web.UI.WebControls.DropDownList DroOrderStatic;

    protected global::System.Web.UI.WebControls.DropDownList DropDeliverStatus;

    protected global::System.Web.UI.WebControls.DropDownList DroPayStatic;

    protected global::System.Web.UI.WebControls.HiddenField hfDeliverCharge;

    protected global::System.Web.UI.WebControls.HiddenField hfProductStr;

    protected global::System.Web.UI.WebControls.HiddenField hfNeedInvioce;

    protected global::System.Web.UI.WebControls.RadioButtonList rblSex;
}
