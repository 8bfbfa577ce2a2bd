public partial class SeltaRa_Admin_TemplateView
{
    protected global::System.Web.UI.WebControls.Literal TemplateTitle;

    protected global::System.Web.UI.WebControls.Literal EditTemplateTitle;

    protected global::System.Web.UI.WebControls.Literal TemplateFileName;

    protected global::System.Web.UI.WebControls.TextBox TemplateName;

    protected global::System.Web.UI.WebControls.Literal TemNameMsg;

    protected global::System.Web.UI.WebControls.Literal TemPath;

    protected global::System.Web.UI.WebControls.TextBox TemplateContent;
}
