/*
 * Seeds rows for the stock and accounts tests and exercises the member-side pages. The static Jxc
 * class inserts products, orders, stock documents with their lines, and vouchers with their
 * entries. Each insert returns the new id so later helpers can hang rows on it, and Jxc also reads
 * labels and messages out of page HTML. JxcTests and JxcOrderTests sign in members, most in the
 * Keeper group, seed rows through Jxc, and drive pages by GET and postback. They then check the
 * returned HTML and the stored rows. Jxc.Name gives every number and name a run stamp and counter,
 * which keeps each test's rows apart in the shared database.
 */
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Rows for the stock and accounts (JXC) tests: members, products, orders, stock documents, vouchers.</summary>
static class Jxc
{
    /// <summary>
    /// The last eight digits of the clock ticks when the type loads; every name made in this run
    /// shares it.
    /// </summary>
    public static readonly string Stamp = DateTime.Now.Ticks.ToString()[^8..];
    static int seq;
    /// <summary>
    /// Interlocked.Increment keeps the counter correct when tests run at once, so no two calls get
    /// the same count. Name("BS") gives BS, then the stamp, then the next count. Tests that check
    /// left(InfoNumber,2) rely on the head staying in front.
    /// </summary>
    public static string Name(string head) => head + Stamp + Interlocked.Increment(ref seq);

    /// <summary>A member group with the finance and stock powers (named as the menu and the pages check them).</summary>
    public static readonly int Keeper = Convert.ToInt32(Db.Scalar(
        "insert into HL_Group(GroupName,GroupPower) values(@n,'showsaler,financemanage,stockmanage,Stock') returning GroupID", ("n", Name("账"))));

    /// <summary>
    /// Inserts a product with a fresh ProductNum from Name("SN") and the unit 件, then returns its
    /// id. When set is given, it is applied as raw SQL assignments in a second update, for example
    /// "ProductType=2" or "AlarmNum=5,EnableSale=0".
    /// </summary>
    public static int Product(int saler, string name, decimal price, int stocks, string set = "")
    {
        int id = Convert.ToInt32(Db.Scalar("insert into HLShop_Product(ProductName,SalerID,StandPrice,Stocks,ProductNum,PUnit) values(@n,@s,@p,@k,@g,'件') returning ProductID",
            ("n", name), ("s", saler), ("p", price), ("k", stocks), ("g", Name("SN"))));
        if (set != "") Db.Execute($"update HLShop_Product set {set} where ProductID={id}");
        return id;
    }

    /// <summary>
    /// Inserts an order with Status 1 and TradeType 1. Its MoneyTotal is the sum of goods, delivery
    /// and invoice, computed in SQL: 200, 10 and 5 give 215.
    /// </summary>
    public static int Order(int saler, string buyer, decimal goods, decimal deliver, decimal invoice) => Convert.ToInt32(Db.Scalar(
        "insert into HLShop_Order(OrderFormNum,SalerID,BuyerName,Status,MoneyGoods,Deliver_TotalPrice,Invoice_TotalPrice,MoneyTotal,TradeType) " +
        "values(@num,@s,@b,1,@g,@d,@i,@g+@d+@i,1) returning OrderFormID",
        ("num", Name("D")), ("s", saler), ("b", buyer), ("g", goods), ("d", deliver), ("i", invoice)));

    /// <summary>A stock document; `set` sets more columns (e.g. "ReceiptDate='2024-05-10'").</summary>
    public static int Doc(int owner, int order, string type, string number, decimal receipt = 0, decimal already = 0, decimal fee = 0, int status = 3, string set = "")
    {
        // Stock date and receipt date are both set to getdate() at insert, so each document is
        // dated now unless set overrides it; status defaults to 3 and the inputer is a fixed name.
        int id = Convert.ToInt32(Db.Scalar("insert into HLJXC_StockInfoOrder(InfoNumber,OrderID,StockOrderType,StockStatus,Fee,ReceiptMoney,AlreadyReceiptMoney,Inputer,OwnerID,StockDate,ReceiptDate) " +
            "values(@n,@o,@t,@st,@f,@r,@a,'录入员',@w,getdate(),getdate()) returning InfoOrderID",
            ("n", number), ("o", order), ("t", type), ("st", status), ("f", fee), ("r", receipt), ("a", already), ("w", owner)));
        // set is pasted into the update as SQL text, so callers pass whole assignments such as
        // StockDate='2001-01-01'.
        if (set != "") Db.Execute($"update HLJXC_StockInfoOrder set {set} where InfoOrderID={id}");
        return id;
    }

    /// <summary>
    /// Adds one line to a document. Count and price are stored as given, and the pages decide
    /// whether a line counts in or out.
    /// </summary>
    public static void Line(int doc, int product, int count, decimal price) => Db.Execute(
        "insert into HLJXC_StockItemOrder(InfoOrderID,ProductID,StockCount,Price) values(@d,@p,@c,@pr)", ("d", doc), ("p", product), ("c", count), ("pr", price));

    /// <summary>
    /// date is cast to timestamp in SQL. stockOrder 0 ties the voucher to no document; a document
    /// id makes that document count as vouched, which blocks its deletion and hides it from the
    /// document picker.
    /// </summary>
    public static int Voucher(int owner, string number, string date = "2024-05-10", int stockOrder = 0) => Convert.ToInt32(Db.Scalar(
        "insert into HLJXC_AccountAoucher(AccountANumber,StockOrderID,OwnerID,InputDate,Inputer) values(@n,@s,@o,@d::timestamp,'录入员') returning AccountAoucherID",
        ("n", number), ("s", stockOrder), ("o", owner), ("d", date)));

    /// <summary>
    /// The subject id is found by name with limit 1 and no order, so a name shared by several
    /// subjects takes whichever row the database returns first. Every entry gets the same fixed
    /// explanation text.
    /// </summary>
    public static void Entry(int voucher, string subject, decimal borrow, decimal loan) => Db.Execute(
        "insert into HLJXC_AccountAoucherItem(AccountAoucherID,AAItemAccountSID,AAItemExplain,BorrowPrice,LoanPrice) " +
        "values(@v,(select AccountSubjectID from HLJXC_AccountSubject where AccountSName=@s limit 1),'销售出库单',@b,@l)",
        ("v", voucher), ("s", subject), ("b", borrow), ("l", loan));

    /// <summary>
    /// Takes the lowest AccountSubjectID with that name; order by 1 sorts on the selected id.
    /// </summary>
    public static int Subject(string name) => Convert.ToInt32(Db.Scalar("select AccountSubjectID from HLJXC_AccountSubject where AccountSName=@n order by 1 limit 1", ("n", name)));

    /// <summary>
    /// Looks up a stock type id by its name, as the loss and overflow forms expect it in
    /// ddlStockTypeStatue.
    /// </summary>
    public static int StockType(string name) => Convert.ToInt32(Db.Scalar("select StockTypeID from HLJXC_StockType where StockTypeName=@n", ("n", name)));

