public partial class Error_GenaricErrorPage
{
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl errorinfo;
}
