public partial class SeltaRa_Admin_ShopCity
{
    protected global::System.Web.UI.WebControls.Panel Panelheand;

    protected global::System.Web.UI.WebControls.Panel Pannel1;

    protected global::System.Web.UI.WebControls.GridView GridView1;

    protected global::System.Web.UI.WebControls.Panel panneladd;

    protected global::System.Web.UI.HtmlControls.HtmlInputText TxtProvince;

    protected global::System.Web.UI.HtmlControls.HtmlInputText TxtCity;

    protected global::System.Web.UI.WebControls.CheckBox chFlag;
}
