public partial class Member_ClientRelation_ServiceManage
{
    protected global::System.Web.UI.WebControls.DropDownList ddlContacter;

    protected global::System.Web.UI.WebControls.DropDownList ddlDate;

    protected global::System.Web.UI.WebControls.DropDownList ddlSearchServiceMode;

    protected global::System.Web.UI.WebControls.DropDownList ddlSearchServiceResult;

    protected global::System.Web.UI.WebControls.DropDownList ddlSearchServiceType;

    protected global::System.Web.UI.WebControls.DropDownList ddlServiceMode;

    protected global::System.Web.UI.WebControls.DropDownList ddlServiceResult;

    protected global::System.Web.UI.WebControls.DropDownList ddlServiceType;

    protected global::System.Web.UI.WebControls.DropDownList ddlTakeTime;

    protected global::System.Web.UI.WebControls.GridView gvManage;

    protected global::System.Web.UI.WebControls.HiddenField hfClientName;

    protected global::System.Web.UI.WebControls.HiddenField hfContacterID;

    protected global::System.Web.UI.WebControls.Label lblAddOrEdit;

    protected global::System.Web.UI.WebControls.Label lblClientName;

    protected global::System.Web.UI.WebControls.Label lblContacter;

    protected global::System.Web.UI.WebControls.Label lblInputer;

    protected global::System.Web.UI.WebControls.Label lblRemark;

    protected global::System.Web.UI.WebControls.Label lblServiceContent;

    protected global::System.Web.UI.WebControls.Label lblServiceMode;

    protected global::System.Web.UI.WebControls.Label lblServiceResult;

    protected global::System.Web.UI.WebControls.Label lblServiceTime;

    protected global::System.Web.UI.WebControls.Label lblServiceTitle;

    protected global::System.Web.UI.WebControls.Label lblServiceType;

    protected global::System.Web.UI.WebControls.Label lblTakeTime;

    protected global::System.Web.UI.WebControls.Literal ltrPagePanel;

    protected global::System.Web.UI.WebControls.PlaceHolder phAddOrEdit;

    protected global::System.Web.UI.WebControls.PlaceHolder phCheck;

    protected global::System.Web.UI.WebControls.PlaceHolder phManage;

    protected global::System.Web.UI.HtmlControls.HtmlInputButton showClient;

    protected global::System.Web.UI.WebControls.TextBox txtBeginTime;

    protected global::System.Web.UI.WebControls.TextBox txtClientName;

    protected global::System.Web.UI.WebControls.TextBox txtEndTime;

    protected global::System.Web.UI.WebControls.TextBox txtRemark;

    protected global::System.Web.UI.WebControls.TextBox txtSearchClientName;

    protected global::System.Web.UI.WebControls.TextBox txtSearchServiceTitle;

    protected global::System.Web.UI.WebControls.TextBox txtServiceContent;

    protected global::System.Web.UI.WebControls.TextBox txtServiceTime;

    protected global::System.Web.UI.WebControls.TextBox txtServiceTitle;
}