    /// <summary>
    /// Returns the text of the page's &lt;p id="message"&gt; up to its first tag, or an empty
    /// string when the page has no such paragraph.
    /// </summary>
    public static string Message(PageResult page) => Regex.Match(page.Html, "<p id=\"message\">([^<]*)").Groups[1].Value;

    /// <summary>The text of the label or cell with that id ending (e.g. "lblTotalMoney").</summary>
    public static string Label(string html, string id) => Regex.Match(html, "id=\"[^\"]*" + id + "\"[^>]*>([^<]*)<").Groups[1].Value;

    /// <summary>
    /// The refusal text the pages show to a user without the needed right; tests compare messages
    /// against it.
    /// </summary>
    public const string NoRight = "对不起，您没有此操作的权限！";
    /// <summary>
    /// The text the pages show when the end date is before the begin date.
    /// </summary>
    public const string DateTimeErr = "结束日期不能早于开始日期！";
}

/// <summary>Shop owners keep stock and accounts: voucher lines by subject, sales stock-out documents,
/// receivables, loss and overflow documents, restocking, the payables and profit pages, and shoppers booking an arrival notice.</summary>
public class JxcTests
{
    static string Name(string head) => Jxc.Name(head);

    // ---- voucher lines by subject ----

    [Fact]
    public async Task MemberSeesTheirVoucherLinesOfThisMonthBySubjectWithTotals()
    {
        // There are two Keeper members, and only the signed-in one's vouchers may count.
        var (site, me, _) = SignedIn.Member(Jxc.Keeper);
        var (_, other, _) = SignedIn.Member(Jxc.Keeper);
        // This month's voucher debits 218 to 应收账款 against credits of 200 and 18, so debits and
        // credits both total 218 and the balance is 0.00. The 2001 voucher of 999 is outside this
        // month, and the 777 belongs to the other member.
        int v = Jxc.Voucher(me, Name("JZPZ"), DateTime.Now.ToString("yyyy-MM-dd"));
        Jxc.Entry(v, "应收账款", 218, 0);
        Jxc.Entry(v, "商品销售收入", 0, 200);
        Jxc.Entry(v, "运输费", 0, 18);
        Jxc.Entry(Jxc.Voucher(me, Name("JZPZ"), "2001-01-05"), "应收账款", 999, 0);
        Jxc.Entry(Jxc.Voucher(other, Name("JZPZ"), DateTime.Now.ToString("yyyy-MM-dd")), "应收账款", 777, 0);

        var page = await site.GetAsync("/Member/JXC/AccountSubjectDetail.aspx");
        Assert.Equal("218.00", Jxc.Label(page.Html, "lblTotalBorrowPrice"));
        Assert.Equal("218.00", Jxc.Label(page.Html, "lblTotalLoanPrice"));
        Assert.Equal("0.00", Jxc.Label(page.Html, "lblTotalMoney"));
        Assert.DoesNotContain("999.00", page.Html);
        Assert.DoesNotContain("777.00", page.Html);

        // With only 应收账款 chosen, the one line shows 借 and the total is its 218 on the 借 side; the
        // 200 credit line drops out.
        page = await site.PostBackAsync(page.Html, new() { ["ddlSubject"] = Jxc.Subject("应收账款").ToString() }, "btnSearch");
        Assert.Matches("lblLend_0\">借<", page.Html);
        Assert.Equal("218.00", Jxc.Label(page.Html, "lblTotalMoney"));
        Assert.Equal("借", Jxc.Label(page.Html, "lblTotalLend"));
        Assert.DoesNotContain("200.00", page.Html);
    }

    [Fact]
    public async Task VoucherLinesNeedTheFinancePowerAndABeginDateNotAfterTheEnd()
    {
        // A member of group 1 is refused both by GET and by PostBackFormOfAsync with a group-2
        // member's site passed in.
        var (plain, _, _) = SignedIn.Member(1);
        Assert.Contains(Jxc.NoRight, Jxc.Message(await plain.GetAsync("/Member/JXC/AccountSubjectDetail.aspx")));
        Assert.Contains(Jxc.NoRight, Jxc.Message(await plain.PostBackFormOfAsync(SignedIn.Member(2).site, "/Member/JXC/AccountSubjectDetail.aspx", null, null)));

        // A Keeper passes the right check but is stopped by the date-order check.
        var (site, _, _) = SignedIn.Member(Jxc.Keeper);
        var page = await site.PostBackAsync("/Member/JXC/AccountSubjectDetail.aspx",
            new() { ["txtSearchBeginDate"] = "2024-05-02", ["txtSearchEndDate"] = "2024-05-01" }, "btnSearch");
        Assert.Equal(Jxc.DateTimeErr, Jxc.Message(page));
    }

    // ---- sales stock-out documents ----

    [Fact]
    public async Task SellerSearchesTheirSalesStockOutDocumentsWithPageTotals()
    {
        var (site, me, _) = SignedIn.Member(Jxc.Keeper);
        var (_, other, _) = SignedIn.Member(Jxc.Keeper);
        // a and b belong to the signed-in member and theirs to the other one.
        string a = Name("XSCKDA"), b = Name("XSCKDB"), theirs = Name("XSCKDC");
        // a asks 218 with 100 received and a fee of 3; b asks 50, all received, with no fee.
        Jxc.Doc(me, Jxc.Order(me, "买家甲", 200, 10, 5), "outSell", a, 218, 100, 3);
        Jxc.Doc(me, Jxc.Order(me, "买家乙", 50, 0, 0), "outSell", b, 50, 50, 0);
        Jxc.Doc(other, Jxc.Order(other, "买家丙", 80, 0, 0), "outSell", theirs, 80, 0, 0);

        var page = await site.GetAsync("/Member/JXC/StockOrderSaleSearch.aspx");
        Assert.Contains(a, page.Html);
        Assert.Contains(b, page.Html);
        Assert.DoesNotContain(theirs, page.Html);
        // The footer sums receipt money over the member's rows only: 218 + 50 = 268.00.
        Assert.Equal("268.00", Jxc.Label(page.Html, "lblFootTotalReceiptMoney"));

        // Searching by a's number leaves one row, so the footers show its own fee of 3.00 and
        // received amount of 100.00.
        page = await site.PostBackAsync(page.Html, new() { ["txtSearchInfoNumber"] = a }, "btnSearch");
        Assert.DoesNotContain(b, page.Html);
        Assert.Equal("3.00", Jxc.Label(page.Html, "lblFootTotalFee"));
        Assert.Equal("100.00", Jxc.Label(page.Html, "lblFootTotalAlreadyReceiptMoney"));
    }

