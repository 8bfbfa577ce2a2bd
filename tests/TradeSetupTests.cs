/*
 * Tests the administrator pages for trade setup from end to end. Each test inserts rows straight
 * into the database with SQL `insert … returning`, opens or posts back to an admin page, and then
 * checks two things: the rendered HTML, and the tables, which it reads again to confirm what the
 * page changed or left alone. The small static helpers each insert one kind of row and return its
 * generated id. Lists are filtered by the names or members a test has just inserted, so the
 * asserted totals count only that test's rows. Many steps post back with the HTML of an earlier
 * response, so the order matters: a later action works on the rows that earlier page listed.
 */
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Administrators set up trade: payment types, the shops' delivery types, payments, money
/// movements and invoices, reviews and product comments, product specifications.</summary>
public class TradeSetupTests
{
    /// <summary>
    /// These are the exact message texts that the pages show when an administrator lacks the needed
    /// right, and when a date search has its start after its end. Several sections compare against
    /// them.
    /// </summary>
    const string NoRight = "对不起，您没有此操作的权限！", DateErr = "结束日期不能早于开始日期！";

    /// <summary>The value of the form field with that name.</summary>
    static string Field(string html, string name) =>
        WebUtility.HtmlDecode(Regex.Match(html, $"<input[^>]*name=\"{Regex.Escape(name)}\"[^>]*>").Value is var tag
            ? Regex.Match(tag, "value=\"([^\"]*)\"").Groups[1].Value : "");

    /// <summary>A new member's shop with one product: their ids and the product's name.</summary>
    static (int shop, int product, string name) ShopProduct()
    {
        // The shop is inserted first because the product row needs its ShopID. The tuple returns
        // both generated ids plus the product name, so tests can look for that name on comment
        // pages.
        int shop = M.Int("insert into HLShop_Shop(ShopName,ShopOwnerID) values(@n,@o) returning ShopID", ("n", M.Name("店")), ("o", M.Member().id));
        string name = M.Name("商品");
        return (shop, M.Int("insert into HLShop_Product(ShopID,ProductName) values(@s,@n) returning ProductID", ("s", shop), ("n", name)), name);
    }

    // ---- payment types ----

    [Fact]
    public async Task AdministratorOpensAPaymentTypeAndSeesItsSettings()
    {
        string name = M.Name("支付");
        // a seller's Tenpay: the site's Alipay pages sign with whichever Alipay row they find
        int id = M.Int("insert into HLShop_PayType(UserID,TypeName,PayType,OnlinePay,PayAccount,BussinessCount,payTypeFlag,Discount,IsDisabled,Intro) "
            + "values(@u,@n,0,'Tenpay','pay@shop.test','2088001','key123',9.5,1,'说明') returning TypeID", ("u", M.Member().id), ("n", name));
        // The seeded type has PayType 0, which is an online type. That is why the asserts below
        // expect the online fields filled and no offline block.
        var page = await SignedIn.Admin().GetAsync("/SeltaRa/Admin_PaymentType.aspx?typeID=" + id);

        // Field finds the first input tag whose name attribute matches exactly; the name is
        // regex-escaped, so `$` in control names is safe. It then reads that tag's double-quoted
        // value and HTML-decodes it. With no matching tag, the match value is empty and the value
        // regex fails, so the result is "".
        Assert.Equal(name, Field(page.Html, "TxtPayName"));
        Assert.Equal("pay@shop.test", Field(page.Html, "OnlinePayEmail"));
        Assert.Equal("key123", Field(page.Html, "OnlinePayFlag"));
        // Discount was stored as 9.5 and is shown with two decimals. A mismatch here would mean
        // the box is formatted differently.
        Assert.Equal("9.50", Field(page.Html, "TxtDisCount"));
        Assert.Matches("<option selected=\"selected\" value=\"Tenpay\">", page.Html);
        // The alternation accepts the checked attribute on either side of the name attribute, so
        // the check holds whichever order the markup uses. IsDisabled was seeded as 1.
        Assert.Matches("<input[^>]*checked=\"checked\"[^>]*name=\"ChDisable\"|<input[^>]*name=\"ChDisable\"[^>]*checked", page.Html);
        Assert.DoesNotContain("id=\"downline\"", page.Html);   // offline choices only for an offline type
    }

    /// <summary>
    /// The posted name is empty and the discount 5, but the table row must keep its seeded name and
    /// the column's existing discount. The form only echoes what was typed.
    /// </summary>
    [Fact]
    public async Task SavingAPaymentTypeWritesNothingEvenWithAnEmptyName()
    {
        string name = M.Name("支付");
        // PayType 2 with an OutlinePay value gives an offline type. This is the counterpart to the
        // first test, where the downline block is absent.
        int id = M.Int("insert into HLShop_PayType(UserID,TypeName,PayType,OutlinePay) values(@u,@n,2,'bank') returning TypeID", ("u", M.Member().id), ("n", name));
        var page = await SignedIn.Admin().PostBackAsync("/SeltaRa/Admin_PaymentType.aspx?typeID=" + id, new() { ["TxtPayName"] = "", ["TxtDisCount"] = "5" }, "OnLinePaySubmit");

        Assert.Equal("", Field(page.Html, "TxtPayName"));
        Assert.Contains("id=\"downline\"", page.Html);
        // Discount was never set in the insert, so "0.00" is the table's stored value. It shows
        // the posted 5 was not written.
        Assert.Equal(name + " 0.00", M.Str("select TypeName||' '||Discount from HLShop_PayType where TypeID=@i", ("i", id)));
    }

    // ---- online payment gateways and top-ups ----

