public partial class List
{
    protected global::System.Web.UI.WebControls.Literal txtTitle;

    protected global::System.Web.UI.WebControls.Literal Literal1;

    protected global::System.Web.UI.WebControls.Repeater artistList;
}
