public partial class Admin_TORTAZO_UserGiftCardFaceValueEdit
{
    protected global::System.Web.UI.WebControls.DropDownList ddl_FestivalName;

    protected global::System.Web.UI.WebControls.HiddenField h_id;

    protected global::System.Web.UI.WebControls.TextBox txtFaceValue;

    protected global::System.Web.UI.WebControls.TextBox txtDiscountRate;
}