    [Fact]
    public async Task SellerOpensADocumentWithItsLinesAndChangesItsDeadlineAndRemark()
    {
        var (site, me, _) = SignedIn.Member(Jxc.Keeper);
        int product = Jxc.Product(me, Name("鞋"), 100, 10);
        int doc = Jxc.Doc(me, Jxc.Order(me, "买家甲", 200, 10, 5), "outSell", Name("XSCKD"), 218, 100, 3);
        // One line of 2 at 100 gives an item money of 200.00 in the document view.
        Jxc.Line(doc, product, 2, 100);

        var page = await site.GetAsync("/Member/JXC/StockOrderSaleSearch.aspx?action=checkinfo&infoOrderID=" + doc);
        Assert.Equal("买家甲", Jxc.Label(page.Html, "lblBuyerName"));
        Assert.Equal("200.00", Jxc.Label(page.Html, "lblItemMoney_0"));
        // The check view keeps the inputer box in the page but hides it with display:none.
        Assert.Contains("display:none", Regex.Match(page.Html, "<input[^>]*id=\"txtInputer\"[^>]*>").Value);

        // The edit action saves the inputer, receipt deadline and remark from the form, which the
        // query after it reads back.
        page = await site.PostBackAsync("/Member/JXC/StockOrderSaleSearch.aspx?action=editinfo&infoOrderID=" + doc,
            new() { ["txtInputer"] = "张三", ["txtReceiptEndDate"] = "2030-01-31", ["txtRemarks"] = "已对账" }, "btnSave");
        Assert.Equal("修改销售出库单信息成功！", Jxc.Message(page));
        Assert.Equal("张三 2030-01-31 已对账", Db.Scalar("select Inputer||' '||to_char(ReceiptEndDate,'YYYY-MM-DD')||' '||Remark from HLJXC_StockInfoOrder where InfoOrderID=" + doc));

        // an empty deadline (the form allows it) keeps the one stored
        page = await site.PostBackAsync("/Member/JXC/StockOrderSaleSearch.aspx?action=editinfo&infoOrderID=" + doc,
            new() { ["txtReceiptEndDate"] = "", ["txtRemarks"] = "再对账" }, "btnSave");
        Assert.Equal("修改销售出库单信息成功！", Jxc.Message(page));
        Assert.Equal("2030-01-31 再对账", Db.Scalar("select to_char(ReceiptEndDate,'YYYY-MM-DD')||' '||Remark from HLJXC_StockInfoOrder where InfoOrderID=" + doc));
    }

    [Fact]
    public async Task ADeadlineThatIsNoDateIsRefusedAndAnotherSellersDocumentIsNotShown()
    {
        var (site, me, _) = SignedIn.Member(Jxc.Keeper);
        // The remark is seeded so that a refused save can be told apart from a saved one.
        int doc = Jxc.Doc(me, Jxc.Order(me, "买家甲", 20, 0, 0), "outSell", Name("XSCKD"), 20, 0, 0, set: "Remark='原备注'");

        // A deadline that does not parse as a date raises an alert and changes nothing.
        var page = await site.PostBackAsync("/Member/JXC/StockOrderSaleSearch.aspx?action=editinfo&infoOrderID=" + doc,
            new() { ["txtReceiptEndDate"] = "下个月", ["txtRemarks"] = "改了" }, "btnSave");
        Assert.Contains("alert('收款期限格式错误！')", page.Html);
        Assert.Equal("原备注", Db.Scalar("select Remark from HLJXC_StockInfoOrder where InfoOrderID=" + doc));

        // Another Keeper opening this document's view gets an empty buyer label.
        var (stranger, _, _) = SignedIn.Member(Jxc.Keeper);
        page = await stranger.GetAsync("/Member/JXC/StockOrderSaleSearch.aspx?action=checkinfo&infoOrderID=" + doc);
        Assert.Equal("", Jxc.Label(page.Html, "lblBuyerName"));
    }

    [Fact]
    public async Task SellerDeletesADocumentWithItsLinesButNotOneThatHasAVoucher()
    {
        var (site, me, _) = SignedIn.Member(Jxc.Keeper);
        string free = Name("XSCKD"), booked = Name("XSCKD");
        // free has one line. booked gets a voucher through Jxc.Voucher's stockOrder, which the
        // page must treat as blocking deletion.
        int doc = Jxc.Doc(me, Jxc.Order(me, "买家甲", 20, 0, 0), "outSell", free, 20);
        Jxc.Line(doc, Jxc.Product(me, Name("鞋"), 10, 5), 2, 10);
        int kept = Jxc.Doc(me, Jxc.Order(me, "买家乙", 30, 0, 0), "outSell", booked, 30);
        Jxc.Voucher(me, Name("JZPZ"), stockOrder: kept);

        // Filtering by the document number leaves it as the only row, so rptList$ctl01$btnDel is
        // its delete button.
        var page = await site.GetAsync("/Member/JXC/StockOrderSaleSearch.aspx?InfoNumber=" + free);
        page = await site.PostBackAsync(page.Html, null, "rptList$ctl01$btnDel");
        Assert.Equal("删除信息成功！", Jxc.Message(page));
        // Deleting removes both the document and its lines.
        Assert.Equal(0L, Db.Scalar("select count(*) from HLJXC_StockInfoOrder where InfoOrderID=" + doc));
        Assert.Equal(0L, Db.Scalar("select count(*) from HLJXC_StockItemOrder where InfoOrderID=" + doc));

        page = await site.GetAsync("/Member/JXC/StockOrderSaleSearch.aspx?InfoNumber=" + booked);
        page = await site.PostBackAsync(page.Html, null, "rptList$ctl01$btnDel");
        // A document that a voucher points at is refused with a message and stays stored.
        Assert.Equal("库单中有凭证信息，不能删除！", Jxc.Message(page));
        Assert.Equal(1L, Db.Scalar("select count(*) from HLJXC_StockInfoOrder where InfoOrderID=" + kept));
    }

    // ---- receivables ----

    [Fact]
    public async Task MemberSeesWhatBuyersStillOweWithoutTheTrackingDocuments()
    {
        var (site, me, _) = SignedIn.Member(Jxc.Keeper);
        string buyer = Name("欠款人");
        // The buyer's sales document asks 218 with 100 received, leaving 118 owed. The buyer's
        // xsgjd document of 40 is not a receivable, and the other buyer's is filtered out by name.
        Jxc.Doc(me, Jxc.Order(me, buyer, 200, 10, 5), "outSell", Name("XSCKD"), 218, 100, 3);
        Jxc.Doc(me, Jxc.Order(me, buyer, 40, 0, 0), "xsgjd", Name("XSGJD"), 40, 0);
        Jxc.Doc(me, Jxc.Order(me, Name("别人"), 60, 0, 0), "outSell", Name("XSCKD"), 60, 10);

        var page = await site.PostBackAsync("/Member/JXC/SearchReceiptMoney.aspx", new() { ["txtSearchBuyerName"] = buyer }, "btnSearch");

        // With one row its label ends in _0; the totals are 218.00 asked and 118.00 still owed.
        Assert.Equal("118.00", Jxc.Label(page.Html, "lblNoReceiptMoney_0"));
        Assert.Equal("218.00", Jxc.Label(page.Html, "lblTotalReceiptMoney"));
        Assert.Equal("118.00", Jxc.Label(page.Html, "lblTotalNoReceiptMoney"));
        // The absence of 40.00 anywhere shows that the xsgjd document is not listed.
        Assert.DoesNotContain("40.00", page.Html);
    }

