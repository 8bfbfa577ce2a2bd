public partial class SeltaRa_Admin_Special
{
    protected global::System.Web.UI.WebControls.Panel Panel_List;

    protected global::System.Web.UI.WebControls.GridView GridView1;

    protected global::System.Web.UI.WebControls.TextBox FileSuffix;

    protected global::System.Web.UI.WebControls.Panel Panel_EditADD;

    protected global::System.Web.UI.WebControls.TextBox SpecialName;

    protected global::System.Web.UI.WebControls.TextBox SpecialDir;

    protected global::System.Web.UI.WebControls.DropDownList SkinID;

    protected global::System.Web.UI.WebControls.RadioButtonList RBTOpenType;

    protected global::System.Web.UI.HtmlControls.HtmlInputText MaxPerPage;

    protected global::System.Web.UI.HtmlControls.HtmlTextArea Tips;

    protected global::System.Web.UI.HtmlControls.HtmlTextArea Readme;

    protected global::System.Web.UI.HtmlControls.HtmlInputText SpecialPicUrl;

    protected global::System.Web.UI.WebControls.TextBox Template;

    protected global::System.Web.UI.WebControls.CheckBox CBIsElite;

    protected global::System.Web.UI.WebControls.CheckBox IsVisible;

    protected global::System.Web.UI.WebControls.Button Butadd;

    protected global::System.Web.UI.WebControls.Button ButUpdate;
}
