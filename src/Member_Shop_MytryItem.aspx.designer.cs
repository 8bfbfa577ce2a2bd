public partial class Member_Shop_MytryItem
{
    protected global::System.Web.UI.WebControls.Repeater Repeater1;

    protected global::System.Web.UI.WebControls.Label lbPage;

    protected global::System.Web.UI.WebControls.HiddenField GetTryID;

    protected global::System.Web.UI.WebControls.RadioButtonList CommentLevel;

    protected global::System.Web.UI.WebControls.TextBox ContentBox;
}
