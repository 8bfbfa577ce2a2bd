public partial class Member_Shop_GetProduct
{
    protected global::System.Web.UI.WebControls.HiddenField ClassID;

    protected global::System.Web.UI.WebControls.FileUpload FileOfExecl;

    protected global::System.Web.UI.WebControls.DropDownList dDiverType;

    protected global::System.Web.UI.WebControls.DropDownList dspecal;

    protected global::System.Web.UI.WebControls.CheckBoxList dPayType;
}
