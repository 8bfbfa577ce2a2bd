public partial class Web_ClassChoose
{
    protected global::System.Web.UI.WebControls.HiddenField Class_ParenID;

    protected global::System.Web.UI.WebControls.HiddenField hidenClass;
}