    [Fact]
    public async Task ReceivablesNeedTheFinancePowerAndABeginDateNotAfterTheEnd()
    {
        var (plain, _, _) = SignedIn.Member(1);
        Assert.Contains(Jxc.NoRight, Jxc.Message(await plain.GetAsync("/Member/JXC/SearchReceiptMoney.aspx")));
        Assert.Contains(Jxc.NoRight, Jxc.Message(await plain.PostBackFormOfAsync(SignedIn.Member(2).site, "/Member/JXC/SearchReceiptMoney.aspx", null, null)));

        var (site, _, _) = SignedIn.Member(Jxc.Keeper);
        // Here the dates come through the query string, with BeginTime after EndTime.
        var page = await site.GetAsync("/Member/JXC/SearchReceiptMoney.aspx?BeginTime=2024-06-02&EndTime=2024-06-01");
        Assert.Equal(Jxc.DateTimeErr, Jxc.Message(page));
    }

    [Fact]
    public async Task ThePayablesAndProfitPagesOpen()
    {
        // These three pages are only checked to open with their heading, on a site with no
        // sign-in.
        var site = new Site();
        Assert.Contains("<h3>应付账款</h3>", (await site.GetAsync("/Member/JXC/SearchPayableMoney.aspx")).Html);
        Assert.Contains("<h3>过期应付账款</h3>", (await site.GetAsync("/Member/JXC/OverduePayableMoney.aspx")).Html);
        Assert.Contains("<h3>利润管理</h3>", (await site.GetAsync("/Member/JXC/ProfitManage.aspx")).Html);
    }

    // ---- loss and overflow documents ----

    [Fact]
    public async Task MemberWritesALossDocumentAndConfirmingItTakesTheGoodsOutOfStock()
    {
        var (site, me, _) = SignedIn.Member(Jxc.Keeper);
        // The product costs 25 and has 10 in stock.
        int product = Jxc.Product(me, Name("杯"), 25, 10);
        // stockType=bad makes the form a loss form with the out type label.
        var page = await site.GetAsync("/Member/StockManage/DepotList.aspx?Action=addinfo&stockType=bad");
        Assert.Contains("添加存货报损单", page.Html);
        Assert.Contains("出库类型：", page.Html);

        // hfProductStr carries product, count and price separated by commas: 3 at 25, for a total
        // of 75.00.
        page = await site.PostBackAsync(page.Html, new()
        {
            ["ddlStockTypeStatue"] = Jxc.StockType("报损出库").ToString(), ["hfProductStr"] = product + ",3,25", ["hfMoneyTotal"] = "75.00", ["txtRemarks"] = "摔碎"
        }, "btnSave");
        // A new loss document is saved unconfirmed: the page asks for a recheck and links back to
        // the loss list.
        Assert.Equal("添加信息成功；请您重新检查信息是否有误，确认信息！", Jxc.Message(page));
        Assert.Contains("href=\"DepotListManage.aspx?stockType=bad\"", page.Html);
        // The member is fresh, so their only document is the one just saved.
        int doc = Convert.ToInt32(Db.Scalar("select InfoOrderID from HLJXC_StockInfoOrder where OwnerID=" + me));
        // It is stored as bad, status 2, total 75.00, with the remark and a number starting with
        // BS; its line holds 3 at 25.00.
        Assert.Equal("bad 2 75.00 摔碎 BS", Db.Scalar($"select StockOrderType||' '||StockStatus||' '||TotalMoney||' '||Remark||' '||left(InfoNumber,2) from HLJXC_StockInfoOrder where InfoOrderID={doc}"));
        Assert.Equal("3 25.00", Db.Scalar($"select StockCount||' '||Price from HLJXC_StockItemOrder where InfoOrderID={doc}"));

        page = await site.GetAsync($"/Member/StockManage/DepotList.aspx?Action=confirminfo&stockType=bad&infoOrderID={doc}");
        Assert.Contains(">75.00<", page.Html);
        // Confirming sets status 3 and takes the 3 out of stock: 10 − 3 = 7.
        page = await site.PostBackAsync(page.Html, new() { ["hfMoneyTotal"] = "75.00" }, "btnConfirm");
        Assert.Equal("信息确认成功！", Jxc.Message(page));
        Assert.Equal(3, Convert.ToInt32(Db.Scalar($"select StockStatus from HLJXC_StockInfoOrder where InfoOrderID={doc}")));
        Assert.Equal(7, Convert.ToInt32(Db.Scalar($"select Stocks from HLShop_Product where ProductID={product}")));
    }

    [Fact]
    public async Task MemberEditsALossDocumentAndDeletingItOnceConfirmedPutsTheGoodsBack()
    {
        var (site, me, _) = SignedIn.Member(Jxc.Keeper);
        int product = Jxc.Product(me, Name("盘"), 10, 8);
        // A status-2 loss document with one line of 2 at 10, on a product holding 8.
        int doc = Jxc.Doc(me, 0, "bad", Name("BS"), status: 2, set: "StocktTypeID=" + Jxc.StockType("报损出库"));
        Jxc.Line(doc, product, 2, 10);

        // Editing replaces the line with 5 at 10, a total of 50.00 and a new remark; the single
        // joined row shows all three.
        var page = await site.PostBackAsync($"/Member/StockManage/DepotList.aspx?Action=editinfo&stockType=bad&infoOrderID={doc}",
            new() { ["hfProductStr"] = product + ",5,10", ["hfMoneyTotal"] = "50.00", ["txtRemarks"] = "又碎了三个" }, "btnSave");
        Assert.Equal("信息修改成功！", Jxc.Message(page));
        Assert.Equal("5 50.00 又碎了三个", Db.Scalar($"select i.StockCount||' '||s.TotalMoney||' '||s.Remark from HLJXC_StockInfoOrder s join HLJXC_StockItemOrder i on i.InfoOrderID=s.InfoOrderID where s.InfoOrderID={doc}"));

        page = await site.GetAsync($"/Member/StockManage/DepotList.aspx?Action=confirminfo&stockType=bad&infoOrderID={doc}");
        // Confirming takes the edited count out of stock: 8 − 5 = 3.
        await site.PostBackAsync(page.Html, new() { ["hfMoneyTotal"] = "50.00" }, "btnConfirm");
        Assert.Equal(3, Convert.ToInt32(Db.Scalar($"select Stocks from HLShop_Product where ProductID={product}")));

        page = await site.GetAsync($"/Member/StockManage/DepotList.aspx?Action=confirminfo&stockType=bad&infoOrderID={doc}");
        // Deleting the confirmed document puts the 5 back, returning stock to 8, and removes its
        // lines.
        page = await site.PostBackAsync(page.Html, null, "btnDeleteInfo");
        Assert.Equal("信息删除成功！", Jxc.Message(page));
        Assert.Equal(8, Convert.ToInt32(Db.Scalar($"select Stocks from HLShop_Product where ProductID={product}")));
        Assert.Equal(0L, Db.Scalar($"select count(*) from HLJXC_StockItemOrder where InfoOrderID={doc}"));
    }

