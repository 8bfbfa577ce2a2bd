public partial class SeltaRa_Admin_ModifyCard
{
    protected global::System.Web.UI.HtmlControls.HtmlTable AddTable;

    protected global::System.Web.UI.WebControls.DropDownList Add_CreateCardType;

    protected global::System.Web.UI.WebControls.TextBox Add_CardQuantity;

    protected global::System.Web.UI.WebControls.TextBox Add_CardNum;

    protected global::System.Web.UI.WebControls.TextBox Add_CardPassword;

    protected global::System.Web.UI.WebControls.DropDownList Add_CardType;

    protected global::System.Web.UI.WebControls.TextBox Add_CardAgent;

    protected global::System.Web.UI.WebControls.TextBox Add_CardCoin;

    protected global::System.Web.UI.WebControls.TextBox Add_CardValue;

    protected global::System.Web.UI.WebControls.TextBox Add_CardValidUnit;

    protected global::System.Web.UI.WebControls.TextBox Add_CardEndDate;

    protected global::System.Web.UI.HtmlControls.HtmlTable EditTable;

    protected global::System.Web.UI.WebControls.TextBox Edit_CardNum;

    protected global::System.Web.UI.WebControls.TextBox Edit_CardPassword;

    protected global::System.Web.UI.WebControls.DropDownList Edit_CardType;

    protected global::System.Web.UI.WebControls.TextBox Edit_CardAgent;

    protected global::System.Web.UI.WebControls.TextBox Edit_CardCoin;

    protected global::System.Web.UI.WebControls.TextBox Edit_CardValue;

    protected global::System.Web.UI.WebControls.TextBox Edit_CardValidUnit;

    protected global::System.Web.UI.WebControls.TextBox Edit_CardEndDate;

    protected global::System.Web.UI.HtmlControls.HtmlTable showTable;

    protected global::System.Web.UI.WebControls.Label CardType;

    protected global::System.Web.UI.WebControls.Label CardNum;

    protected global::System.Web.UI.WebControls.Label CardPassword;

    protected global::System.Web.UI.WebControls.Label CardCoin;

    protected global::System.Web.UI.WebControls.Label CardValue;

    protected global::System.Web.UI.WebControls.Label CardValidUnit;

    protected global::System.Web.UI.WebControls.Label CardAgent;

    protected global::System.Web.UI.WebControls.Label CardEndDate;
}
