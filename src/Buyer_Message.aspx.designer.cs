public partial class Member_Shop_Buyer_Message
{
    protected global::System.Web.UI.WebControls.ObjectDataSource ObjectDataSource1;

    protected global::System.Web.UI.WebControls.Panel PnlGvList;

    protected global::System.Web.UI.WebControls.Panel pnlRendMessage;

    protected global::System.Web.UI.WebControls.Panel readPanel;

    protected global::System.Web.UI.WebControls.Panel SendPanel;

    protected global::System.Web.UI.WebControls.Literal ltrReadSenderName;

    protected global::System.Web.UI.WebControls.Literal ltrReadContent;

    protected global::System.Web.UI.WebControls.Literal ltrSendName;

    protected global::System.Web.UI.WebControls.TextBox txtContent;

    protected global::System.Web.UI.WebControls.GridView GridView1;
}
