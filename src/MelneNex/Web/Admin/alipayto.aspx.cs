/*
 * Starts an Alipay payment for an online recharge record and sends the payment form back to the
 * browser. It reads the order number from the request and loads the matching HL_PayOnline row,
 * showing an error message when there is none. The merchant partner ID, key and seller account
 * come from the HLShop_PayType row marked Alipay. Fixed options come from AlipayConfig, and the
 * callback URLs from the site config. All of these values go, in a fixed order, into
 * AlipayService, and the HTML that Build_Form returns is written unchanged as the response.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Common;
using MelneNex.Web.Shop.Member;
using MelneNex.Web;

namespace MelneNex.Web.Admin
{
    /// <summary>
    /// 功能：在线充值支付宝付款页面，生成并输出支付宝付款表单
    /// </summary>
    public partial class Admin_Alipay_alipayto : MelneNex.Web.Shop.Member.Member
    {
        /// <summary>
        /// Order number of the current request; each page instance holds its own value.
        /// </summary>
        public string OrderFormNum = "";
        /// <summary>
        /// A static initializer, so the config row is loaded once per application domain and shared
        /// by every request and instance of this page.
        /// </summary>
        protected static System.Data.DataRow Payconfig = (new MelneNex.Common.Config()).config;
        public DataTable DTOrder;

        protected void Page_Load(object sender, EventArgs e)
        {
            OrderFormNum = Fetch.Get("OrderFormNum");
            // Doubling single quotes keeps the order number inside the SQL string literal, so
            // "A'1" becomes "A''1". A null value becomes an empty string.
            string safeOrderFormNum = (OrderFormNum ?? "").Replace("'", "''");
            DataTable _dt = conn.GetDataTable("SELECT * FROM [HL_PayOnline] WHERE [PayNum] = '" + safeOrderFormNum + "'");
            if (_dt.Rows.Count <= 0)
                WriteErrMsg("", Language.Get("Common/NotData"), "");
            // Only the first row returned is read below, so it supplies the partner ID, key and
            // seller account.
            DataTable payTypedt = conn.GetDataTable("SELECT * FROM [HLShop_PayType] where OnlinePay='Alipay'");
            //把请求参数打包成数组
            AlipayClass.AlipayConfig aconfig = new AlipayClass.AlipayConfig();

            //合作伙伴ID
            string partner = payTypedt.Rows[0]["BussinessCount"].ToString();
            //交易安全检验码
            string key = payTypedt.Rows[0]["BussinesMD5Key"].ToString();
            //卖家支付宝帐户
            string seller_email = payTypedt.Rows[0]["PayAccount"].ToString();
            //字符编码格式 目前支持 gb2312 或 utf-8
            string input_charset = aconfig.Input_charset;
            //服务器异步通知页面
            string notify_url = Payconfig["SiteUrl"] + "PayReturn/Admin/Alipay/notify_url.aspx";
            //付款完成后跳转的页面
            string return_url = Payconfig["SiteUrl"] + "PayReturn/Admin/Alipay/return_url.aspx";
            //商品展示地址
            string show_url = aconfig.Show_url;
            
            //签名方式
            string sign_type = aconfig.Sign_type;
            //防钓鱼时间戳
            string anti_phishing_key = "";
            //是否启用防钓鱼
            string anti_phishing = aconfig.Antiphishing;
            string exter_invoke_ip = "";
            //商户订单号
            string out_trade_no = _dt.Rows[0]["PayNum"].ToString();
            //商户网站订单系统中唯一订单号，必填
            //订单名称
            string subject = "在线充值";
            //付款金额
            string total_fee = _dt.Rows[0]["PayMoney"].ToString();
            //订单描述、订单详细、订单备注，显示在支付宝收银台里的“商品描述”里
            string body = "在线充值";
            //支付方式（bankPay 网银直接支付,cartoon卡通支付,directPay余额支付（包含担保交易支付与即时到帐交易支付））
            string paymethod = "directPay";
            //默认网银代号
            string defaultbank = "";
            //支付宝消费者帐号
            string logistics_buyer_account = "";
            // bank_code is fixed to "Alipay", so the test below always picks directPay. The
            // bankPay branch would run only if a bank code were passed here.
            string bank_code = "Alipay";
            //银行代号
            if (bank_code == "Alipay")
            {
                paymethod = "directPay";
            }
            else
            {
                paymethod = "bankPay";
                defaultbank = bank_code;
            }
            //物流费用
            string logistics_fee = "";
            //物流支付方式
            string logistics_payment = "";
            //物流配送方式
            string logistics_type = "";
            string query_timestamp = "";

            // The timestamp is fetched with the partner ID only when the config value is exactly
            // "1". anti_phishing_key stays empty on both paths.
            if (anti_phishing == "1")
            {
                query_timestamp = AlipayClass.AlipayFunction.Query_timestamp(partner); //获取防钓鱼时间戳
                anti_phishing_key = "";

            }

            // The arguments are positional strings and must keep exactly the constructor's
            // parameter order. Swapping two of them still compiles but sends wrong fields.
            AlipayClass.AlipayService ab = new AlipayClass.AlipayService(partner, seller_email, return_url, notify_url, show_url, out_trade_no, subject, body,
                total_fee, paymethod, defaultbank, query_timestamp, anti_phishing_key, exter_invoke_ip, logistics_type, logistics_fee,
                logistics_payment, logistics_buyer_account, key, input_charset, sign_type);

            // The generated form markup is written raw, so the browser receives it as the page
            // content.
            string sHtmlText = ab.Build_Form();
            Response.Write(sHtmlText);
        }
    }
}