    [Fact]
    public async Task AnOverflowDocumentOnceConfirmedAddsTheGoodsToStock()
    {
        var (site, me, _) = SignedIn.Member(Jxc.Keeper);
        int product = Jxc.Product(me, Name("碗"), 12, 4);
        // stockType=baoyi makes an overflow form with the in type label.
        var page = await site.GetAsync("/Member/StockManage/DepotList.aspx?Action=addinfo&stockType=baoyi");
        Assert.Contains("入库类型：", page.Html);
        // hfProductStr gives only product and count 6, with no price and no money total.
        page = await site.PostBackAsync(page.Html, new() { ["ddlStockTypeStatue"] = Jxc.StockType("报溢入库").ToString(), ["hfProductStr"] = product + ",6" }, "btnSave");
        int doc = Convert.ToInt32(Db.Scalar("select InfoOrderID from HLJXC_StockInfoOrder where OwnerID=" + me));
        // a line without a price takes the product's price; the document waits to go in
        Assert.Equal("baoyi 0 12.00 BY", Db.Scalar($"select s.StockOrderType||' '||s.StockStatus||' '||i.Price||' '||left(s.InfoNumber,2) from HLJXC_StockInfoOrder s join HLJXC_StockItemOrder i on i.InfoOrderID=s.InfoOrderID where s.InfoOrderID={doc}"));

        page = await site.GetAsync($"/Member/StockManage/DepotList.aspx?Action=confirminfo&stockType=baoyi&infoOrderID={doc}");
        // Confirming sets status 1 and adds the 6 to stock: 4 + 6 = 10.
        await site.PostBackAsync(page.Html, null, "btnConfirm");
        Assert.Equal(1, Convert.ToInt32(Db.Scalar($"select StockStatus from HLJXC_StockInfoOrder where InfoOrderID={doc}")));
        Assert.Equal(10, Convert.ToInt32(Db.Scalar($"select Stocks from HLShop_Product where ProductID={product}")));
    }

    [Fact]
    public async Task LossDocumentsNeedTheStockPowerAndARecordTimeThatIsATime()
    {
        var (plain, _, _) = SignedIn.Member(1);
        // A group-1 member is refused on the loss form.
        Assert.Contains(Jxc.NoRight, Jxc.Message(await plain.GetAsync("/Member/StockManage/DepotList.aspx?Action=addinfo&stockType=bad")));

        var (site, me, _) = SignedIn.Member(Jxc.Keeper);
        // A record time that is no time raises an alert, and no document is saved for the member.
        var page = await site.PostBackAsync("/Member/StockManage/DepotList.aspx?Action=addinfo&stockType=bad",
            new() { ["ddlStockTypeStatue"] = Jxc.StockType("报损出库").ToString(), ["txtInputTime"] = "昨天下午" }, "btnSave");
        Assert.Contains("alert('记录时间格式错误！')", page.Html);
        Assert.Equal(0L, Db.Scalar("select count(*) from HLJXC_StockInfoOrder where OwnerID=" + me));
    }

    // ---- restocking what was booked ----

    [Fact]
    public async Task MemberSeesProductsBookedBeyondTheirStockAndRestocksOne()
    {
        var (site, me, _) = SignedIn.Member(Jxc.Keeper);
        string name = Name("缺货鞋");
        // shortOne has 2 in stock, enough has 9, and theirs belongs to seller 0.
        int shortOne = Jxc.Product(me, name, 100, 2), enough = Jxc.Product(me, Name("够鞋"), 100, 9), theirs = Jxc.Product(0, Name("他鞋"), 1, 0);
        // The bookings are shortOne 4 and 3 at NoticeStatue 0 plus 20 at NoticeStatue 1, enough 5,
        // and theirs 5.
        foreach (var (p, n, status) in new[] { (shortOne, 4, 0), (shortOne, 3, 0), (shortOne, 20, 1), (enough, 5, 0), (theirs, 5, 0) })
            Db.Execute("insert into HL_OutStockLog(ProductID,BookCount,NoticeStatue) values(@p,@n,@s)", ("p", p), ("n", n), ("s", status));

        var page = await site.GetAsync("/Member/StockManage/StockInManage.aspx");
        // The row reads id, name, price 100.00, booked 4 + 3 = 7, stock 2, short 7 − 2 = 5,
        // leaving out the 20. enough, with 5 booked against 9, does not show, and neither does
        // another seller's product.
        Assert.Matches($"<td>{shortOne}</td><td>{name}</td><td>100.00</td><td>7</td><td>2</td><td>5</td>", page.Html);
        Assert.DoesNotContain($"<td>{enough}</td>", page.Html);
        Assert.DoesNotContain($"<td>{theirs}</td>", page.Html);

        // shortOne is the only row, so the button in gvManage$ctl02 is its own. It leads to the
        // stock-in form with the product and its shortfall as ProductIDStock=id,5.
        page = await site.PostBackAsync(page.Html, null, "gvManage$ctl02$btnInStock");
        Assert.EndsWith($"/Member/StockManage/StockAdd.aspx?Action=addinfo&stockType=inStock&ProductID={shortOne}&ProductIDStock={shortOne},5", page.Url.ToString());
    }

    [Fact]
    public async Task TickedProductsAreRestockedTogetherAndNoneTickedIsRefused()
    {
        var (site, me, _) = SignedIn.Member(Jxc.Keeper);
        int a = Jxc.Product(me, Name("甲"), 1, 1), b = Jxc.Product(me, Name("乙"), 1, 0);
        // a holds 1 with 4 booked and b holds 0 with 3 booked, so both are short by 3.
        // NoticeStatue is not given in this insert.
        Db.Execute("insert into HL_OutStockLog(ProductID,BookCount) values(@a,4),(@b,3)", ("a", a), ("b", b));

        var page = await site.GetAsync("/Member/StockManage/StockInManage.aspx");
        // Ticking both through SelectId gives one redirect with both ids, and their shortfalls
        // joined by |.
        var done = await site.PostBackAsync(page.Html, new() { ["SelectId"] = $"{a},{b}" }, "btnMoreInStock");
        Assert.EndsWith($"StockAdd.aspx?Action=addinfo&stockType=inStock&ProductID={a},{b}&ProductIDStock={a},3|{b},3", done.Url.ToString());

        // The same page posted with nothing ticked is refused with a message.
        done = await site.PostBackAsync(page.Html, null, "btnMoreInStock");
        Assert.Equal("请选择需要补货的商品！", Jxc.Message(done));
    }

