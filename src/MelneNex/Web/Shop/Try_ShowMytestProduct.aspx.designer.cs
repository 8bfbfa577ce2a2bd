namespace MelneNex.Web.Shop
{
    public partial class Try_ShowMytestProduct
    {
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden BuyOnlineValue;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor BuyOnline;

        protected global::System.Web.UI.WebControls.Repeater Reappreason;

        protected global::System.Web.UI.WebControls.Label LbPage;

        protected global::System.Web.UI.WebControls.Repeater Repeater1;

        protected global::System.Web.UI.WebControls.DataList DataListClass;
    }
}
