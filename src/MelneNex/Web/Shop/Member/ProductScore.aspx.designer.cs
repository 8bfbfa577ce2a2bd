namespace MelneNex.Web.Shop.Member
{
    public partial class Member_PromotionManage_ProductScore
    {
        protected global::System.Web.UI.WebControls.Button btnMoreDelete;

        protected global::System.Web.UI.WebControls.Button btnMoreOnSale;

        protected global::System.Web.UI.WebControls.Button btnMoreStopSale;

        protected global::System.Web.UI.WebControls.GridView gvManage;

        protected global::System.Web.UI.WebControls.Literal ltrPagePanel;

        protected global::System.Web.UI.WebControls.Literal ltrTishi;

        protected global::System.Web.UI.WebControls.TextBox txtProductName;
    }
}
