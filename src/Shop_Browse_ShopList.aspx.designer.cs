public partial class Shop_Browse_ShopList
{
    protected global::System.Web.UI.WebControls.HyperLink alllink;

    protected global::System.Web.UI.WebControls.HyperLink bandshoplink;

    protected global::System.Web.UI.WebControls.HyperLink highshoplink;

    protected global::System.Web.UI.WebControls.Literal ButtonIndex;

    protected global::System.Web.UI.WebControls.DropDownList Sort_Type;

    protected global::System.Web.UI.WebControls.DropDownList F_ProductPlace;

    protected global::System.Web.UI.WebControls.ImageButton Page_20;

    protected global::System.Web.UI.WebControls.ImageButton Page_40;

    protected global::System.Web.UI.WebControls.ImageButton Page_80;

    protected global::System.Web.UI.WebControls.GridView GridView1;

    protected global::System.Web.UI.WebControls.Label CurrentPage;

    protected global::System.Web.UI.WebControls.LinkButton Pre_Page;

    protected global::System.Web.UI.WebControls.PlaceHolder NumberPageHolder;

    protected global::System.Web.UI.WebControls.LinkButton LastPage;

    protected global::System.Web.UI.WebControls.LinkButton Next_Page;

    protected global::System.Web.UI.WebControls.TextBox GoPageNum;

    protected global::System.Web.UI.WebControls.Literal ShopClassListLiteral;

    protected global::System.Web.UI.WebControls.HiddenField H_pageSize;

    protected global::System.Web.UI.WebControls.HiddenField H_pageIndex;

    protected global::System.Web.UI.WebControls.HiddenField H_PageCount;

    protected global::System.Web.UI.WebControls.HiddenField H_OtherType;

    protected global::System.Web.UI.WebControls.HiddenField H_productPlace;

    protected global::System.Web.UI.WebControls.HiddenField H_sortType;

    protected global::System.Web.UI.WebControls.HiddenField H_parentid;
}
