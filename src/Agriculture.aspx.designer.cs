public partial class Agriculture
{
    protected global::System.Web.UI.WebControls.DataList dlProduct1F;

    protected global::System.Web.UI.WebControls.DataList dlProduct2F;

    protected global::System.Web.UI.WebControls.DataList dlProductHits1;

    protected global::System.Web.UI.WebControls.DataList dlProductHits2;

    protected global::System.Web.UI.WebControls.DataList dlProductHits3;

    protected global::System.Web.UI.WebControls.DataList dlProductHits4;

    protected global::System.Web.UI.WebControls.Repeater repPic;
}
