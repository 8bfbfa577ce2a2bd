/*
 * Shows a pending order's details and builds a Tenpay payment link for it. Page_Load reads
 * OrderFormNum from the request, loads the order with its merchant account and MD5 key, and fills
 * the display fields. It then hands the merchant key and order parameters to PayRequestHandler and
 * renders the resulting URL as a confirm-payment link. The return page later receives the same
 * sp_billno and checks it against the stored order.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Web.Shop.Member;
using MelneNex.Web;
using tenpay;
using System.Web.Profile;

namespace tenpay
{
    public partial class index : MelneNex.Web.Shop.Member.Member
    {
        /// <summary>
        /// Static, so the site configuration row is read once when the class is first used and is
        /// shared by all requests.
        /// </summary>
        protected static DataRow Payconfig = new MelneNex.Common.Config().config;
        public string OrderFormNum = "";
        public DataTable DTOrder;//未支付订单
        protected void Page_Load(object sender, EventArgs e)
        {
            OrderFormNum = MelneNex.Common.Fetch.Get("OrderFormNum");
            if (OrderFormNum == string.Empty) this.WriteErrMsg("", MelneNex.Common.Language.Get("Common/LostParam", "OrderFormNum"), "");
            Shop_Order shoporder = new Shop_Order(conn);
            DTOrder = shoporder.GetTenPayByOrderFormNum(OrderFormNum);
            if (DTOrder.Rows.Count > 0)
            {
                TxtOrderno.Text = DTOrder.Rows[0]["OrderFormNum"].ToString();
                TxtPrice.Text = DTOrder.Rows[0]["MoneyTotal"].ToString();
                TxtQua.Text = DTOrder.Rows[0]["Quantity"].ToString();
                string str = DTOrder.Rows[0]["ProductName"].ToString();

                // The subject is cut to its first 25 characters.
                if (str.Length > 25)
                {
                    TxtSubject.Text = str.Substring(0, 25);
                }
                else
                {
                    TxtSubject.Text = str;
                }
                // A blank remark falls back to fixed promotional text, and a blank delivery name
                // below falls back to 平邮.
                if (DTOrder.Rows[0]["Remark"].ToString() == "")
                {
                    TxtBody.Text = "价格不贵，质量又好,快来抢购哦!";
                }
                else
                {
                    TxtBody.Text = DTOrder.Rows[0]["Remark"].ToString();
                }
                if (DTOrder.Rows[0]["DeliverTypeName"].ToString() == "")
                {
                    Label1.Text = "平邮";
                }
                else
                {
                    Label1.Text = DTOrder.Rows[0]["DeliverTypeName"].ToString();
                }
                TxtPost.Text = DTOrder.Rows[0]["Deliver_TotalPrice"].ToString();
                lblPartentID.Text = DTOrder.Rows[0]["BussinessCount"].ToString();
                lblKey.Text = string.Empty;
            }
            else
            {
                // Response.Redirect ends the response, so the payment code below runs only when an
                // order row exists.
                this.WriteErrMsg("", MelneNex.Common.Language.Get("Common/NotData"), "");
                HttpContext.Current.Response.Redirect("Error.aspx");
            }
            // Converts the order total from yuan to fen; for example, 12.50 becomes 1250.00.
            Decimal bargainor_id = Decimal.Parse(TxtPrice.Text) * 100;
            string BussinesMD5Key = DTOrder.Rows[0]["BussinesMD5Key"].ToString();
            string bargainor_id1 = DTOrder.Rows[0]["BussinessCount"].ToString();//财付通商户号
            string BuyTime = DateTime.Now.ToString("yyyyMMdd");
            string Guidmd5 = DateTime.Now.ToString("HHmmss") + TenpayUtil.BuildRandomStr(4);
            string OrderNum = OrderFormNum;
            // transaction_id joins the merchant number, the date as yyyyMMdd, the time as HHmmss
            // and four random characters.
            string rendom = bargainor_id1 + BuyTime + Guidmd5;
            string SiteUrl = (Payconfig["SiteUrl"].ToString().Contains("http://") || Payconfig["SiteUrl"].ToString().Contains("https://")) ? Payconfig["SiteUrl"].ToString() : "http://" + Payconfig["SiteUrl"].ToString();
            string return_url = SiteUrl + "PayReturn/TenpayApp/return_url.aspx";

            ///创建支付请求对象
            PayRequestHandler reqHandler = new PayRequestHandler(this.Context);

            // The per-merchant MD5 key from the order row is given to the handler before init and
            // before any parameter is set.
            reqHandler.setKey(BussinesMD5Key);
            reqHandler.init();
            reqHandler.setParameter("bargainor_id", bargainor_id1);               //设置回调接口参数中bargainor_id参数
            reqHandler.setParameter("sp_billno", OrderNum);                   //商品合作定单
            reqHandler.setParameter("transaction_id", rendom);    //设置回调接口中的参数transaction_id
            reqHandler.setParameter("return_url", return_url);    //设置回调接口中的参数return_url
            reqHandler.setParameter("desc", "订单号：" + OrderNum);                              //订单描述
            // Removes the ".00" left by the multiplication, so 1250.00 is sent as 1250.
            reqHandler.setParameter("total_fee", bargainor_id.ToString().Replace(".00", ""));   //商品总价格

            ///获取请求带参数的url
            string requestUrl = reqHandler.getRequestURL();
            // The link opens the payment URL in a new window.
            string debuginfo = "<a target=\"_blank\" href=\"" + requestUrl + "\">确认支付</a>";
            lblURL.Text = debuginfo;
        }

        #region Web 窗体设计器生成的代码

        override protected void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {

        }
        #endregion
    }
}