    [Fact]
    public async Task AdministratorAddsAGatewayEditsItAndSwitchesIt()
    {
        // Covers the whole gateway lifecycle in one sequence: insert through the add form, edit
        // one field, then toggle the active flag twice. Each step depends on the row found by the
        // step before it.
        string title = M.Name("网银");
        var admin = SignedIn.Admin();
        var page = await admin.PostBackAsync("/SeltaRa/Admin_OnLinePaySeting.aspx?Action=add",
            new() { ["PayTitle"] = title, ["SysStr"] = "tenpay", ["PartnerID"] = "1200", ["PayKey"] = "k1", ["SellerEmail"] = "t@localhost", ["OrderID"] = "9" }, "BtnInsert");
        Assert.Equal("修改成功！", M.Message(page));
        // The row is found by its title plus IsActive=0, UserID=0 and OrderID=9. This pins down
        // that a new gateway starts inactive and unowned, with the posted order number.
        int id = M.Int("select ID from HL_OnlinePaySeting where PayTitle=@t and IsActive=0 and UserID=0 and OrderID=9", ("t", title));

        page = await admin.GetAsync("/SeltaRa/Admin_OnLinePaySeting.aspx?pID=" + id);
        Assert.Contains("value=\"1200\"", page.Html);
        // Only PartnerID is posted. The follow-up query checks that PayKey keeps "k1", so an
        // update must not blank out fields that were left untouched.
        page = await admin.PostBackAsync(page.Html, new() { ["PartnerID"] = "1300" }, "BtnUpdate");
        Assert.Equal("修改成功！", M.Message(page));
        Assert.Equal("1300 k1", M.Str("select PartnerID||' '||PayKey from HL_OnlinePaySeting where ID=@i", ("i", id)));

        var list = await admin.GetAsync("/SeltaRa/Admin_OnLinePaySeting.aspx");
        // The second toggle posts back with the HTML returned by the first toggle, not the
        // original list. The flag therefore goes 0 → 1 → 0, and both states are asserted.
        list = await admin.PostBackAsync(list.Html, null, M.Row(list.Html, title, "lbActive"), "");
        Assert.Equal(1, M.Int("select IsActive from HL_OnlinePaySeting where ID=@i", ("i", id)));
        await admin.PostBackAsync(list.Html, null, M.Row(list.Html, title, "lbActive"), "");
        Assert.Equal(0, M.Int("select IsActive from HL_OnlinePaySeting where ID=@i", ("i", id)));
    }

    [Fact]
    public async Task AGatewayWithoutANameIsNotSaved()
    {
        // A blank title must give the failure message and no row. The row is searched by the
        // unusual PartnerID, because there is no title to look for.
        var page = await SignedIn.Admin().PostBackAsync("/SeltaRa/Admin_OnLinePaySeting.aspx?Action=add", new() { ["PayTitle"] = "", ["PartnerID"] = "无名" }, "BtnInsert");
        Assert.StartsWith("修改失败！", M.Message(page));
        Assert.Equal(0, M.Int("select count(*) from HL_OnlinePaySeting where PartnerID='无名'"));
    }

    /// <summary>
    /// Seeds an unfinished top-up: PayStatus 0, 20 paid and 20 true, eBankID 1. The repair test
    /// relies on these amounts, and the list shows eBankID 1 under the Alipay label.
    /// </summary>
    static int TopUp(int user, string name, string payNum) => M.Int(
        "insert into HL_PayOnline(UserID,UserName,PayNum,eBankID,PayMoney,MoneyTrue,PayStatus) values(@u,@n,@p,1,20,20,0) returning OnlinePayID", ("u", user), ("n", name), ("p", payNum));

    [Fact]
    public async Task AdministratorFindsAnUnfinishedTopUpAndCompletesItByHand()
    {
        var (user, name) = M.Member();
        // The starting balance of 10 makes the repaired total easy to trace: 10 + 20 = 30.
        Db.Execute("update HL_User set Balance=10 where UserID=@u", ("u", user));
        string payNum = M.Name("T");
        int id = TopUp(user, name, payNum);
        var admin = SignedIn.Admin();
        // Filtering by the generated PayNum keeps the count at exactly one row, even though other
        // tests insert top-ups too.
        var list = await admin.GetAsync("/SeltaRa/Admin_PayOnLine.aspx?PayNum=" + payNum);
        Assert.Contains("共 1 记录", list.Html);
        Assert.Contains($"<td>{payNum}</td><td>{name}</td><td>支付宝</td>", list.Html);

        var page = await admin.GetAsync("/SeltaRa/Admin_PayOnLine.aspx?action=repair&ID=" + id);
        Assert.Equal("充值已手动完成，金额已加入会员余额！", M.Message(page));
        // After repair, PayStatus becomes 1 and the balance becomes 30. The account-detail row
        // records the 20 credited as cType 1, along with the new balance and a remark.
        Assert.Equal("1 30.00", M.Str("select (select PayStatus from HL_PayOnline where OnlinePayID=@i)||' '||(select Balance from HL_User where UserID=@u)", ("i", id), ("u", user)));
        Assert.Equal("20.00 1 30.00 支付宝在线充值(手动修复)", M.Str("select cMoney||' '||cType||' '||uBalance||' '||Remark from HL_AccountDetails where UserID=@u", ("u", user)));

        // a finished one is not completed twice
        page = await admin.GetAsync("/SeltaRa/Admin_PayOnLine.aspx?action=repair&ID=" + id);
        // The second repair must only report that the top-up is already done. The balance check
        // confirms the 20 was not credited a second time; it stays 30, not 50.
        Assert.Equal("这笔充值已经完成，无需修复。", M.Message(page));
        Assert.Equal(30, M.Int("select Balance from HL_User where UserID=@u", ("u", user)));
    }

    [Fact]
    public async Task TopUpPagesKeepTheMemberSearched()
    {
        var (user, name) = M.Member();
        // Sixteen top-ups for one member are enough to need a second page, so a next-page link
        // appears.
        for (int i = 0; i < 16; i++) TopUp(user, name, M.Name("T"));
        var admin = SignedIn.Admin();
        var list = await admin.PostBackAsync("/SeltaRa/Admin_PayOnLine.aspx", new() { ["TxtUserName"] = name }, "BtnSelect");
        Assert.Contains("共 16 记录", list.Html);
        // The next-page href is HTML-decoded because `&` is encoded as `&amp;` in the markup. It
        // is a query string that is appended to the page path.
        string next = WebUtility.HtmlDecode(Regex.Match(list.Html, "<a href=\"([^\"]*)\">下一页</a>").Groups[1].Value);
        // The second page still reporting 16 records shows the member search was carried in the
        // link rather than lost.
        Assert.Contains("共 16 记录", (await admin.GetAsync("/SeltaRa/Admin_PayOnLine.aspx" + next)).Html);
    }

