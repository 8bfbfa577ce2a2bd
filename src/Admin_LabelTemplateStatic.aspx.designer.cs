public partial class SeltaRa_Admin_LabelTemplateStatic
{
    protected global::System.Web.UI.WebControls.TextBox LabelName;

    protected global::System.Web.UI.WebControls.Literal ParmList;

    protected global::System.Web.UI.WebControls.TextBox TemplateContent;

    protected global::System.Web.UI.WebControls.DropDownList LabelClassSelect;

    protected global::System.Web.UI.WebControls.Literal LabelList;

    protected global::System.Web.UI.WebControls.Literal SysLabel;

    protected global::System.Web.UI.WebControls.Literal LabelParms;

    protected global::System.Web.UI.WebControls.Literal ShowPlace;

    protected global::System.Web.UI.WebControls.Button ShowButton2;

    protected global::System.Web.UI.WebControls.Button ShowButton3;

    protected global::System.Web.UI.WebControls.Button CreateLabelButton;
}