    [Fact]
    public async Task TheNameSearchStaysOnThePageLinksAndTheStockPowerIsNeeded()
    {
        var (site, me, _) = SignedIn.Member(Jxc.Keeper);
        string name = Name("找我");
        // Eleven products share the searched name followed by -i, and one does not. Every product
        // of the member gets a booking of 1 with nothing in stock, so all of them are short.
        for (int i = 0; i < 11; i++) Jxc.Product(me, name + "-" + i, 1, 0);
        Jxc.Product(me, Name("别找"), 1, 0);
        Db.Execute("insert into HL_OutStockLog(ProductID,BookCount) select ProductID,1 from HLShop_Product where SalerID=" + me);

        // Exactly one of the eleven is left for page 2 of the name search, and the other product
        // never appears.
        var page = await site.GetAsync("/Member/StockManage/StockInManage.aspx?pageindex=2&ProductName=" + Uri.EscapeDataString(name));
        Assert.Single(Regex.Matches(page.Html, name + "-"));
        Assert.DoesNotContain("别找", page.Html);
        // The pager link back to page 1 keeps the name filter; &amp; is turned back into & before
        // comparing.
        Assert.Contains("href=\"StockInManage.aspx?1=1&ProductType=0&ProductName=" + name + "&pageindex=1\"", page.Html.Replace("&amp;", "&"));

        var (plain, _, _) = SignedIn.Member(1);
        Assert.Contains(Jxc.NoRight, Jxc.Message(await plain.GetAsync("/Member/StockManage/StockInManage.aspx")));
        Assert.Contains(Jxc.NoRight, Jxc.Message(await plain.PostBackFormOfAsync(SignedIn.Member(2).site, "/Member/StockManage/StockInManage.aspx", null, null)));
    }

    // ---- arrival notices ----

    static (Site site, int me, int product) Shopper()
    {
        // A plain signed-in member with a mobile stored in HL_UserInfo, and a product of seller 0
        // at 9 with nothing in stock; all three are returned.
        var (site, me, _) = SignedIn.Member();
        Db.Execute("insert into HL_UserInfo(UserID,MobilePhone) values(@u,'13700001111')", ("u", me));
        return (site, me, Jxc.Product(0, Name("缺货杯"), 9, 0));
    }

    [Fact]
    public async Task ShopperBooksAnArrivalNoticeWithTheAccountsMailAndMobile()
    {
        var (site, me, product) = Shopper();
        // The booking form fills the mail from the account, matching m followed by hex digits at
        // localhost, and fills the mobile from HL_UserInfo.
        var page = await site.GetAsync("/ShopOutStockLogAdd.aspx?ProductID=" + product);
        Assert.Contains("缺货杯", page.Html);
        Assert.Matches("value=\"m[0-9a-f]+@localhost\" name=\"txtEmail\"", page.Html);
        Assert.Contains("value=\"13700001111\" name=\"txtMobilePhone\"", page.Html);

        // The posted mail replaces the filled one while the mobile is kept; the booking is stored
        // with count 3 and NoticeStatue 0.
        page = await site.PostBackAsync(page.Html, new() { ["txtBookCount"] = "3", ["txtEmail"] = "me@mail.example" }, "btnSave");
        Assert.Equal("登记成功！", Jxc.Message(page));
        Assert.Equal("me@mail.example 13700001111 3 0", Db.Scalar("select Email||' '||MobilePhone||' '||BookCount||' '||NoticeStatue from HL_OutStockLog where UserID=@u and ProductID=@p", ("u", me), ("p", product)));
        Assert.Contains("href=\"member/Index.aspx?mainurl=MyShop.aspx\"", page.Html);   // relative to the site's root
        // Fetching that path from the site root shows the member centre.
        Assert.Contains("会员中心", (await site.GetAsync("/member/Index.aspx?mainurl=MyShop.aspx")).Html);
    }

    [Fact]
    public async Task AnArrivalNoticeWithABadMailIsRefused()
    {
        var (site, me, product) = Shopper();
        // A mail text with no mail form raises an alert, and no booking is stored.
        var page = await site.PostBackAsync("/ShopOutStockLogAdd.aspx?ProductID=" + product, new() { ["txtBookCount"] = "1", ["txtEmail"] = "not-mail" }, "btnSave");
        Assert.Contains("alert('Email地址格式不正确！')", page.Html);
        Assert.Equal(0L, Db.Scalar("select count(*) from HL_OutStockLog where UserID=" + me));
    }
}

/// <summary>The JXC pages that stand on the orders: a sale recorded by hand, the order and document pickers,
/// sales stock-out documents and vouchers.</summary>
public class JxcOrderTests
{
    static string Name(string head) => Jxc.Name(head);

    /// <summary>
    /// Runs a scalar query and converts the result to int; it is used alike for counts, for ids
    /// read back, and for an id returned by an insert.
    /// </summary>
    static int Count(string sql, params (string, object)[] ps) => Convert.ToInt32(Db.Scalar(sql, ps));

    [Fact]
    public async Task SellerRecordsAPaidAndSentSaleByHand()
    {
        // A group-2 member sells 2 of a product at 15 each, not its price of 20. The sale has a
        // delivery charge of 5, and its order, pay and delivery statuses are all 1.
        var (site, me, _) = SignedIn.Member(2);
        int product = Jxc.Product(me, Name("茶"), 20, 10, "ProductType=1");
        string buyer = Name("客户");
        var form = new Dictionary<string, string> { ["txtBuyer"] = buyer, ["Contacter_Name"] = "赵六", ["MelneNexProvinceCity1$Province"] = "江苏省",
            ["Contacter_Address"] = "中山路9号", ["Contacter_Mobile"] = "13600003333", ["hfProductStr"] = product + ",2,15", ["hfDeliverCharge"] = "5",
            ["DroOrderStatic"] = "1", ["DroPayStatic"] = "1", ["DropDeliverStatus"] = "1" };
        // Before the seller has any pay type, the save stores no order and the entry form comes
        // back.
        var page = await site.PostBackAsync("/Member/JXC/OrderSale.aspx?Action=addinfo", form, "btnSave");
        Assert.Equal(0, Count("select count(*) from HLShop_Order where BuyerName=@b", ("b", buyer)));
        Assert.Contains("录入销售订单", page.Html);

        // Adds an offline cash pay type for the seller and keeps its id to match against the
        // order.
        int payType = Count("insert into HLShop_PayType(UserID,TypeName,PayType,OutlinePay) values(@s,'现金',2,'现金') returning TypeID", ("s", me));
        var done = await site.PostBackAsync("/Member/JXC/OrderSale.aspx?Action=addinfo", form, "btnSave");

        Assert.Equal("添加成功！", Jxc.Message(done));
        // The query finds the order only if it stores goods 2 × 15 = 30, delivery 5, total 30 + 5
        // = 35 and received 35. It must also have status 1 in all three fields, and the contact
        // and province from the form.
        int order = Count("select OrderFormID from HLShop_Order where BuyerName=@b and SalerID=@s and MoneyGoods=30 and Deliver_TotalPrice=5 and MoneyTotal=35 " +
            "and Status=1 and DeliverStatus=1 and PayStatus=1 and MoneyReceipt=35 and ContacterName='赵六' and Province='江苏省'", ("b", buyer), ("s", me));
        // The success page links to the buyer-side order view by the order's number.
        Assert.Contains("../Shop_BuyOrder.aspx?OrderFormNum=" + Db.Scalar("select OrderFormNum from HLShop_Order where OrderFormID=@o", ("o", order)), done.Html);
        Assert.Equal(payType, Count("select cast(SelectedPayType as int) from HLShop_Order where OrderFormID=@o", ("o", order)));
        Assert.Equal(1, Count("select count(*) from HLShop_OrderItem where OrderFormID=@o and ProductID=@p and Quantity=2 and TruePrice=15", ("o", order), ("p", product)));
        // Stock falls by the 2 sold: 10 − 2 = 8.
        Assert.Equal(8, Count("select Stocks from HLShop_Product where ProductID=@p", ("p", product)));
        // The same save makes the offline payment of 35, a delivery row, and a sales stock-out
        // document at status 3 for 35 with the 2 items.
        Assert.Equal(1, Count("select count(*) from HLShop_PayInfo where OrderFormID=@o and eBankID='OffLine' and MoneyTrue=35", ("o", order)));
        Assert.Equal(1, Count("select count(*) from HLShop_DeliverItem where OrderID=@o", ("o", order)));
        Assert.Equal(1, Count("select count(*) from HLJXC_StockInfoOrder s join HLJXC_StockItemOrder i on i.InfoOrderID=s.InfoOrderID " +
            "where s.OrderID=@o and s.StockOrderType='outSell' and s.StockStatus=3 and s.ReceiptMoney=35 and i.ProductID=@p and i.StockCount=2", ("o", order), ("p", product)));
        // The buyer also becomes a customer of the seller, with source outlinebuy and the contact
        // as short form. The contact's mobile and province go to HL_ClientContacter.
        int client = Count("select ClientID from HL_Client where Owner=@s and ClientName=@b and SourceType='outlinebuy' and ShortedForm='赵六'", ("s", me), ("b", buyer));
        Assert.Equal(1, Count("select count(*) from HL_ClientContacter where ClientID=@c and TrueName='赵六' and Mobile='13600003333' and Province='江苏省'", ("c", client)));
    }