    // ---- the shops' delivery types ----

    static int DeliverType(int user, string name) =>
        M.Int("insert into HLShop_DeliverType(UserID,TypeName) values(@u,@n) returning TypeID", ("u", user), ("n", name));

    [Fact]
    public async Task AdministratorFindsAShopsDeliveryTypesSwitchesOneOffAndDeletesIt()
    {
        var (user, userName) = M.Member();
        // Two types for one member let the test check that filtering, disabling and deleting touch
        // only the EMS row and leave the surface-mail row alone.
        int post = DeliverType(user, "平邮" + userName), ems = DeliverType(user, "EMS" + userName);
        var admin = SignedIn.Admin();
        var list = await admin.GetAsync("/SeltaRa/Admin_ShopDeliverType.aspx?userName=" + userName);
        Assert.Contains("共 2 个配送方式", list.Html);

        // TextBox1 carries the member and txtDeliverTypeName a name fragment. "EMS" matches just
        // one of the two rows.
        list = await admin.PostBackAsync(list.Html, new() { ["TextBox1"] = userName, ["txtDeliverTypeName"] = "EMS" }, "btn_cearchType");
        Assert.Contains("共 1 个配送方式", list.Html);
        Assert.Contains("<td>EMS" + userName + "</td>", list.Html);

        // lb_enable on the EMS row sets IsDisabled to 1, and the page then shows the disabled
        // label.
        list = await admin.PostBackAsync(list.Html, null, M.Row(list.Html, "EMS" + userName, "lb_enable"), "");
        Assert.Equal(1, M.Int("select IsDisabled from HLShop_DeliverType where TypeID=@i", ("i", ems)));
        Assert.Contains("已禁用", list.Html);

        // The "cl" link deletes the row. The next two counts prove only the EMS row went and the
        // other type is untouched.
        await admin.PostBackAsync(list.Html, null, M.Row(list.Html, "EMS" + userName, "cl"), "");
        Assert.Equal(0, M.Int("select count(*) from HLShop_DeliverType where TypeID=@i", ("i", ems)));
        Assert.Equal(1, M.Int("select count(*) from HLShop_DeliverType where TypeID=@i", ("i", post)));
    }

    [Fact]
    public async Task DeliveryTypePagesKeepTheNameSearched()
    {
        var (user, userName) = M.Member();
        // Sixteen matching rows plus one non-matching row. The non-matching one must not appear on
        // the second page, which shows the name filter survives paging.
        for (int i = 0; i < 16; i++) DeliverType(user, "快递" + i);
        DeliverType(user, "平邮");
        var admin = SignedIn.Admin();
        var list = await admin.PostBackAsync("/SeltaRa/Admin_ShopDeliverType.aspx", new() { ["TextBox1"] = userName, ["txtDeliverTypeName"] = "快递" }, "btn_cearchType");
        Assert.Contains("共 16 个配送方式", list.Html);

        string next = WebUtility.HtmlDecode(Regex.Match(list.Html, "<a href=\"([^\"]*)\">下一页</a>").Groups[1].Value);
        var second = await admin.GetAsync("/SeltaRa/Admin_ShopDeliverType.aspx" + next);
        Assert.Contains("共 16 个配送方式", second.Html);
        Assert.DoesNotContain("<td>平邮</td>", second.Html);
    }

    [Fact]
    public async Task DeliveryTypesNeedRight31AndATypeGoneMeanwhileIsAParameterError()
    {
        // A page load without right 31 is refused with the shared no-right message.
        var page = await M.AdminWithout(31).GetAsync("/SeltaRa/Admin_ShopDeliverType.aspx");
        Assert.Equal(NoRight, M.Message(page));

        var (user, userName) = M.Member();
        int id = DeliverType(user, "平邮");
        var admin = SignedIn.Admin();
        var list = await admin.GetAsync("/SeltaRa/Admin_ShopDeliverType.aspx?userName=" + userName);
        // The row is deleted after the list was rendered. Posting the stale list's delete link
        // must then report a parameter error instead of acting.
        Db.Execute("delete from HLShop_DeliverType where TypeID=@i", ("i", id));
        page = await admin.PostBackAsync(list.Html, null, M.Row(list.Html, "平邮", "cl"), "");
        Assert.Equal("参数错误！", M.Message(page));
    }

    // ---- payments of orders ----

    static int Payment(string payer, string status, string bank, string paid) => M.Int(
        "insert into HLShop_PayInfo(OrderFormNum,UserName,eBankID,MoneyTrue,Status,PayTime) values(@o,@u,@b,12.5,@s,@t::timestamp) returning PaymentID",
        ("o", M.Name("D")), ("u", payer), ("b", bank), ("s", status), ("t", paid));

    [Fact]
    public async Task AdministratorSearchesPaymentsByPayerAndStatusAndDeletesOne()
    {
        string payer = M.Name("付");
        // One paid AliPay payment and one waiting ShopBank payment for the same payer. The status
        // filter must tell them apart.
        int paid = Payment(payer, "pay", "AliPay", "2024-05-10"), waiting = Payment(payer, "NotPaySaler", "ShopBank", "2024-05-11");
        var admin = SignedIn.Admin();
        // UserType 0 with DropStatus "pay" narrows the search to the payer's paid rows. The paid
        // id then shows in a `value='…'` attribute.
        var list = await admin.PostBackAsync("/SeltaRa/Admin_ShopPayInfoView.aspx", new() { ["TxtUserName"] = payer, ["UserType"] = "0", ["DropStatus"] = "pay" }, "Button1");
        Assert.Contains("共 1 记录", list.Html);
        Assert.Contains($"value='{paid}'", list.Html);

        // The query-string form of the payer search (uname, utype) gives both rows, because no
        // status is given.
        list = await admin.GetAsync($"/SeltaRa/Admin_ShopPayInfoView.aspx?uname={payer}&utype=0");
        Assert.Contains("共 2 记录", list.Html);
        list = await admin.PostBackAsync(list.Html, null, M.Row(list.Html, $"value='{waiting}'", "lbDelete"), "");
        Assert.Contains("共 1 记录", list.Html);
        Assert.Equal(0, M.Int("select count(*) from HLShop_PayInfo where PaymentID=@i", ("i", waiting)));
    }

