/*
 * Handles the buyer's return from Tenpay. It looks up the order named by sp_billno and verifies
 * the response signature with that order's merchant key. The order is marked paid only when the
 * signature holds, pay_result is 0, and the returned order number and fee match the stored order.
 * On success it redirects to the member's order page; otherwise it writes a failure message.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using MelneNex.Common;
using MelneNex.Web;
using MelneNex.Data.Bll;
using MelneNex.Data;
using System.Web.Profile;
using tenpay;

namespace tenpay
{
    public partial class return_url : System.Web.UI.Page
    {
        protected static DataRow Payconfig = new MelneNex.Common.Config().config;
        protected void Page_Load(object sender, EventArgs e)
        {
            string OrderFormnum = Request.QueryString["sp_billno"];
            Conn conn = new Conn();
            Shop_Order order = new Shop_Order(conn);
            // The order must exist, because the first row is read directly.
            DataTable dt = order.GetTenPayByOrderFormNum(OrderFormnum);
            string orderformnum = dt.Rows[0]["OrderFormNum"].ToString();
            string BussinesMD5Key = dt.Rows[0]["BussinesMD5Key"].ToString();
            //创建PayResponseHandler实例
            PayResponseHandler resHandler = new PayResponseHandler(this.Context);

            // The key comes from the order row, so each merchant's responses are checked with that
            // merchant's own key.
            resHandler.setKey(BussinesMD5Key);

            //判断签名
            if (resHandler.isTenpaySign())
            {
                //商户订单号
                string out_trade_no = resHandler.getParameter("sp_billno");
                string total_fee = resHandler.getParameter("total_fee");
                //支付结果
                string trade_state = resHandler.getParameter("pay_result");

                //核对订单号与支付金额（分）
                decimal paidFee;
                // total_fee is in fen and is compared with MoneyTotal times 100. Decimal equality
                // ignores scale, so a returned "1250" matches a stored 12.50.
                bool orderMatched = string.Equals(out_trade_no, orderformnum, StringComparison.Ordinal)
                    && decimal.TryParse(total_fee, out paidFee)
                    && paidFee == Convert.ToDecimal(dt.Rows[0]["MoneyTotal"]) * 100;

                if ("0".Equals(trade_state) && orderMatched)
                { //即时到账
                    //“即时到账”付款成功

                    OrderAction oa = new OrderAction(conn);
                    // Marks the order as paid through OrderAction before redirecting.
                    oa.PayReturn(orderformnum, "Pay");
                    // Uses the same SiteUrl scheme handling as the payment request page.
                    string siteurl = (Payconfig["SiteUrl"].ToString().Contains("http://") || Payconfig["SiteUrl"].ToString().Contains("https://")) ? Payconfig["SiteUrl"].ToString() : "http://" + Payconfig["SiteUrl"].ToString();
                    resHandler.doShow(siteurl + "Member/Shop_BuyOrder.aspx?OrderFormNum=" + orderformnum);
                }
                else
                {
                    Response.Write("支付失败");
                }
            }
            else
            {
                Response.Write("认证签名失败");
            }
        }

        #region Web 窗体设计器生成的代码

        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>

        private void InitializeComponent()
        {

        }
        #endregion

    }
}
