public partial class Member_ClientRelation_AnnalManage
{
    protected global::System.Web.UI.WebControls.CheckBox ckbNextAnnal;

    protected global::System.Web.UI.WebControls.CheckBox ckbRemindByEmail;

    protected global::System.Web.UI.WebControls.CheckBox ckbRemindBySms;

    protected global::System.Web.UI.WebControls.DropDownList ddlContacter;

    protected global::System.Web.UI.WebControls.DropDownList ddlDate;

    protected global::System.Web.UI.WebControls.DropDownList ddlRelationType;

    protected global::System.Web.UI.WebControls.DropDownList ddlRemindRelationType;

    protected global::System.Web.UI.WebControls.DropDownList ddlRemindTime;

    protected global::System.Web.UI.WebControls.DropDownList ddlSearchRelationType;

    protected global::System.Web.UI.WebControls.GridView gvManage;

    protected global::System.Web.UI.WebControls.HiddenField hfClientID;

    protected global::System.Web.UI.WebControls.HiddenField hfClientName;

    protected global::System.Web.UI.WebControls.HiddenField hfContacterID;

    protected global::System.Web.UI.WebControls.Label lblAddOrEdit;

    protected global::System.Web.UI.WebControls.Label lblAnnalContent;

    protected global::System.Web.UI.WebControls.Label lblClientName;

    protected global::System.Web.UI.WebControls.Label lblContacter;

    protected global::System.Web.UI.WebControls.Label lblInputer;

    protected global::System.Web.UI.WebControls.Label lblRelationTime;

    protected global::System.Web.UI.WebControls.Label lblRelationType;

    protected global::System.Web.UI.WebControls.Literal ltrPagePanel;

    protected global::System.Web.UI.WebControls.PlaceHolder phAddOrEdit;

    protected global::System.Web.UI.WebControls.PlaceHolder phCheck;

    protected global::System.Web.UI.WebControls.PlaceHolder phManage;

    protected global::System.Web.UI.HtmlControls.HtmlInputButton showClient;

    protected global::System.Web.UI.WebControls.TextBox txtAnnalContent;

    protected global::System.Web.UI.WebControls.TextBox txtBeginTime;

    protected global::System.Web.UI.WebControls.TextBox txtClientName;

    protected global::System.Web.UI.WebControls.TextBox txtEndTime;

    protected global::System.Web.UI.WebControls.TextBox txtRelationTime;

    protected global::System.Web.UI.WebControls.TextBox txtRemindContent;

    protected global::System.Web.UI.WebControls.TextBox txtRemindTime;

    protected global::System.Web.UI.WebControls.TextBox txtSearchClientName;
}
