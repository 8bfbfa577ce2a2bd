public partial class SeltaRa_CM_Ad_Update
{
    protected global::System.Web.UI.WebControls.Panel AddTabel;

    protected global::System.Web.UI.WebControls.TextBox txtAdName;

    protected global::System.Web.UI.WebControls.DropDownList ddlLocation;

    protected global::System.Web.UI.WebControls.RadioButtonList rblAddArea;

    protected global::System.Web.UI.WebControls.DropDownList ddlAddProvince;

    protected global::System.Web.UI.WebControls.DropDownList ddlAddCity;

    protected global::System.Web.UI.WebControls.DropDownList ddlAddArea;

    protected global::System.Web.UI.HtmlControls.HtmlInputText txtBeginTime;

    protected global::System.Web.UI.WebControls.TextBox TxtEndTime;

    protected global::System.Web.UI.WebControls.TextBox txtLinkUrl;

    protected global::System.Web.UI.WebControls.TextBox txtLinkTip;

    protected global::System.Web.UI.WebControls.HiddenField ImgUrlAdd;

    protected global::System.Web.UI.WebControls.TextBox txtIntroduce;

    protected global::System.Web.UI.WebControls.CheckBox cbEnable;

    protected global::System.Web.UI.WebControls.Panel UpdateTable;

    protected global::System.Web.UI.WebControls.TextBox UtxtAdName;

    protected global::System.Web.UI.WebControls.DropDownList UddlLocation;

    protected global::System.Web.UI.WebControls.RadioButtonList rblUpdateArea;

    protected global::System.Web.UI.WebControls.DropDownList ddlUpdateProvince;

    protected global::System.Web.UI.WebControls.DropDownList ddlUpdateCity;

    protected global::System.Web.UI.WebControls.DropDownList ddlUpdateArea;

    protected global::System.Web.UI.WebControls.TextBox UtxtBeginDate;

    protected global::System.Web.UI.WebControls.TextBox UtxtEndDate;

    protected global::System.Web.UI.WebControls.TextBox UtxtLinkUrl;

    protected global::System.Web.UI.WebControls.TextBox UtxtLinkTip;

    protected global::System.Web.UI.WebControls.HiddenField ImgUrlUpdate;

    protected global::System.Web.UI.WebControls.Image PrevImg;

    protected global::System.Web.UI.WebControls.TextBox UtxtIntro;

    protected global::System.Web.UI.WebControls.CheckBox UcbEnable;
}
