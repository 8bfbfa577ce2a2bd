namespace tenpay
{
    public partial class index
    {
        protected global::System.Web.UI.WebControls.Label TxtOrderno;

        protected global::System.Web.UI.WebControls.Label TxtPrice;

        protected global::System.Web.UI.WebControls.Label TxtQua;

        protected global::System.Web.UI.WebControls.Label TxtSubject;

        protected global::System.Web.UI.WebControls.Label TxtBody;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.Label TxtPost;

        protected global::System.Web.UI.WebControls.Label lblPartentID;

        protected global::System.Web.UI.WebControls.Label lblKey;

        protected global::System.Web.UI.WebControls.Label lblURL;
    }
}
