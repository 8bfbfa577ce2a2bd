public partial class Member_Credit
{
    protected global::System.Web.UI.WebControls.CheckBox CheckNotName;

    protected global::System.Web.UI.WebControls.FileUpload FileUpload1;

    protected global::System.Web.UI.WebControls.HiddenField HiProductName;

    protected global::System.Web.UI.WebControls.HiddenField hfCommentPicture;

    protected global::System.Web.UI.WebControls.RadioButtonList RBLCommentType;

    protected global::System.Web.UI.WebControls.RadioButton RadioOk;

    protected global::System.Web.UI.WebControls.RadioButton Radiobad;

    protected global::System.Web.UI.WebControls.RadioButton Radionormal;

    protected global::System.Web.UI.WebControls.Repeater Repeater1;

    protected global::System.Web.UI.HtmlControls.HtmlImage headImg;

    protected global::System.Web.UI.WebControls.Label lbWho;

    protected global::System.Web.UI.WebControls.Literal ltrBuy;

    protected global::System.Web.UI.WebControls.Literal ltrshop;

    protected global::System.Web.UI.WebControls.TextBox txtCommentBox;

    protected global::System.Web.UI.WebControls.TextBox txtCommentPicture;

    protected global::System.Web.UI.WebControls.TextBox txtCommentVideo;
}
