public partial class Shop_Manage_shop_setup
{
    protected global::System.Web.UI.WebControls.TextBox TxtShopName;

    protected global::System.Web.UI.WebControls.DropDownList DropShopClass;

    protected global::System.Web.UI.WebControls.TextBox TxtOperatorItem;

    protected global::System.Web.UI.WebControls.RadioButtonList ShopStatus;

    protected global::System.Web.UI.HtmlControls.HtmlTableRow tr_SecUrl;

    protected global::System.Web.UI.WebControls.TextBox txt_SecUrl;

    protected global::System.Web.UI.WebControls.HiddenField hfSecUrl;

    protected global::System.Web.UI.WebControls.Label secUrlFail;

    protected global::System.Web.UI.WebControls.Image ImageURL;

    protected global::System.Web.UI.WebControls.FileUpload FileUpload1;

    protected global::System.Web.UI.WebControls.Image ImageBanner;

    protected global::System.Web.UI.WebControls.FileUpload FileUpload2;

    protected global::System.Web.UI.WebControls.TextBox TxtShopIntro;

    protected global::System.Web.UI.WebControls.TextBox TxtShopAnnouncement;
}
