public partial class Member_ClientRelation_RemindManage
{
    protected global::System.Web.UI.WebControls.CheckBox ckbRemindByEmail;

    protected global::System.Web.UI.WebControls.CheckBox ckbRemindBySms;

    protected global::System.Web.UI.WebControls.DropDownList ddlCorrelativeContacter;

    protected global::System.Web.UI.WebControls.DropDownList ddlDate;

    protected global::System.Web.UI.WebControls.DropDownList ddlRelationType;

    protected global::System.Web.UI.WebControls.DropDownList ddlStatus;

    protected global::System.Web.UI.WebControls.GridView gvManage;

    protected global::System.Web.UI.WebControls.HiddenField hfClientName;

    protected global::System.Web.UI.WebControls.HiddenField hfContacterID;

    protected global::System.Web.UI.WebControls.HiddenField hfRemindID;

    protected global::System.Web.UI.WebControls.Label lblAddOrEdit;

    protected global::System.Web.UI.WebControls.Label lblClientName;

    protected global::System.Web.UI.WebControls.Label lblCorrelativeContacter;

    protected global::System.Web.UI.WebControls.Label lblCreateTime;

    protected global::System.Web.UI.WebControls.Label lblCreater;

    protected global::System.Web.UI.WebControls.Label lblRelationType;

    protected global::System.Web.UI.WebControls.Label lblRemindContent;

    protected global::System.Web.UI.WebControls.Label lblRemindFashion;

    protected global::System.Web.UI.WebControls.Label lblRemindTime;

    protected global::System.Web.UI.WebControls.Label lblResult;

    protected global::System.Web.UI.WebControls.Literal ltrPagePanel;

    protected global::System.Web.UI.WebControls.PlaceHolder phAddOrEdit;

    protected global::System.Web.UI.WebControls.PlaceHolder phCheck;

    protected global::System.Web.UI.WebControls.PlaceHolder phManage;

    protected global::System.Web.UI.HtmlControls.HtmlInputButton showClient;

    protected global::System.Web.UI.WebControls.TextBox txtBeginTime;

    protected global::System.Web.UI.WebControls.TextBox txtClientName;

    protected global::System.Web.UI.WebControls.TextBox txtEndTime;

    protected global::System.Web.UI.WebControls.TextBox txtRemindContent;

    protected global::System.Web.UI.WebControls.TextBox txtRemindTime;

    protected global::System.Web.UI.WebControls.TextBox txtSearchClientName;
}