    [Fact]
    public async Task PaymentsFromAStartDateAloneAndTickedOnesDeleted()
    {
        string payer = M.Name("付");
        // The payments are dated 2024-05-01 and 2024-06-01. A start of 2024-05-20 with no end
        // keeps only the later one.
        int old = Payment(payer, "pay", "AliPay", "2024-05-01"), late = Payment(payer, "pay", "AliPay", "2024-06-01");
        var admin = SignedIn.Admin();
        var list = await admin.GetAsync($"/SeltaRa/Admin_ShopPayInfoView.aspx?begindate=2024-05-20&uname={payer}&utype=0");
        Assert.Contains("共 1 记录", list.Html);
        Assert.Contains($"value='{late}'", list.Html);
        // A start date given as the only search term must still render a list footer rather than
        // fail.
        Assert.Contains("记录 每页", (await admin.GetAsync("/SeltaRa/Admin_ShopPayInfoView.aspx?begindate=2024-05-20")).Html);   // the date as the only search

        // PaymentIDs carries the real id plus a non-numeric "x". The checks after it show the real
        // id is deleted and the other payer row is kept.
        await admin.PostBackAsync(list.Html, new() { ["PaymentIDs"] = late + ",x" }, "Button3");
        Assert.Equal(0, M.Int("select count(*) from HLShop_PayInfo where PaymentID=@i", ("i", late)));
        Assert.Equal(1, M.Int("select count(*) from HLShop_PayInfo where PaymentID=@i", ("i", old)));
    }

    [Fact]
    public async Task PaymentsNeedRight21AndAStartNotAfterTheEnd()
    {
        Assert.Equal(NoRight, M.Message(await M.AdminWithout(21).GetAsync("/SeltaRa/Admin_ShopPayInfoView.aspx")));
        // The start 2024-06-01 comes after the end 2024-05-01, so the search gives the date-order
        // message.
        var page = await SignedIn.Admin().PostBackAsync("/SeltaRa/Admin_ShopPayInfoView.aspx", new() { ["TxtBeginDate"] = "2024-06-01", ["TxtEndDate"] = "2024-05-01" }, "Button1");
        Assert.Equal(DateErr, M.Message(page));
    }

    // ---- members' money movements ----

    static int Movement(int user, decimal money, int type, string at) => M.Int(
        "insert into HL_AccountDetails(UserID,cMoney,cType,uBalance,CreateTime,Remark) values(@u,@m,@t,100,@c::timestamp,'测试') returning ID",
        ("u", user), ("m", money), ("t", type), ("c", at));

    [Fact]
    public async Task AdministratorViewsAMembersIncomeAndDeletesAnEntry()
    {
        var (user, userName) = M.Member();
        // cType 1 is an income of 30 on 05-10, and cType 0 is an outlay of 8 on 05-12. Every row
        // records a balance of 100.
        int income = Movement(user, 30, 1, "2024-05-10"), spent = Movement(user, 8, 0, "2024-05-12");
        var admin = SignedIn.Admin();
        // Dropincome_output "1" selects incomes only, so just the 30.00 entry is listed, under the
        // income label.
        var list = await admin.PostBackAsync("/SeltaRa/Admin_ShopBankrollItemView.aspx", new() { ["TxtUserName"] = userName, ["Dropincome_output"] = "1" }, "BtnSearch");
        Assert.Contains("共 1 记录", list.Html);
        Assert.Matches($"<td>{income}</td><td>{userName}</td><td>收入</td><td>30.00</td>", list.Html);

        // The range 2024-05-11 to 2024-05-12 excludes the 05-10 income and includes the 05-12
        // outlay, which is the one deleted next.
        list = await admin.GetAsync($"/SeltaRa/Admin_ShopBankrollItemView.aspx?un={userName}&bt=2024-05-11&et=2024-05-12");
        Assert.Contains("共 1 记录", list.Html);
        list = await admin.PostBackAsync(list.Html, null, M.Row(list.Html, $"<td>{spent}</td>", "lbDelete"), "");
        Assert.Equal(0, M.Int("select count(*) from HL_AccountDetails where ID=@i", ("i", spent)));
        // After the delete, the returned page counts 0 for the same range, so the list is rebuilt
        // with the search kept.
        Assert.Contains("共 0 记录", list.Html);
    }

    [Fact]
    public async Task MoneyMovementsNeedRight27AndAnEndNotBeforeTheStart()
    {
        Assert.Equal(NoRight, M.Message(await M.AdminWithout(27).GetAsync("/SeltaRa/Admin_ShopBankrollItemView.aspx")));
        // As with payments, a start after the end gives the date-order message.
        var page = await SignedIn.Admin().PostBackAsync("/SeltaRa/Admin_ShopBankrollItemView.aspx", new() { ["TxtBeginDate"] = "2024-06-01", ["TxtEndDate"] = "2024-05-01" }, "BtnSearch");
        Assert.Equal(DateErr, M.Message(page));
    }

    // ---- invoices ----

    static int Invoice(string buyer, int saler, int type) => M.Int(
        "insert into HLShop_InvoiceItem(OrderFormNum,UserName,SalerID,InvoiceType,Invoicetitle,InputTime,InvoiceDate) values(@o,@u,@s,@t,'某公司','2024-05-10 15:30','2024-05-12') returning ID",
        ("o", M.Name("D")), ("u", buyer), ("s", saler), ("t", type));

