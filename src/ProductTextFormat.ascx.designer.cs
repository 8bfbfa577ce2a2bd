public partial class UserControls_ProductTextFormat
{
    protected global::System.Web.UI.WebControls.Panel LeftTime;

    protected global::System.Web.UI.WebControls.Panel TeamMinPrice;

    protected global::System.Web.UI.WebControls.Panel AuctionStartPrice;

    protected global::System.Web.UI.WebControls.Panel OICQ;

    protected global::System.Web.UI.WebControls.Panel Skype;

    protected global::System.Web.UI.WebControls.Panel Msn;

    protected global::System.Web.UI.WebControls.Panel Yahoo;

    protected global::System.Web.UI.WebControls.Panel Taobaowangwang;

    protected global::System.Web.UI.WebControls.Label outText1;

    protected global::System.Web.UI.WebControls.Label outText2;
}
