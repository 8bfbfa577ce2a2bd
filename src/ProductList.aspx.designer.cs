public partial class ProductList
{
    protected global::System.Web.UI.WebControls.TextBox BeginPrice;

    protected global::System.Web.UI.WebControls.TextBox EndPrice;

    protected global::System.Web.UI.WebControls.CheckBox NoFare;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl BigDataListDIV;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl SmallDataListDIV;

    protected global::System.Web.UI.WebControls.Repeater ClassMapPath;

    protected global::System.Web.UI.WebControls.Repeater rpChildCategory;

    protected global::System.Web.UI.WebControls.Repeater rptIsTopProduct;

    protected global::System.Web.UI.WebControls.Repeater Repeater1;

    protected global::System.Web.UI.WebControls.DataList DataList1;

    protected global::System.Web.UI.WebControls.Literal Literal1;

    protected global::System.Web.UI.WebControls.Literal ltrCity;

    protected global::System.Web.UI.WebControls.Literal ltrLables;

    protected global::System.Web.UI.WebControls.Literal ltrLastPage;

    protected global::System.Web.UI.WebControls.Literal ltrNextPage;

    protected global::System.Web.UI.WebControls.Literal ltrPage;

    protected global::System.Web.UI.WebControls.Literal ltrTopPage;
}
