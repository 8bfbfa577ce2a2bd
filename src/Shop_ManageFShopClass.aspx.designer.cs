public partial class Shop_Member_Shop_ManageFShopClass
{
    protected global::System.Web.UI.WebControls.TextBox TxtF_ShopClassName;

    protected global::System.Web.UI.WebControls.TextBox TxtF_ShopClassRemark;

    protected global::System.Web.UI.WebControls.TextBox TXTPROCLASSID;

    protected global::System.Web.UI.WebControls.Label LabErro;

    protected global::System.Web.UI.WebControls.Label UpdateText;

    protected global::System.Web.UI.WebControls.Button ButADD;

    protected global::System.Web.UI.WebControls.Button ButUpdate;

    protected global::System.Web.UI.WebControls.ObjectDataSource ObjectDataSource1;

    protected global::System.Web.UI.WebControls.GridView GridView1;
}