    [Fact]
    public async Task AdministratorListsInvoiceRequestsOfASellerAndDeletesOne()
    {
        var (saler, salerName) = M.Member();
        string buyer = M.Name("买");
        // InvoiceType 2 is shown as a VAT invoice; type 0 is the other kind. Both share buyer and
        // seller, so only the type filter separates them.
        int vat = Invoice(buyer, saler, 2), local = Invoice(buyer, saler, 0);
        var admin = SignedIn.Admin();
        var list = await admin.PostBackAsync("/SeltaRa/Admin_ShopInvoiceView.aspx", new() { ["TxtUserName"] = buyer, ["DropInvoiceType"] = "2" }, "BtnSearch");
        Assert.Single(Regex.Matches(list.Html, $"<td>{buyer}</td>"));
        // InputTime has a time of 15:30. The second column must contain no colon, which shows that
        // only the date part is rendered.
        Assert.Matches($"<td>[^<]*</td><td>[^<:]+</td><td>增值税发票</td><td>{buyer}</td><td>{salerName}</td>", list.Html);   // the date without its time

        // The seller dropdown set to the seller's id, type -1 and an empty buyer list both
        // requests. They are counted by the seller name in the fifth column and by their delete
        // links.
        list = await admin.PostBackAsync(list.Html, new() { ["DropDownList1"] = saler.ToString(), ["DropInvoiceType"] = "-1", ["TxtUserName"] = "" }, "BtnSearch");
        Assert.Equal(2, Regex.Matches(list.Html, "<td>[^<]*</td><td>[^<]*</td><td>[^<]*</td><td>[^<]*</td><td>" + salerName + "</td>").Count);
        Assert.Equal(2, Regex.Matches(list.Html, "lbDelete_").Count);

        list = await admin.PostBackAsync(list.Html, null, M.Row(list.Html, "<td>增值税发票</td>", "lbDelete"), "");
        Assert.Equal(0, M.Int("select count(*) from HLShop_InvoiceItem where ID=@i", ("i", vat)));
        Assert.Equal(1, M.Int("select count(*) from HLShop_InvoiceItem where ID=@i", ("i", local)));
        // After deleting the VAT row, one row for the buyer remains on the returned page.
        Assert.Single(Regex.Matches(list.Html, $"<td>{buyer}</td>"));
    }

    [Fact]
    public async Task ASellerTypedInIsAddedAnUnknownOneLeftAloneAndInvoicesNeedRight21()
    {
        var admin = SignedIn.Admin();
        // txtSalername triggers its own postback. An unknown name stays in the box, while the
        // seller dropdown stays on the all-sellers option with value 0.
        var list = await admin.PostBackAsync("/SeltaRa/Admin_ShopInvoiceView.aspx", new() { ["txtSalername"] = "无此人" + M.Name("x") }, "txtSalername", "");
        Assert.Matches("name=\"txtSalername\"[^>]*value=\"无此人|value=\"无此人[^\"]*\"[^>]*name=\"txtSalername\"", list.Html);
        Assert.Matches("<option selected=\"selected\" value=\"0\">全部卖家</option>", list.Html);

        // a seller not listed yet is added and chosen: one without requests lists none
        var (saler, salerName) = M.Member();
        // A real member typed in is added to the dropdown as a selected option. Because they have
        // no invoice requests, the empty-list text appears.
        list = await admin.PostBackAsync(list.Html, new() { ["txtSalername"] = salerName }, "txtSalername", "");
        Assert.Matches($"<option selected=\"selected\" value=\"{saler}\">{salerName}</option>", list.Html);
        Assert.Contains("没有发票申请", list.Html);

        Assert.Equal(NoRight, M.Message(await M.AdminWithout(21).GetAsync("/SeltaRa/Admin_ShopInvoiceView.aspx")));
    }

    // ---- reviews after a trade ----

    static int Review(string writer, int reviewed, string reviewedName, int star, int transSize) => M.Int(
        "insert into HLShop_Review(UserName,ReviewerID,ReviewerName,ReviewStar,TransSize,ReviewTitle,ReviewContent,ReviewStatus) values(@u,@r,@n,@s,@t,'标题','内容',1) returning ReviewsID",
        ("u", writer), ("r", reviewed), ("n", reviewedName), ("s", star), ("t", transSize));

    [Fact]
    public async Task AdministratorFindsAReviewAndMarksItIllegal()
    {
        var (saler, salerName) = M.Member();
        string buyer = M.Name("买");
        // ReviewerID and ReviewerName take the seller, and UserName takes the buyer who wrote the
        // review. A star of -1 is listed under the bad-review label.
        int id = Review(buyer, saler, salerName, -1, 0);
        var admin = SignedIn.Admin();
        var list = await admin.PostBackAsync("/SeltaRa/Admin_ShopReviewManage.aspx", new() { ["DetailSearchType"] = "reviewer", ["DetailSearchText"] = buyer }, "DetailSearchButton");
        Assert.Contains("共 1 条评价", list.Html);
        Assert.Contains($"<td>{buyer}</td><td>{salerName}</td><td>差评</td>", list.Html);

        // Ticking the review and pressing the illegal button sets ReviewStatus from 1 to 0, and
        // the page shows the failed-status label.
        list = await admin.PostBackAsync(list.Html, new() { ["chk_select"] = id.ToString() }, "illegalButton");
        Assert.Equal(0, M.Int("select ReviewStatus from HLShop_Review where ReviewsID=@i", ("i", id)));
        Assert.Contains("不合格", list.Html);

        // A query-string search naming the reviewed seller together with a bad-review filter finds
        // the same review.
        list = await admin.GetAsync($"/SeltaRa/Admin_ShopReviewManage.aspx?QSN=buyerbad&DST=review_to&DSN={salerName}");
        Assert.Contains("共 1 条评价", list.Html);
    }

    [Fact]
    public async Task DeletingReviewsWithSubtractTakesTheirRatingsBackFromTheCredit()
    {
        var (saler, salerName) = M.Member();
        var (buyer, buyerName) = M.Member();
        // The starting credits of 5 for the seller and 3 for the buyer make each subtraction
        // visible.
        Db.Execute("update HL_User set SaleCrediet=5 where UserID=@s; update HL_User set BuyCrediet=3 where UserID=@b", ("s", saler), ("b", buyer));
        // TransSize 0 marks a review of the seller and 1 a review of the buyer. Each has star 1,
        // so deleting with Button1 should take 1 from the matching credit: 5 → 4 and 3 → 2.
        int ofSaler = Review(buyerName, saler, salerName, 1, 0), ofBuyer = Review(salerName, buyer, buyerName, 1, 1), plain = Review(buyerName, saler, salerName, 1, 0);
        var admin = SignedIn.Admin();
        await admin.PostBackAsync("/SeltaRa/Admin_ShopReviewManage.aspx", new() { ["chk_select"] = ofSaler + "," + ofBuyer }, "Button1");
        Assert.Equal("4 2", M.Str("select (select SaleCrediet from HL_User where UserID=@s)||' '||(select BuyCrediet from HL_User where UserID=@b)", ("s", saler), ("b", buyer)));
        Assert.Equal(0, M.Int("select count(*) from HLShop_Review where ReviewsID in (@a,@b)", ("a", ofSaler), ("b", ofBuyer)));

        // deleteButton removes the plain review but leaves SaleCrediet at 4. That shows this
        // button does not touch credit.
        await admin.PostBackAsync("/SeltaRa/Admin_ShopReviewManage.aspx", new() { ["chk_select"] = plain.ToString() }, "deleteButton");
        Assert.Equal(0, M.Int("select count(*) from HLShop_Review where ReviewsID=@i", ("i", plain)));
        Assert.Equal(4, M.Int("select SaleCrediet from HL_User where UserID=@s", ("s", saler)));
    }

