/*
 * These tests drive the site's online payment pages over HTTP and read the results back from the
 * database. Each test builds a fresh unpaid order with UnpaidOrder, then either fetches a request
 * page or sends a notice or answer signed with AliSign or TenSign, and finally checks the order
 * through Paid. Request forms are checked against the seller's keys stored in HLShop_PayType.
 * Alipay notices are accepted only when signed with SiteKey from HL_Config, so signing one with
 * AliKey is how the tests make a notice fail. Query, Line, Inputs and Spans build query strings
 * and pick values out of the returned HTML.
 */
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Online payment: the Alipay and Tenpay requests the site builds and signs, and the
/// signed answers its notify and return pages check. The gateways are stand-ins that answer unpaid;
/// a "paid" answer is only ever the test's own, signed with the key the site keeps.
/// </summary>
public class OnlinePaymentTests
{
    /// <summary>
    /// UnpaidOrder writes these keys into the seller's pay type rows. The Alipay form and the
    /// Tenpay link must be signed with them, and a notice signed with AliKey instead of SiteKey
    /// serves as a wrongly signed one.
    /// </summary>
    const string AliKey = "seller-alipay-key", TenKey = "seller-tenpay-key";

    /// <summary>An unpaid order (130.00 of which 10.00 freight) from a new seller with an Alipay and a Tenpay account to a new signed-in buyer.</summary>
    static (Site buyer, string num, int seller) UnpaidOrder()
    {
        var seller = Goods.Seller();
        int product = Goods.Product(seller, Goods.Unique("付款商品"), 60);
        // Both rows belong to the same seller. The Alipay row carries the seller's account and
        // AliKey, and the Tenpay row has an empty PayAccount with TenKey. The two BussinessCount
        // values reappear as partner and bargainor_id in the forms the site builds.
        Db.Execute("insert into HLShop_PayType(UserID,TypeName,PayType,OnlinePay,PayAccount,BussinessCount,BussinesMD5Key) values" +
            "(@u,'支付宝',1,'Alipay',@a,'2088111122223333',@k),(@u,'财付通',1,'Tenpay','','1200000001',@t)",
            ("u", seller.userId), ("a", seller.name + "@alipay"), ("k", AliKey), ("t", TenKey));
        var buyer = SignedIn.Member();
        // The extra columns give goods 120 plus freight 10 for a total of 130, with PayStatus 0.
        // That is why Paid reads "0.00 0 " before any payment and why the notices carry total_fee
        // 130.00.
        string num = Goods.Order(buyer.userId, buyer.name, seller, product, 0,
            "PayStatus=0,MoneyGoods=120,Deliver_TotalPrice=10,MoneyTotal=130,DeliverTypeName='快递'");
        return (buyer.site, num, seller.userId);
    }

    /// <summary>
    /// The notify and return pages accept only notices signed with this site-wide key.
    /// </summary>
    static string SiteKey => Db.Scalar("select AlipayKey from HL_Config").ToString();

    /// <summary>
    /// Only values are escaped with Uri.EscapeDataString, so Chinese text such as subject survives
    /// the query string. Keys are sent as they are.
    /// </summary>
    static string Query(Dictionary<string, string> p) => string.Join("&", p.Select(kv => kv.Key + "=" + Uri.EscapeDataString(kv.Value)));

    /// <summary>
    /// This drops the left-out keys and every empty value, orders the remaining keys ordinally and
    /// joins them as unescaped key=value pairs. For example, {b=2, a=1, c="", sign=x} with sign
    /// left out gives "a=1&amp;b=2". Ordinal order puts upper-case keys before lower-case ones.
    /// </summary>
    static string Line(IEnumerable<KeyValuePair<string, string>> p, params string[] leaveOut) => string.Join("&",
        p.Where(kv => !leaveOut.Contains(kv.Key) && kv.Value != "").OrderBy(kv => kv.Key, StringComparer.Ordinal).Select(kv => kv.Key + "=" + kv.Value));

