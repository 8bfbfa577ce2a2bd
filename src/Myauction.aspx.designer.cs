public partial class Member_Shop_MyAuctionProduct
{
    protected global::System.Web.UI.WebControls.Panel RecordPanel;

    protected global::System.Web.UI.WebControls.Panel ListPanel;

    protected global::System.Web.UI.WebControls.GridView GridView1;

    protected global::System.Web.UI.WebControls.GridView GridView2;
}