    [Fact]
    public async Task ReviewsNeedTheReviewRightAndAnEndNotBeforeTheStart()
    {
        // Reviews are gated by right 23. The next line passes start and end dates as BT and ET in
        // the query string.
        Assert.Equal(NoRight, M.Message(await M.AdminWithout(23).GetAsync("/SeltaRa/Admin_ShopReviewManage.aspx")));
        var page = await SignedIn.Admin().GetAsync("/SeltaRa/Admin_ShopReviewManage.aspx?BT=2024-06-01&ET=2024-05-01");
        Assert.Equal(DateErr, M.Message(page));
    }

    // ---- product comments ----

    static int Comment(int shop, int product, string content, int state = 1) => M.Int(
        "insert into HLShop_Comment(UserName,ProductID,ShopID,Level,State,Content) values('评论人',@p,@s,4,@st,@c) returning Id",
        ("p", product), ("s", shop), ("st", state), ("c", content));

    [Fact]
    public async Task AdministratorOpensACommentAndHidesIt()
    {
        var (shop, productID, product) = ShopProduct();
        // Comment defaults to State 1, so there is something to hide. Hiding sets State to 0.
        int id = Comment(shop, productID, "很好用");
        var admin = SignedIn.Admin();
        var page = await admin.GetAsync("/SeltaRa/Admin_EditComment.aspx?Id=" + id);
        Assert.Contains($"<span id=\"Label_ProductName\">{product}</span>", page.Html);
        Assert.Contains("<span id=\"Label_Content\">很好用</span>", page.Html);

        page = await admin.PostBackAsync(page.Html, null, "Button_Hidden");
        Assert.Contains("设为隐藏成功！", M.Message(page));
        Assert.Contains("message success", page.Html);
        Assert.Equal(0, M.Int("select State from HLShop_Comment where Id=@i", ("i", id)));
    }

    [Fact]
    public async Task AdministratorFindsCommentsByTextApprovesTickedOnesAndDeletesOne()
    {
        var (shop, product, _) = ShopProduct();
        string text = M.Name("评");
        // Both comments start at State 0. Their shared generated prefix lets the content search
        // list exactly these two.
        int a = Comment(shop, product, text + "甲", 0), b = Comment(shop, product, text + "乙", 0);
        var admin = SignedIn.Admin();
        var list = await admin.PostBackAsync("/SeltaRa/Admin_ListComment.aspx", new() { ["TextBox_Content"] = text }, "Button_Search");
        Assert.Equal(2, Regex.Matches(list.Html, "<td>" + text).Count);

        // nothing ticked does nothing; the ticked ones are approved
        await admin.PostBackAsync(list.Html, null, "Button_Success");
        // Pressing approve with nothing ticked must leave both rows at 0; max(State) would be 1 if
        // either changed.
        Assert.Equal(0, M.Int("select max(State) from HLShop_Comment where Id in (@a,@b)", ("a", a), ("b", b)));
        // This posts back from the original search page again, now with both ids ticked.
        // sum(State) = 2 means each became 1.
        var done = await admin.PostBackAsync(list.Html, new() { ["id"] = a + "," + b }, "Button_Success");
        Assert.Equal("审核成功！", M.Message(done));
        Assert.Equal(2, M.Int("select sum(State) from HLShop_Comment where Id in (@a,@b)", ("a", a), ("b", b)));

        // Deleting also posts from the original list. Its row for the comment ending in 甲 is still
        // the link to press.
        var deleted = await admin.PostBackAsync(list.Html, null, M.Row(list.Html, text + "甲", "lbDelete"), "");
        Assert.Contains("message success", deleted.Html);
        Assert.Equal(0, M.Int("select count(*) from HLShop_Comment where Id=@i", ("i", a)));
    }

    [Fact]
    public async Task CommentPagesKeepTheTextSearched()
    {
        var (shop, product, _) = ShopProduct();
        string text = M.Name("评");
        // Nine matching comments: the first page shows 8, and the pager argument "2" gives a
        // second page with the remaining 1. This proves the text search is kept across pages.
        for (int i = 0; i < 9; i++) Comment(shop, product, text + i);
        var admin = SignedIn.Admin();
        var list = await admin.PostBackAsync("/SeltaRa/Admin_ListComment.aspx", new() { ["TextBox_Content"] = text }, "Button_Search");
        Assert.Equal(8, Regex.Matches(list.Html, "<td>" + text).Count);

        var second = await admin.PostBackAsync(list.Html, null, "AspNetPager1", "2");
        Assert.Single(Regex.Matches(second.Html, "<td>" + text));
    }

    // ---- product specifications ----

    static int Spec(string name) => M.Int("insert into HLShop_spec(sp_name,sp_sort) values(@n,0) returning sp_id", ("n", name));

