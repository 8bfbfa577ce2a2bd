public partial class Member_Shop_Identify
{
    protected global::System.Web.UI.WebControls.HyperLink hlPersonIdentifyStatus;

    protected global::System.Web.UI.WebControls.HyperLink hlCompanyIdentify;

    protected global::System.Web.UI.WebControls.Label BandShopIdentify;

    protected global::System.Web.UI.WebControls.GridView GridView1;
}
