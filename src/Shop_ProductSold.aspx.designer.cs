public partial class Member_ShopProductSold
{
    protected global::System.Web.UI.WebControls.TextBox ComentBox;

    protected global::System.Web.UI.WebControls.TextBox TxtBeginDate;

    protected global::System.Web.UI.WebControls.TextBox TxtEndDate;

    protected global::System.Web.UI.WebControls.TextBox TxtOrderName;

    protected global::System.Web.UI.WebControls.GridView GridView1;

    protected global::System.Web.UI.WebControls.GridView GridView2;

    protected global::System.Web.UI.WebControls.Panel Panel1;

    protected global::System.Web.UI.WebControls.RadioButtonList RadProductType;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divCommnet;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl product_history;

    protected global::System.Web.UI.HtmlControls.HtmlTable tb1;
}