    [Fact]
    public async Task AdministratorDeletesASpecificationAndTickedOnes()
    {
        string one = M.Name("规格"), two = M.Name("规格"), three = M.Name("规格");
        int a = Spec(one), b = Spec(two), c = Spec(three);
        // Spec a gets a value row, so deleting a must remove both the spec and its values; the
        // summed count must be 0.
        Db.Execute("insert into HLshop_spec_value(sp_id,sp_value_name) values(@a,'红')", ("a", a));
        var admin = SignedIn.Admin();
        var list = await admin.GetAsync("/Admin/Admin_Specifications.aspx");
        Assert.Contains($"<td>{one}</td>", list.Html);

        var page = await admin.PostBackAsync(list.Html, null, M.Row(list.Html, one, "lbDelete"), "");
        Assert.Equal("删除成功！", M.Message(page));
        Assert.Equal(0, M.Int("select count(*) from HLShop_spec where sp_id=@a", ("a", a)) + M.Int("select count(*) from HLshop_spec_value where sp_id=@a", ("a", a)));

        // BoxOf finds the checkbox whose name ends in itemsbox for a given id, with the attributes
        // in either order. With no match, both groups fail and the key is "".
        string BoxOf(int id) => Regex.Match(list.Html, $"<input[^>]*name=\"([^\"]*itemsbox)\"[^>]*value=\"{id}\"|<input[^>]*value=\"{id}\"[^>]*name=\"([^\"]*itemsbox)\"") is var m
            ? (m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value) : "";
        // Both boxes are ticked by posting each box name with its id, then linkDelete removes the
        // specs b and c together.
        page = await admin.PostBackAsync(list.Html, new() { [BoxOf(b)] = b.ToString(), [BoxOf(c)] = c.ToString() }, "linkDelete", "");
        Assert.Equal("删除成功！", M.Message(page));
        Assert.Equal(0, M.Int("select count(*) from HLShop_spec where sp_id in (@b,@c)", ("b", b), ("c", c)));
    }

    [Fact]
    public async Task ASpecificationPageThatIsNoNumberIsTheFirst()
    {
        var admin = SignedIn.Admin();
        // Rows joins every plain table cell, so two pages compare equal only when they list the
        // same rows in the same order.
        string Rows(PageResult p) => string.Join("|", Regex.Matches(p.Html, "<td>[^<]*</td>").Select(m => m.Value));
        var first = await admin.GetAsync("/Admin/Admin_Specifications.aspx?page=1");
        // A non-numeric page number renders the same rows as page 1, and the previous-page link is
        // an inactive span there.
        var odd = await admin.GetAsync("/Admin/Admin_Specifications.aspx?page=abc");
        Assert.Equal(Rows(first), Rows(odd));
        Assert.Contains("<span>上一页</span>", odd.Html);
        var beyond = await admin.GetAsync("/Admin/Admin_Specifications.aspx?page=999");
        // A page number past the end leaves no previous-page text at all.
        Assert.DoesNotContain("上一页", beyond.Html);
    }

    // ---- product types and their attributes ----

    const string Edit = "/SeltaRa/Admin_ProductAttributesEdit.aspx";

    /// <summary>
    /// Methods "0" and an empty value are the defaults. A row with an empty name is what the later
    /// tests use to make a type exist without any named attribute.
    /// </summary>
    static int Attribute(string type, string name, string methods = "0", string value = "") => M.Int(
        "insert into HLShop_ProductAttributes(Attributes_Type,Attributes_Name,Attributes_Value,Attributes_Methods) values(@t,@n,@v,@m) returning Attributes_ID",
        ("t", type), ("n", name), ("v", value), ("m", methods));

    /// <summary>
    /// Counts link rows between a type name and a spec id. The tests expect 1 or 0.
    /// </summary>
    static int Links(string type, int spec) => M.Int("select count(*) from HLShop_Type_Spec where Attributes_Type=@t and sp_id=@s", ("t", type), ("s", spec));

    [Fact]
    public async Task AdministratorAddsATypeWithASpecificationAndAttributesToIt()
    {
        string type = M.Name("类型");
        var admin = SignedIn.Admin();
        // Repeater1$ctl00$boxs = 1 ticks the first spec checkbox, so the new type is linked to
        // spec 1.
        var page = await admin.PostBackAsync(Edit + "?Model=_AddType", new() { ["TextBox_Type"] = type, ["Repeater1$ctl00$boxs"] = "1" }, "Button_OK");
        Assert.Equal("添加成功！", M.Message(page));
        Assert.Equal(1, Links(type, 1));

        // a value list typed for "手工录入" is dropped; "从列表中选择" opens the box and keeps it
        page = await admin.PostBackAsync(Edit + "?Model=_Add&TypeName=" + Uri.EscapeDataString(type), new() { ["TextBox_Name"] = "产地", ["TextBox_Value"] = "x", ["RadioButtonList_Methods"] = "0", ["RadioButtonList_Select"] = "0" }, "Button_OK");
        Assert.Equal("添加成功！", M.Message(page));
        page = await admin.GetAsync(Edit + "?Model=_Add&TypeName=" + Uri.EscapeDataString(type));
        // Switching Methods to 1 is its own postback. It has to come first, so that the form
        // submitted next carries the list value.
        page = await admin.PostBackAsync(page.Html, new() { ["RadioButtonList_Methods"] = "1" }, "RadioButtonList_Methods", "");
        page = await admin.PostBackAsync(page.Html, new() { ["TextBox_Name"] = "材质", ["TextBox_Value"] = "棉\n麻", ["RadioButtonList_Select"] = "1" }, "Button_OK");
        Assert.Equal("添加成功！", M.Message(page));
        // Rows with an empty name are excluded and rows are ordered by id. This gives the two
        // named attributes in insertion order, and only the list-chosen one keeps its
        // newline-separated values.
        Assert.Equal("产地|0||材质|1|棉\n麻", M.Str("select string_agg(Attributes_Name||'|'||Attributes_Methods||'|'||Attributes_Value, '|' order by Attributes_ID) from HLShop_ProductAttributes where Attributes_Type=@t and Attributes_Name<>''", ("t", type)));

        var list = await admin.GetAsync("/SeltaRa/Admin_ProductAttributes.aspx");
        list = await admin.PostBackAsync(list.Html, new() { ["TextBox_Type"] = type }, "Button_Search");
        // The type list shows 2 for this type, matching the two named attributes.
        Assert.Matches($">{type}</a></td><td>2</td>", list.Html);
    }