    /// <summary>Alipay's signature: lower-case MD5 of the sorted non-empty parameters (sign and sign_type left out) and the key.</summary>
    internal static string AliSign(IEnumerable<KeyValuePair<string, string>> p, string key) => SignedIn.Md5(Line(p, "sign", "sign_type") + key);

    /// <summary>Tenpay's signature: upper-case MD5 of the sorted non-empty parameters (sign left out), "&amp;key=" and the key.</summary>
    static string TenSign(IEnumerable<KeyValuePair<string, string>> p, string key) => SignedIn.Md5(Line(p, "sign") + "&key=" + key).ToUpperInvariant();

    /// <summary>An Alipay notice about the order with that status, signed with the key.</summary>
    static Dictionary<string, string> Notice(string num, string status, string key)
    {
        // A fresh notify_id on every call makes a second Notice for the same order a distinct
        // notice. total_fee is fixed at the order's 130.00.
        var p = new Dictionary<string, string>
        {
            ["notify_id"] = Guid.NewGuid().ToString("N"), ["notify_type"] = "trade_status_sync", ["out_trade_no"] = num,
            ["trade_no"] = "2026" + num, ["trade_status"] = status, ["total_fee"] = "130.00", ["subject"] = "在线充值",
            ["body"] = "在线充值", ["buyer_email"] = "buyer@localhost", ["sign_type"] = "MD5",
        };
        // The sign is added last. It covers sign_type's presence only in that sign_type is
        // excluded from the hashed line.
        p["sign"] = AliSign(p, key);
        return p;
    }

    static async Task<string> Post(string path, Dictionary<string, string> form)
    {
        // A new client per call carries no session cookies, so notices arrive without a signed-in
        // user. The body is returned whatever the status code.
        using var http = new HttpClient();
        var resp = await http.PostAsync(Site.Url + path, new FormUrlEncodedContent(form));
        return await resp.Content.ReadAsStringAsync();
    }

    /// <summary>The order's money received, its PayStatus, and the status of its payment rows.</summary>
    static string Paid(string num) => Db.Scalar("select MoneyReceipt||' '||PayStatus||' '||coalesce((select string_agg(Status,',') from HLShop_PayInfo p " +
        "where p.OrderFormNum=o.OrderFormNum),'') from HLShop_Order o where OrderFormNum=@n", ("n", num)).ToString();

    /// <summary>The page shows these labels with these texts.</summary>
    static void Spans(PageResult page, params (string id, string text)[] labels)
    {
        // The match is on the exact span markup, so extra attributes or different quoting on a
        // label would not match.
        foreach (var (id, text) in labels) Assert.Contains($"<span id=\"{id}\">{text}</span>", page.Html);
    }

