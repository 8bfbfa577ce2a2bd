public partial class SeltaRa_Admin_ListComment
{
    protected global::System.Web.UI.WebControls.TextBox TextBox_Content;

    protected global::System.Web.UI.WebControls.DropDownList DropDownList_State;

    protected global::System.Web.UI.WebControls.GridView GridView_Comment;

    protected global::Wuqi.Webdiyer.AspNetPager AspNetPager1;
}