    [Fact]
    public async Task TypeAndAttributeFormsRefuseEmptyNamesAndATypeNameTaken()
    {
        string type = M.Name("类型");
        // One row with an empty name is enough for the type name to count as taken in the second
        // check below.
        Attribute(type, "");
        var admin = SignedIn.Admin();
        Assert.Equal("商品类型名称不能为空！", M.Message(await admin.PostBackAsync(Edit + "?Model=_AddType", new() { ["TextBox_Type"] = "" }, "Button_OK")));
        Assert.Equal("该商品类型名称已存在，不能重复！", M.Message(await admin.PostBackAsync(Edit + "?Model=_AddType", new() { ["TextBox_Type"] = type }, "Button_OK")));
        // With TypeName empty in the query string, adding an attribute fails on the missing type
        // before its name is looked at.
        Assert.Equal("商品类型名称不能为空！", M.Message(await admin.PostBackAsync(Edit + "?Model=_Add&TypeName=", new() { ["TextBox_Name"] = "产地" }, "Button_OK")));
        Assert.Equal("商品属性名称不能为空！", M.Message(await admin.PostBackAsync(Edit + "?Model=_Add&TypeName=" + Uri.EscapeDataString(type), new() { ["TextBox_Name"] = "" }, "Button_OK")));
        // Only the seeded empty-named row remains, so none of the refused forms wrote anything.
        Assert.Equal(1, M.Int("select count(*) from HLShop_ProductAttributes where Attributes_Type=@t", ("t", type)));
    }

    [Fact]
    public async Task RenamingATypeKeepsOneLinkForEachSpecificationTicked()
    {
        string type = M.Name("类型"), renamed = M.Name("新类型");
        Attribute(type, "");
        // Links to specs 1 and 2 show up as two ticked boxes on the edit form.
        Db.Execute("insert into HLShop_Type_Spec(Attributes_Type,sp_id) values(@t,1),(@t,2)", ("t", type));
        var admin = SignedIn.Admin();
        var page = await admin.GetAsync(Edit + "?Model=_EditType&Type=" + Uri.EscapeDataString(type));
        Assert.Equal(2, Regex.Matches(page.Html, "type=\"checkbox\" checked=\"checked\"").Count);

        // Posting the second box (ctl01) as null unticks it. After the rename, only spec 1 stays
        // linked, under the new name.
        page = await admin.PostBackAsync(page.Html, new() { ["TextBox_Type"] = renamed, ["Repeater1$ctl01$boxs"] = null }, "Button_OK");
        Assert.Equal("编辑成功！", M.Message(page));
        // The tuple reads as: renamed linked to spec 1, renamed not linked to spec 2, and the old
        // name linked to nothing.
        Assert.Equal((1, 0, 0), (Links(renamed, 1), Links(renamed, 2), Links(type, 1)));
        // The type's attribute row moves to the new name.
        Assert.Equal(1, M.Int("select count(*) from HLShop_ProductAttributes where Attributes_Type=@t", ("t", renamed)));
    }

    [Fact]
    public async Task AdministratorEditsAndDeletesAttributesAndDeletesAType()
    {
        string type = M.Name("类型");
        int id = Attribute(type, "材质", "1", "棉"), other = Attribute(type, "产地");
        Db.Execute("insert into HLShop_Type_Spec(Attributes_Type,sp_id) values(@t,1)", ("t", type));
        var admin = SignedIn.Admin();
        var list = await admin.GetAsync("/SeltaRa/Admin_ProductAttributesList.aspx?Type=" + Uri.EscapeDataString(type));
        // Methods "1" is shown as the choose-from-list label in the attribute list.
        Assert.Contains("<td>材质</td><td>" + type + "</td><td>从列表中选择</td>", list.Html);
        var add = await admin.PostBackAsync(list.Html, null, "LinkButton_Add", "");
        // LinkButton_Add lands on the edit page in add mode. The regex accepts one or more `&`
        // before TypeName, and the type is preselected in the dropdown.
        Assert.Matches("Admin_ProductAttributesEdit.aspx\\?Model=_Add&+TypeName=", add.Url.ToString());
        Assert.Matches($"<option selected=\"selected\" value=\"{type}\">", add.Html);

        var page = await admin.GetAsync(Edit + "?Model=_Edit&Id=" + id);
        // Name and value are both changed. The query checks that both were written to the same
        // row.
        page = await admin.PostBackAsync(page.Html, new() { ["TextBox_Name"] = "面料", ["TextBox_Value"] = "丝" }, "Button_OK");
        Assert.Equal("编辑成功！", M.Message(page));
        Assert.Equal("面料 丝", M.Str("select Attributes_Name||' '||Attributes_Value from HLShop_ProductAttributes where Attributes_ID=@i", ("i", id)));

        page = await admin.PostBackAsync(list.Html, null, M.Row(list.Html, "<td>产地</td>", "lbDelete"), "");
        Assert.Equal("删除成功！", M.Message(page));
        Assert.Equal(0, M.Int("select count(*) from HLShop_ProductAttributes where Attributes_ID=@i", ("i", other)));

        var types = await admin.PostBackAsync("/SeltaRa/Admin_ProductAttributes.aspx", new() { ["TextBox_Type"] = type }, "Button_Search");
        // The type list's edit link opens the form with the type name filled in.
        var edit = await admin.PostBackAsync(types.Html, null, M.Row(types.Html, type, "lbEdit"), "");
        Assert.Equal(type, Field(edit.Html, "TextBox_Type"));
        // Deleting the type must remove its attribute rows and its spec link; the summed count
        // checks both.
        page = await admin.PostBackAsync(types.Html, null, M.Row(types.Html, type, "lbDelete"), "");
        Assert.Equal("删除成功！", M.Message(page));
        Assert.Equal(0, M.Int("select count(*) from HLShop_ProductAttributes where Attributes_Type=@t", ("t", type)) + Links(type, 1));
    }

    // ---- the product editor's shell ----

    [Fact]
    public async Task ProductEditorOpensWithTheProductNumber()
    {
        var admin = SignedIn.Admin();
        // The id from the query string is shown as the product number. A non-numeric id is shown
        // as 0.
        Assert.Contains("商品编号：42", (await admin.GetAsync("/SeltaRa/ProductEdits.aspx?id=42")).Html);
        Assert.Contains("商品编号：0", (await admin.GetAsync("/SeltaRa/ProductEdits.aspx?id=x")).Html);
    }
}