    [Fact]
    public async Task TheOrderPickerListsConfirmedOrdersWithoutADocumentAndTheChosenOnes()
    {
        var (site, me, _) = SignedIn.Member(Jxc.Keeper);
        var seller = (me, 0, "卖家");
        int product = Jxc.Product(me, Name("灯"), 30, 10);
        // open and booked are made with 1 as Goods.Order's last argument and waiting with 0, while
        // points has TradeType 5.
        string open = Goods.Order(0, "买家甲", seller, product, 1), booked = Goods.Order(0, "买家乙", seller, product, 1), waiting = Goods.Order(0, "买家丙", seller, product, 0);
        string points = Goods.Order(0, "买家丁", seller, product, 1, "TradeType=5");
        // booked gets a sales stock-out document, which must take it off the picker.
        Jxc.Doc(me, Count("select OrderFormID from HLShop_Order where OrderFormNum=@n", ("n", booked)), "outSell", Name("XSCKD"));
        int openID = Count("select OrderFormID from HLShop_Order where OrderFormNum=@n", ("n", open));

        // DefaultValue starts with open's id, followed by a comma and a further part.
        var page = await site.GetAsync("/Member/JXC/StockOrderSaleSelect.aspx?DefaultValue=" + openID + ",x");

        // The chosen order shows in the ProductList span. Its row offers a choose call with its
        // id, its number, two amounts and the product.
        Assert.Contains("<span id=\"ProductList\">" + open + "</span>", page.Html);
        Assert.Contains($"choose({openID}, '{open}', '10.00', '0.00', {product})", page.Html);
        // Orders with a document, the one made with 0, and the TradeType 5 order are not offered.
        Assert.DoesNotContain(booked, page.Html);
        Assert.DoesNotContain(waiting, page.Html);
        Assert.DoesNotContain(points, page.Html);
        // showProType=5 lists the TradeType 5 orders instead. open's number in quotes, as a choose
        // call writes it, must be absent.
        var pointsPage = await site.GetAsync("/Member/JXC/StockOrderSaleSelect.aspx?showProType=5");
        Assert.Contains(points, pointsPage.Html);
        Assert.DoesNotContain("'" + open + "'", pointsPage.Html);
    }

    [Fact]
    public async Task SellerMakesASalesStockOutDocumentForAPickedOrderAndChangesIt()
    {
        var (site, me, _) = SignedIn.Member(Jxc.Keeper);
        int product = Jxc.Product(me, Name("伞"), 20, 10);
        int order = Jxc.Order(me, "买家甲", 40, 0, 0);
        string number = Name("XSCKD");
        // hfProductStr holds product and count only, so the line's price comes from the product,
        // 20. The money is 40 and the fee 2.
        var fields = new Dictionary<string, string> { ["txtStockNumber"] = number, ["hfOrderID"] = order.ToString(), ["hfMoney"] = "40", ["hfFee"] = "2",
            ["hfAlreadyMoney"] = "10", ["hfDeliverStatus"] = "1", ["hfProductStr"] = product + ",2", ["txtRemarks"] = "月结" };
        // new(fields) copies the dictionary before overriding one key, so fields stays unchanged
        // for the next post. An input time of 昨天 raises an alert.
        var bad = await site.PostBackAsync("/Member/JXC/StockOrderSale.aspx?action=addinfo", new(fields) { ["txtInputTime"] = "昨天" }, "btnSave");
        Assert.Equal("记录时间格式错误！", Goods.Alerts(bad));

        Assert.Equal("添加销售出库单信息成功！", Jxc.Message(await site.PostBackAsync("/Member/JXC/StockOrderSale.aspx?action=addinfo", fields, "btnSave")));

        // The document stores the entered number, order and remark, with status 3, fee 2, received
        // 10, and receipt money 40 + 2 = 42.
        int doc = Count("select InfoOrderID from HLJXC_StockInfoOrder where InfoNumber=@n and OrderID=@o and StockOrderType='outSell' and StockStatus=3 " +
            "and Fee=2 and ReceiptMoney=42 and AlreadyReceiptMoney=10 and OwnerID=@m and Remark='月结'", ("n", number), ("o", order), ("m", me));
        // Its line has 2 at the product's price of 20.
        Assert.Equal(1, Count("select count(*) from HLJXC_StockItemOrder where InfoOrderID=@d and ProductID=@p and StockCount=2 and Price=20", ("d", doc), ("p", product)));
        var edit = await site.GetAsync($"/Member/JXC/StockOrderSale.aspx?action=editinfo&infoOrderID={doc}");
        Assert.Contains("value=\"" + number + "\"", edit.Html);
        // Saving the edit form with a new remark also stamps UpdateDate.
        Assert.Equal("修改销售出库单信息成功！", Jxc.Message(await site.PostBackAsync(edit.Html, new(fields) { ["txtRemarks"] = "现结" }, "btnSave")));
        Assert.Equal(1, Count("select count(*) from HLJXC_StockInfoOrder where InfoOrderID=@d and Remark='现结' and UpdateDate is not null", ("d", doc)));
    }