    /// <summary>
    /// The pattern needs type, name and value in that order with double quotes, and values are
    /// HTML-decoded. ToDictionary throws ArgumentException if two hidden inputs share a name.
    /// </summary>
    internal static Dictionary<string, string> Inputs(string html) => Regex.Matches(html, "<input type=\"hidden\" name=\"([^\"]+)\" value=\"([^\"]*)\"")
        .ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));

    [Fact]
    public async Task BuyerPaysAnOrderThroughAlipayWithASignedFormToTheSellersAccount()
    {
        var (buyer, num, _) = UnpaidOrder();

        // This TotalPrice matches the order. A later request with 0.01 shows that the page takes
        // the amount from the order.
        var page = await buyer.GetAsync($"/PayReturn/User/Alipay/alipayto.aspx?OrderFormNum={num}&TotalPrice=130.00");

        var f = Inputs(page.Html);
        Assert.Contains("document.forms['alipaysubmit'].submit()", page.Html);
        Assert.Equal("create_direct_pay_by_user", f["service"]);
        Assert.Equal(num, f["out_trade_no"]);
        Assert.Equal("130.00", f["total_fee"]);
        Assert.Equal("在线充值", f["subject"]);
        Assert.Equal("directPay", f["paymethod"]);
        Assert.Equal("2088111122223333", f["partner"]);
        Assert.EndsWith("@alipay", f["seller_email"]);
        Assert.Equal(Site.Url + "/PayReturn/User/Alipay/notify_url.aspx", f["notify_url"]);
        Assert.Equal(Site.Url + "/PayReturn/User/Alipay/return_url.aspx", f["return_url"]);
        // The signature is recomputed with the seller's AliKey over every hidden input, so any
        // added or changed field would break the equality.
        Assert.Equal(AliSign(f, AliKey), f["sign"]);
        // Building the form alone records no payment.
        Assert.Equal("0.00 0 ", Paid(num));
        // the amount is the order's, whatever TotalPrice the address carries
        Assert.Equal("130.00", Inputs((await buyer.GetAsync($"/PayReturn/User/Alipay/alipayto.aspx?OrderFormNum={num}&TotalPrice=0.01")).Html)["total_fee"]);

        // the form goes to the gateway stand-in, which takes no money
        string action = WebUtility.HtmlDecode(Regex.Match(page.Html, "action=\"([^\"]+)\"").Groups[1].Value);
        // The action may be relative, so it is resolved against Site.Url and the same fields are
        // posted to it.
        var gateway = await new HttpClient().PostAsync(new Uri(new Uri(Site.Url), action), new FormUrlEncodedContent(f));
        Assert.Contains("未付款", await gateway.Content.ReadAsStringAsync());
        Assert.Equal("0.00 0 ", Paid(num));
    }

    [Fact]
    public async Task AlipayRequestNeedsTheOrderNumberOfAnOrder()
    {
        var (buyer, _, _) = UnpaidOrder();
        Assert.Equal("缺少参数：OrderFormNum", Goods.Message(await buyer.GetAsync("/PayReturn/User/Alipay/alipayto.aspx?TotalPrice=1")));
        Assert.Equal("没有找到相关数据！", Goods.Message(await buyer.GetAsync("/PayReturn/User/Alipay/alipayto.aspx?OrderFormNum=nosuch&TotalPrice=1")));
        // A new Site has no sign-in, so the page redirects to login before any order lookup.
        // GetNoRedirectAsync keeps the Location header readable.
        var visitor = await new Site().GetNoRedirectAsync("/PayReturn/User/Alipay/alipayto.aspx?OrderFormNum=nosuch");
        Assert.Contains("/Passport/Login.aspx", visitor.Location.ToString());
    }

    [Fact]
    public async Task MemberPaysATopUpThroughAlipayWithASignedForm()
    {
        var (buyer, _, _) = UnpaidOrder();
        string num = Goods.Unique("CZ");
        // The top-up row belongs to UserID 1, not the buyer, and the Admin page finds it by PayNum
        // alone.
        Db.Execute("insert into HL_PayOnline(UserID,UserName,PayNum,eBankID,PayMoney,MoneyTrue) values(1,'m',@n,1,88.50,88.50)", ("n", num));

        var page = await buyer.GetAsync("/PayReturn/Admin/Alipay/alipayto.aspx?OrderFormNum=" + num);

        var f = Inputs(page.Html);
        Assert.Equal(num, f["out_trade_no"]);
        Assert.Equal("88.50", f["total_fee"]);
        Assert.Equal("在线充值", f["subject"]);
        Assert.Equal(Site.Url + "/PayReturn/Admin/Alipay/notify_url.aspx", f["notify_url"]);
        // the account is the first Alipay pay type of any member (the page's query, without an order)
        var first = Db.Scalar("select coalesce(BussinessCount,'')||' '||coalesce(BussinesMD5Key,'') from HLShop_PayType where OnlinePay='Alipay' limit 1").ToString().Split(' ');
        Assert.Equal(first[0], f.GetValueOrDefault("partner", ""));
        Assert.Equal(AliSign(f, first[1]), f["sign"]);
        Assert.Equal("没有找到相关数据！", Goods.Message(await buyer.GetAsync("/PayReturn/Admin/Alipay/alipayto.aspx?OrderFormNum=nosuch")));
    }

    [Fact]
    public async Task AlipayNoticeOfAPaidOrderMarksItPaidAndIsAnsweredSuccess()
    {
        var (_, num, _) = UnpaidOrder();
        // The count is taken beforehand so the check is on growth, unaffected by log rows from
        // other tests.
        int logs = Convert.ToInt32(Db.Scalar("select count(*) from HL_Log where Action='Alipay'"));

        Assert.Equal("success", await Post("/PayReturn/User/Alipay/notify_url.aspx", Notice(num, "TRADE_SUCCESS", SiteKey)));

        Assert.Equal("130.00 1 pay", Paid(num));
        Assert.True(Convert.ToInt32(Db.Scalar("select count(*) from HL_Log where Action='Alipay'")) > logs);
    }

    [Fact]
    public async Task AlipayNoticesThatFailTheCheckChangeNothing()
    {
        var (_, num, _) = UnpaidOrder();
        // Both notify pages get the same checks: a wrong key, a changed amount, and a GET without
        // form fields.
        foreach (string path in new[] { "/PayReturn/User/Alipay/notify_url.aspx", "/notify_url_OrderPay.aspx" })
        {
            // signed with another key, or with a changed amount
            Assert.Equal("fail", await Post(path, Notice(num, "TRADE_SUCCESS", AliKey)));
            var changed = Notice(num, "TRADE_SUCCESS", SiteKey);
            // Changing total_fee after signing makes the hashed line differ from the one behind
            // sign.
            changed["total_fee"] = "0.01";
            Assert.Equal("fail", await Post(path, changed));
            Assert.Equal("无通知参数", (await new Site().GetAsync(path)).Html);
        }
        // a verified notice of an unpaid trade is answered but changes nothing
        Assert.Equal("success", await Post("/notify_url_OrderPay.aspx", Notice(num, "WAIT_BUYER_PAY", SiteKey)));
        Assert.Equal("0.00 0 ", Paid(num));
    }

    [Fact]
    public async Task AlipayNoticeOfAnOrderPaymentMarksItPaid()
    {
        var (_, num, _) = UnpaidOrder();

        Assert.Equal("success", await Post("/notify_url_OrderPay.aspx", Notice(num, "TRADE_FINISHED", SiteKey)));

        Assert.Equal("130.00 1 pay", Paid(num));
        // the notice sent again takes no second payment
        Assert.Equal("success", await Post("/notify_url_OrderPay.aspx", Notice(num, "TRADE_FINISHED", SiteKey)));
        Assert.Equal("130.00 1 pay", Paid(num));
    }

    [Fact]
    public async Task BuyerBackFromAlipayIsShownTheTradeAndTheOrderIsPaid()
    {
        var (_, num, _) = UnpaidOrder();

        // The notice fields travel as a query string to the return page, fetched without sign-in,
        // and the page itself marks the order paid.
        var page = await new Site().GetAsync("/PayReturn/User/Alipay/return_url.aspx?" + Query(Notice(num, "TRADE_SUCCESS", SiteKey)));

        Spans(page, ("lbVerify", "验证成功"), ("lbOut_trade_no", num), ("lbTotal_fee", "130.00"), ("lbTrade_status", "TRADE_SUCCESS"));
        Assert.Equal("130.00 1 pay", Paid(num));
    }

    [Fact]
    public async Task AlipayReturnWithoutParametersOrWithABadSignatureChangesNothing()
    {
        var (_, num, _) = UnpaidOrder();
        var site = new Site();
        Spans(await site.GetAsync("/PayReturn/User/Alipay/return_url.aspx"), ("lbVerify", "无返回参数"));
        Spans(await site.GetAsync("/PayReturn/User/Alipay/return_url.aspx?" + Query(Notice(num, "TRADE_SUCCESS", AliKey))), ("lbVerify", "验证失败"));
        Assert.Equal("0.00 0 ", Paid(num));
    }

    [Fact]
    public async Task SignedInBuyerBackFromAnOrderPaymentGoesToHisOrdersWithTheMoneyHeldForTheSeller()
    {
        var (buyer, num, _) = UnpaidOrder();

        // A signed-in buyer is redirected to his orders. The payment row gets status NotPaySaler
        // here, where the notify pages give "pay".
        var page = await buyer.GetNoRedirectAsync("/return_url_OrderPay.aspx?" + Query(Notice(num, "TRADE_FINISHED", SiteKey)));

        Assert.Equal(Site.Url + "/Member/Shop_BuyManageOrder.aspx", page.Location.ToString());
        Assert.Equal("130.00 1 NotPaySaler", Paid(num));
    }

    [Fact]
    public async Task OrderPaymentReturnShowsWhyNothingWasPaid()
    {
        var (buyer, num, _) = UnpaidOrder();
        Assert.Equal("无返回参数", (await buyer.GetAsync("/return_url_OrderPay.aspx")).Html);
        Assert.Equal("验证失败！", (await buyer.GetAsync("/return_url_OrderPay.aspx?" + Query(Notice(num, "TRADE_FINISHED", AliKey)))).Html);
        // The message puts the received trade_status in front of the failure text.
        Assert.Equal("trade_status=WAIT_BUYER_PAY支付失败！",
            (await buyer.GetAsync("/return_url_OrderPay.aspx?" + Query(Notice(num, "WAIT_BUYER_PAY", SiteKey)))).Html);
        Assert.Equal("0.00 0 ", Paid(num));
    }

    [Fact]
    public async Task AlipaySamplePagesShowTheSiteAndWhatTheyWereGiven()
    {
        string name = Db.Scalar("select SiteName from HL_Config").ToString();
        // The page echoes the query parameters it was given into its HTML.
        var result = await new Site().GetAsync("/PayReturn/User/Alipay/default.aspx?trade_no=T1&out_trade_no=D1&total_fee=5.00&trade_status=TRADE_SUCCESS");
        Assert.Contains("order_no：D1<br/>total_fee：5.00<br/>", result.Html);
        Assert.Contains($">{name}</a>", result.Html);
        var entry = await new Site().GetAsync("/PayReturn/Admin/Alipay/default.aspx");
        Assert.Contains($">{name}</a> 支付宝在线充值", entry.Html);
        Assert.Contains("action=\"alipayto.aspx\"", entry.Html);
    }

    [Fact]
    public async Task BuyerSeesTheOrderAndASignedTenpayLink()
    {
        var (buyer, num, _) = UnpaidOrder();

        var page = await buyer.GetAsync("/PayReturn/TenpayApp/index.aspx?OrderFormNum=" + num);

        Spans(page, ("TxtOrderno", num), ("TxtPrice", "130.00"), ("TxtQua", "2"), ("Label1", "快递"), ("TxtPost", "10.00"), ("lblPartentID", "1200000001"));
        string link = Regex.Match(page.Html, "href=\"([^\"]+)\">确认支付").Groups[1].Value;
        // The link's query is parsed by hand. '+' is turned into a space before unescaping so that
        // form-style encoding decodes correctly.
        var p = new Uri(Site.Url + link).Query.TrimStart('?').Split('&').Select(x => x.Split('='))
            .ToDictionary(x => x[0], x => Uri.UnescapeDataString(x[1].Replace('+', ' ')));
        Assert.Equal(num, p["sp_billno"]);
        // Tenpay amounts are in cents: 130.00 becomes 13000.
        Assert.Equal("13000", p["total_fee"]);
        Assert.Equal("1200000001", p["bargainor_id"]);
        // transaction_id is the bargainor_id, today's date and ten more digits.
        Assert.Matches("^1200000001" + DateTime.Now.ToString("yyyyMMdd") + @"\d{10}$", p["transaction_id"]);
        Assert.Equal(Site.Url + "/PayReturn/TenpayApp/return_url.aspx", p["return_url"]);
        // The link is signed with TenKey from the seller's Tenpay row.
        Assert.Equal(TenSign(p, TenKey), p["sign"]);

        // the gateway stand-in shows the order unpaid
        Assert.Contains("未支付", (await buyer.GetAsync(link)).Html);
        Assert.Equal("0.00 0 ", Paid(num));
    }

    [Fact]
    public async Task TenpayPageNeedsAnOrder()
    {
        var (buyer, _, _) = UnpaidOrder();
        Assert.Equal("缺少参数：OrderFormNum", Goods.Message(await buyer.GetAsync("/PayReturn/TenpayApp/index.aspx")));
        Assert.Equal("没有找到相关数据！", Goods.Message(await buyer.GetAsync("/PayReturn/TenpayApp/index.aspx?OrderFormNum=nosuch")));
        Assert.Contains("付款出错", (await buyer.GetAsync("/PayReturn/TenpayApp/Error.aspx")).Html);
    }

    /// <summary>
    /// The fee is given in cents, for example "13000" for 130.00. date and transaction_id are taken
    /// from the current time, and the sign covers every other field.
    /// </summary>
    static Dictionary<string, string> TenpayAnswer(string num, string payResult, string fee, string key)
    {
        var p = new Dictionary<string, string>
        {
            ["cmdno"] = "1", ["pay_result"] = payResult, ["date"] = DateTime.Now.ToString("yyyyMMdd"), ["bargainor_id"] = "1200000001",
            ["transaction_id"] = "1200000001" + DateTime.Now.ToString("yyyyMMddHHmmss") + "0001", ["sp_billno"] = num, ["total_fee"] = fee, ["fee_type"] = "1",
        };
        p["sign"] = TenSign(p, key);
        return p;
    }

    [Fact]
    public async Task TenpayAnswerOfAPaidOrderMarksItPaidAndShowsTheOrder()
    {
        var (_, num, _) = UnpaidOrder();

        // pay_result "0" with the matching fee and TenKey is accepted, and the page points the
        // buyer at the order.
        var page = await new Site().GetAsync("/PayReturn/TenpayApp/return_url.aspx?" + Query(TenpayAnswer(num, "0", "13000", TenKey)));

        Assert.Contains($"url={Site.Url}/Member/Shop_BuyOrder.aspx?OrderFormNum={num}", page.Html);
        Assert.Equal("130.00 1 pay", Paid(num));
    }

    [Fact]
    public async Task TenpayAnswersThatAreNotPaidOrDoNotMatchChangeNothing()
    {
        var (_, num, _) = UnpaidOrder();
        var site = new Site();
        // Signing with SiteKey fails the signature check. pay_result "1", or a fee of 1 cent that
        // does not match the order, each give the failure message.
        Assert.Equal("认证签名失败", (await site.GetAsync("/PayReturn/TenpayApp/return_url.aspx?" + Query(TenpayAnswer(num, "0", "13000", SiteKey)))).Html);
        Assert.Equal("支付失败", (await site.GetAsync("/PayReturn/TenpayApp/return_url.aspx?" + Query(TenpayAnswer(num, "1", "13000", TenKey)))).Html);
        Assert.Equal("支付失败", (await site.GetAsync("/PayReturn/TenpayApp/return_url.aspx?" + Query(TenpayAnswer(num, "0", "1", TenKey)))).Html);
        Assert.Equal("0.00 0 ", Paid(num));
    }
}
