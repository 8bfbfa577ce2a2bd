public partial class SeltaRa_Admin_ShopIndexArticleAdd
{
    protected global::System.Web.UI.WebControls.Panel AddTable;

    protected global::System.Web.UI.WebControls.TextBox Add_ShortTitle;

    protected global::System.Web.UI.WebControls.TextBox Add_LongTitle;

    protected global::System.Web.UI.WebControls.DropDownList Add_Channel;

    protected global::System.Web.UI.WebControls.DropDownList Add_ArticleType;

    protected global::System.Web.UI.WebControls.FileUpload Add_FileUpload;

    protected global::System.Web.UI.WebControls.RadioButtonList Add_IsHighDisplay;

    protected global::System.Web.UI.WebControls.DropDownList Add_ClassID;

    protected global::System.Web.UI.WebControls.DropDownList Add_SpecialID;

    protected global::System.Web.UI.WebControls.RadioButtonList Add_LinkType;

    protected global::System.Web.UI.WebControls.TextBox Add_LinkUrl;

    protected global::System.Web.UI.WebControls.RadioButtonList Add_Status;

    protected global::System.Web.UI.WebControls.CheckBox Add_IsTop;

    protected global::System.Web.UI.WebControls.CheckBox Add_IsElite;

    protected global::System.Web.UI.WebControls.TextBox Add_Editor;

    protected global::System.Web.UI.WebControls.TextBox Add_Hits;

    protected global::System.Web.UI.WebControls.TextBox Add_InputTime;

    protected global::System.Web.UI.WebControls.TextBox Add_Validay;

    protected global::System.Web.UI.WebControls.TextBox Add_TemplatePath;

    protected global::System.Web.UI.WebControls.TextBox txtContent;

    protected global::System.Web.UI.WebControls.Panel EditTable;

    protected global::System.Web.UI.WebControls.Label Edit_ArticleID;

    protected global::System.Web.UI.WebControls.TextBox Edit_ShortTitle;

    protected global::System.Web.UI.WebControls.TextBox Edit_LongTitle;

    protected global::System.Web.UI.WebControls.DropDownList Edit_Channel;

    protected global::System.Web.UI.WebControls.DropDownList Edit_ArticleType;

    protected global::System.Web.UI.WebControls.Image IndxeImg;

    protected global::System.Web.UI.WebControls.FileUpload Edit_FileUpload;

    protected global::System.Web.UI.WebControls.RadioButtonList Edit_IsHighDisplay;

    protected global::System.Web.UI.WebControls.DropDownList Edit_ClassID;

    protected global::System.Web.UI.WebControls.DropDownList Edit_SpecialID;

    protected global::System.Web.UI.WebControls.RadioButtonList Edit_LinkType;

    protected global::System.Web.UI.WebControls.TextBox Edit_LinkUrl;

    protected global::System.Web.UI.WebControls.RadioButtonList Edit_Status;

    protected global::System.Web.UI.WebControls.CheckBox Edit_IsTop;

    protected global::System.Web.UI.WebControls.CheckBox Edit_IsElite;

    protected global::System.Web.UI.WebControls.TextBox Edit_Editor;

    protected global::System.Web.UI.WebControls.TextBox Edit_Hits;

    protected global::System.Web.UI.WebControls.TextBox Edit_InputTime;

    protected global::System.Web.UI.WebControls.TextBox Edit_Validay;

    protected global::System.Web.UI.WebControls.TextBox Edit_TemplatePath;

    protected global::System.Web.UI.WebControls.TextBox FCKeditor1;

    protected global::System.Web.UI.WebControls.HyperLink ReturnBack;
}