    [Fact]
    public async Task EditingOnlyTheRemarkOfASalesDocumentKeepsItsMoneyAndStatus()
    {
        var (site, me, _) = SignedIn.Member(Jxc.Keeper);
        // A sales document asking 42 with 10 received, a fee of 2 and a deadline.
        int doc = Jxc.Doc(me, Jxc.Order(me, "买家甲", 40, 0, 0), "outSell", Name("XSCKD"), 42, 10, 2, set: "ReceiptEndDate='2030-01-01'");
        var edit = await site.GetAsync($"/Member/JXC/StockOrderSale.aspx?action=editinfo&infoOrderID={doc}");

        // Posting the edit form with only the remark changed must keep the fee, the money, status
        // 3 and the receipt date as loaded.
        Assert.Equal("修改销售出库单信息成功！", Jxc.Message(await site.PostBackAsync(edit.Html, new() { ["txtRemarks"] = "只改备注" }, "btnSave")));
        Assert.Equal(1, Count("select count(*) from HLJXC_StockInfoOrder where InfoOrderID=@d and Remark='只改备注' and Fee=2 and ReceiptMoney=42 " +
            "and AlreadyReceiptMoney=10 and StockStatus=3 and ReceiptDate is not null", ("d", doc)));
    }

    [Fact]
    public async Task TheDocumentPickerListsOwnDocumentsWithoutAVoucherForTheFinancePower()
    {
        var (site, me, _) = SignedIn.Member(Jxc.Keeper);
        string free = Name("XSCKD"), vouched = Name("XSCKD");
        // The free document's order has goods 40 and delivery 5; the vouched one has a voucher
        // pointing at it.
        Jxc.Doc(me, Jxc.Order(me, "买家甲", 40, 5, 0), "outSell", free, 45);
        Jxc.Voucher(me, Name("JZPZ"), stockOrder: Jxc.Doc(me, Jxc.Order(me, "买家乙", 50, 0, 0), "outSell", vouched, 50));

        var page = await site.GetAsync("/Member/JXC/StockInfoOrderSelect.aspx");

        // The free row shows the number, a cell the test skips, then 40.00 and 5.00; the vouched
        // document is not offered.
        Assert.Matches($"<td>{free}</td><td>[^<]*</td><td>40.00</td><td>5.00</td>", page.Html);
        Assert.DoesNotContain(vouched, page.Html);
        var (plain, _, _) = SignedIn.Member(1);
        // Without the finance power, the picker shows an alert and closes its window.
        Assert.Contains("alert('对不起，您没有执行此操作的权限！');window.close();", (await plain.GetAsync("/Member/JXC/StockInfoOrderSelect.aspx")).Html);
    }

    [Fact]
    public async Task AVoucherIsMadeForAPickedDocumentThenApprovedAndDeleted()
    {
        var (site, me, _) = SignedIn.Member(Jxc.Keeper);
        // The document asks 218 with nothing received and a fee of 3.
        int doc = Jxc.Doc(me, Jxc.Order(me, "买家甲", 200, 10, 5), "outSell", Name("XSCKD"), 218, 0, 3);
        var page = await site.GetAsync("/Member/JXC/AccountAoucherInfo.aspx?Action=addinfo");
        // Saving without a picked document stores no voucher.
        await site.PostBackAsync(page.Html, new() { ["txtAccountACountAdd"] = "2" }, "btnSave");
        Assert.Equal(0, Count("select count(*) from HLJXC_AccountAoucher where OwnerID=@m", ("m", me)));

        // The same form with the document in hfStockOrderID is accepted.
        var done = await site.PostBackAsync(page.Html, new() { ["hfStockOrderID"] = doc.ToString(), ["txtAccountACountAdd"] = "2", ["txtAccountAExplainAdd"] = "销售" }, "btnSave");

        Assert.Equal("添加凭证信息成功！", Jxc.Message(done));
        int voucher = Count("select AccountAoucherID from HLJXC_AccountAoucher where OwnerID=@m and StockOrderID=@d and AccountACount=2 and AccountAExplain='销售'", ("m", me), ("d", doc));
        // The voucher's entries balance: debits and credits each total the document's 218.
        Assert.Equal(218, Count("select sum(BorrowPrice) from HLJXC_AccountAoucherItem where AccountAoucherID=@v", ("v", voucher)));
        Assert.Equal(218, Count("select sum(LoanPrice) from HLJXC_AccountAoucherItem where AccountAoucherID=@v", ("v", voucher)));

        string url = "/Member/JXC/AccountAoucherInfo.aspx?Action=editinfo&InfoID=" + voucher;
        // Approving sets IsCaudit to 1, after which the edit page shows the approval row.
        // Cancelling clears it again, and the check after the edit confirms IsCaudit 0.
        Assert.Equal("审核凭证信息成功！", Jxc.Message(await site.PostBackAsync(url, null, "btnCashierOK")));
        Assert.Equal(1, Count("select IsCaudit from HLJXC_AccountAoucher where AccountAoucherID=@v", ("v", voucher)));
        Assert.Contains("id=\"tr_IsCaudit\"", (await site.GetAsync(url)).Html);
        Assert.Equal("取消审核凭证信息成功！", Jxc.Message(await site.PostBackAsync(url, null, "btnCashierCancle")));
        Assert.Equal("修改凭证信息成功！", Jxc.Message(await site.PostBackAsync(url, new() { ["txtAccountAExplainAdd"] = "改过" }, "btnSave")));
        Assert.Equal(1, Count("select count(*) from HLJXC_AccountAoucher where AccountAoucherID=@v and AccountAExplain='改过' and IsCaudit=0", ("v", voucher)));
        // Another Keeper posting the delete leaves the voucher in place; only its owner's delete
        // removes it together with its entries.
        var (other, _, _) = SignedIn.Member(Jxc.Keeper);
        await other.PostBackAsync(url, null, "btnDelInfo");
        Assert.Equal(1, Count("select count(*) from HLJXC_AccountAoucher where AccountAoucherID=@v", ("v", voucher)));
        Assert.Equal("删除凭证信息成功！", Jxc.Message(await site.PostBackAsync(url, null, "btnDelInfo")));
        Assert.Equal(0, Count("select count(*) from HLJXC_AccountAoucherItem where AccountAoucherID=@v", ("v", voucher)));
        Assert.Equal(0, Count("select count(*) from HLJXC_AccountAoucher where AccountAoucherID=@v", ("v", voucher)));

        // The edit action without an InfoID reports that there is no voucher.
        Assert.Equal("没有凭证信息！", Jxc.Message(await site.GetAsync("/Member/JXC/AccountAoucherInfo.aspx?Action=editinfo")));
        // Group-1 members are refused both by GET and by a posted form.
        Assert.Contains(Jxc.NoRight, Jxc.Message(await SignedIn.Member(1).site.GetAsync("/Member/JXC/AccountAoucherInfo.aspx?Action=addinfo")));
        Assert.Contains(Jxc.NoRight, Jxc.Message(await SignedIn.Member(1).site.PostBackFormOfAsync(site, "/Member/JXC/AccountAoucherInfo.aspx?Action=addinfo", null, null)));
    }
}
