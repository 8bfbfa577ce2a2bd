/*
 * Drives the admin pages end to end. Each test seeds rows straight into the database through Db,
 * Seller and the Jxc helpers. It then signs in with SignedIn.Admin, or an admin from
 * CardTests.AdminWithout, requests or posts back a page, and checks labels, cells and messages in
 * the returned HTML, sometimes reading the database again. Labels and Jxc.Label find label text by
 * the end of an element id, so assertions hold wherever the page nests the control. Names from
 * Name carry a per-run stamp and counter, which lets each test narrow shared tables down to its
 * own rows.
 */
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Administrators oversee stock, accounts and customers: stock numbers and their lines, loss and overflow
/// totals, the restock and alarm lists, the chart of accounts and its picker, the ledgers, receivables, and the members'
/// customers, contact records, reminders, services and contacts.</summary>
public class JxcAdminTests
{
    /// <summary>
    /// Delegates to Jxc.Name, so every seeded name ends in the run's stamp plus a counter and is
    /// unique within the run; a search on such a name finds only this test's rows.
    /// </summary>
    static string Name(string head) => Jxc.Name(head);

    /// <summary>The texts of the labels of a list whose ids end with that id (and the row's index).</summary>
    static string[] Labels(string html, string id) =>
        Regex.Matches(html, "id=\"[^\"]*" + id + "(_\\d+)?\"[^>]*>([^<]*)<").Select(m => m.Groups[2].Value).ToArray();

    /// <summary>
    /// Inserts a bare user in group 1 and returns its new UserID through the returning clause;
    /// tests use it as a product seller, a ledger owner or the member behind a customer.
    /// </summary>
    static int Seller(string name) => Convert.ToInt32(Db.Scalar("insert into HL_User(UserName,GroupID) values(@n,1) returning UserID", ("n", name)));

    // ---- stock numbers ----

    [Fact]
    public async Task AdminSeesTheStockOfProductsWithTheirValueAndTotals()
    {
        // Two products of one seller: 甲 at 12.5 with 4 in stock and 乙 at 3 with 10 and ProductType
        // 2. Their stock values are 12.5 × 4 = 50.00 and 3 × 10 = 30.00, making 14 items and 80.00
        // in all.
        string name = Name("库存品"), saler = Name("卖家");
        int s = Seller(saler);
        Jxc.Product(s, name + "甲", 12.5m, 4);
        Jxc.Product(s, name + "乙", 3, 10, "ProductType=2");
        var admin = SignedIn.Admin();

        // A ProductType of abc, which is no number, still lets the page list both products; the
        // name search narrows the list to this test's two.
        var page = await admin.GetAsync("/Admin/Admin_Stock_StockNumber.aspx?ProductType=abc&DetailSearch=product_name&DetailSearchName=" + Uri.EscapeDataString(name));
        Assert.Equal(new[] { "30.00", "50.00" }, Labels(page.Html, "lblMoney"));
        Assert.Equal("14", Jxc.Label(page.Html, "lblTotalCount"));
        Assert.Equal("80.00", Jxc.Label(page.Html, "lblTotalMoney"));

        // The postback filters on product type 2 and the seller's name, which leaves only 乙 and
        // its 30.00.
        page = await admin.PostBackAsync("/Admin/Admin_Stock_StockNumber.aspx",
            new() { ["ddlProdcutType"] = "2", ["ddlDetailSearchType"] = "saler_name", ["DetailSearchName"] = saler }, "btnSearch");
        Assert.Equal(new[] { "30.00" }, Labels(page.Html, "lblMoney"));
        Assert.Contains(name + "乙", page.Html);
    }

    [Fact]
    public async Task StockPagesNeedTheStockRight()
    {
        // The admin from CardTests.AdminWithout(45) has to be refused on all five stock pages,
        // including the detail page given a ProductID and the totals page given an unknown
        // stockType.
        var admin = CardTests.AdminWithout(45);
        foreach (string path in new[] { "Admin_Stock_StockNumber.aspx", "Admin_Stock_StockNumberDetail.aspx?ProductID=1",
            "Admin_Stock_DepotListTotal.aspx?stockType=bad", "Admin_Stock_ReStockList.aspx", "Admin_Stock_AlarmManage.aspx" })
        {
            // Each page is tried twice: by GET, and by PostBackFormOfAsync with a second, fully
            // signed-in admin passed in, so a postback must meet the same right check as the first
            // request.
            Assert.Contains(Jxc.NoRight, Jxc.Message(await admin.GetAsync("/Admin/" + path)));
            Assert.Contains(Jxc.NoRight, Jxc.Message(await admin.PostBackFormOfAsync(SignedIn.Admin(), "/Admin/" + path, null, null)));
        }
    }

    [Fact]
    public async Task AProductsStockLinesCountInAsPlusAndOutAsMinus()
    {
        // The product has price 10 and no stock, so the page's counts and money come from the
        // document lines alone.
        int p = Jxc.Product(0, Name("明细品"), 10, 0);
        string inNumber = Name("BY"), outNumber = Name("BS");
        // Four lines on one product. The overflow of 5 at status 1 and the loss of 2 at status 3
        // count. The xsgjd line of 9 and the loss of 7 still at status 2 must stay out of the
        // list.
        Jxc.Line(Jxc.Doc(0, 0, "baoyi", inNumber, status: 1), p, 5, 10);
        Jxc.Line(Jxc.Doc(0, 0, "bad", outNumber, status: 3), p, 2, 10);
        Jxc.Line(Jxc.Doc(0, 0, "xsgjd", Name("GJ"), status: 3), p, 9, 10);
        Jxc.Line(Jxc.Doc(0, 0, "bad", Name("BS"), status: 2), p, 7, 10);
        var admin = SignedIn.Admin();

        var page = await admin.GetAsync("/Admin/Admin_Stock_StockNumberDetail.aspx?ProductID=" + p);
        // Losses show as negative counts and overflows as positive ones; the labels are sorted so
        // row order does not matter. The totals are 5 − 2 = 3 items and 3 × 10 = 30.00.
        Assert.Equal(new[] { "-2", "5" }, Labels(page.Html, "lblStockCount").OrderBy(x => x));
        Assert.Equal("3", Jxc.Label(page.Html, "lblTotalCount"));
        Assert.Equal("30.00", Jxc.Label(page.Html, "lblTotalMoney"));

        // Searching by the loss document's number leaves its single line: −2 items worth −2 × 10 =
        // −20.00.
        page = await admin.PostBackAsync(page.Html, new() { ["txtSearchInfoNumber"] = outNumber }, "btnSearch");
        Assert.Equal(new[] { "-2" }, Labels(page.Html, "lblStockCount"));
        Assert.Equal("-20.00", Jxc.Label(page.Html, "lblTotalMoney"));

        // A begin date after the end date is refused with Jxc.DateTimeErr instead of a list.
        page = await admin.PostBackAsync(page.Html, new() { ["txtSearchBeginDate"] = "2024-05-02", ["txtSearchEndDate"] = "2024-05-01" }, "btnSearch");
        Assert.Equal(Jxc.DateTimeErr, Jxc.Message(page));
    }

    // ---- loss and overflow totals ----

    [Fact]
    public async Task LossesOfThisMonthAreSummedPerProductAndPriceAndOneProductsLinesListed()
    {
        // serial is the product's generated ProductNum; the totals page takes it through the
        // InfoNumber parameter to narrow the summary to this product.
        int p = Jxc.Product(0, Name("损品"), 10, 0);
        string serial = (string)Db.Scalar("select ProductNum from HLShop_Product where ProductID=" + p);
        // Loss lines at price 10 of 2 (status 3) and 3 (status 2), and 1 at price 12, are all
        // dated now by Jxc.Doc. The overflow line and the loss backdated to 2001 must not count in
        // this month's loss summary.
        Jxc.Line(Jxc.Doc(0, 0, "bad", Name("BS")), p, 2, 10);
        Jxc.Line(Jxc.Doc(0, 0, "bad", Name("BS"), status: 2), p, 3, 10);
        Jxc.Line(Jxc.Doc(0, 0, "bad", Name("BS")), p, 1, 12);
        Jxc.Line(Jxc.Doc(0, 0, "baoyi", Name("BY"), status: 1), p, 8, 10);
        Jxc.Line(Jxc.Doc(0, 0, "bad", Name("BS"), set: "StockDate='2001-01-01'"), p, 4, 10);
        var admin = SignedIn.Admin();

        var page = await admin.GetAsync("/Admin/Admin_Stock_DepotListTotal.aspx?stockType=bad&InfoNumber=" + serial);
        Assert.Contains("报损单汇总表", page.Html);
        // There is one row per product and price: 2 + 3 = 5 at 10 gives 50.00, and 1 at 12 gives
        // 12.00. The footer adds up to 6 items and 62.00; the 2001 line of 4 and the overflow of 8
        // are left out.
        Assert.Equal(new[] { "12.00", "50.00" }, Labels(page.Html, "lblMoney").OrderBy(x => x));
        Assert.Equal("6", Jxc.Label(page.Html, "lblFootCount"));
        Assert.Equal("62.00", Jxc.Label(page.Html, "lblFootMoney"));

        // The checkinfo action lists one product's loss lines from the first of the current month.
        // It reaches the same 6 and 62.00 and shows each line's document status as text, so lines
        // at status 2 and status 3 both appear.
        page = await admin.GetAsync($"/Admin/Admin_Stock_DepotListTotal.aspx?action=checkinfo&stockType=bad&ProductID={p}&BeginTime={DateTime.Now:yyyy-MM-01}");
        Assert.Contains("报损单明细表", page.Html);
        Assert.Equal("6", Jxc.Label(page.Html, "lblItemFootStockCount"));
        Assert.Equal("62.00", Jxc.Label(page.Html, "lblItemFootMoney"));
        Assert.Contains("<td>处理中</td>", page.Html);
        Assert.Contains("<td>已出库</td>", page.Html);

        // The same date-order check guards the overflow summary, here given through the query
        // string.
        page = await admin.GetAsync("/Admin/Admin_Stock_DepotListTotal.aspx?stockType=baoyi&BeginTime=2024-05-02&EndTime=2024-05-01");
        Assert.Equal(Jxc.DateTimeErr, Jxc.Message(page));
    }

    // ---- restock and alarm lists ----

    [Fact]
    public async Task TheRestockListShowsProductsBookedBeyondTheirStockWithTheirSeller()
    {
        // shortOne has 1 in stock and enough has 9. The out-of-stock log books 4 of shortOne still
        // at NoticeStatue 0, 10 more of it at NoticeStatue 1, and 2 of enough.
        string saler = Name("补货商");
        int s = Seller(saler);
        string enoughName = Name("足");
        int shortOne = Jxc.Product(s, Name("缺"), 5, 1), enough = Jxc.Product(s, enoughName, 5, 9);
        Db.Execute("insert into HL_OutStockLog(ProductID,BookCount,NoticeStatue) values(@a,4,0),(@a,10,1),(@b,2,0)", ("a", shortOne), ("b", enough));

        var page = await SignedIn.Admin().PostBackAsync("/Admin/Admin_Stock_ReStockList.aspx",
            new() { ["ddlDetailSearchType"] = "saler_name", ["DetailSearchName"] = saler }, "SeachBut");

        // The row reads id, name, seller, price 5.00, booked 4, stock 1, short 4 − 1 = 3, so the
        // booking of 10 at NoticeStatue 1 is not summed in. enough, with 2 booked against 9 in
        // stock, is not listed.
        Assert.Matches($"<td>{shortOne}</td><td>[^<]*</td><td>{saler}</td><td>5.00</td><td>4</td><td>1</td><td>3</td>", page.Html);
        Assert.DoesNotContain(enoughName, page.Html);
    }

    [Fact]
    public async Task TheAlarmListShowsProductsAtOrBelowTheirAlarmLevel()
    {
        string name = Name("报警品");
        int s = Seller(Name("报警商"));
        // All four have alarm level 5: 低 holds 3 and is in class 2, 下架 holds exactly 5 but is off
        // sale, 够 holds 6, and 删 is deleted.
        int low = Jxc.Product(s, name + "低", 1, 3, "AlarmNum=5,ClassID=2");
        int off = Jxc.Product(s, name + "下架", 1, 5, "AlarmNum=5,EnableSale=0");
        Jxc.Product(s, name + "够", 1, 6, "AlarmNum=5");
        Jxc.Product(s, name + "删", 1, 0, "AlarmNum=5,IsDeleted=1");
        var admin = SignedIn.Admin();

        // Without an EnableSale filter, a stock equal to the level is listed as well as one below
        // it, so 低 and 下架 both show; 6 above the level does not, and neither does a deleted
        // product.
        var page = await admin.GetAsync("/Admin/Admin_Stock_AlarmManage.aspx?DetailSearch=product_name&DetailSearchName=" + Uri.EscapeDataString(name));
        Assert.Contains($"<td>{low}</td>", page.Html);
        Assert.Contains($"<td>{off}</td>", page.Html);
        Assert.DoesNotContain(name + "够", page.Html);
        Assert.DoesNotContain(name + "删", page.Html);

        // EnableSale=1 keeps only products on sale; the row also shows the name of class 2 as the
        // seeded classes have it.
        page = await admin.GetAsync("/Admin/Admin_Stock_AlarmManage.aspx?EnableSale=1&DetailSearch=product_name&DetailSearchName=" + Uri.EscapeDataString(name));
        Assert.Contains($"<td>{low}</td><td>{name}低</td><td>女装</td>", page.Html);
        Assert.DoesNotContain($"<td>{off}</td>", page.Html);
    }

    // ---- the chart of accounts ----

    [Fact]
    public async Task AdminAddsATopSubjectAndAChildUnderItWithTheNumbersThePageProposes()
    {
        var admin = SignedIn.Admin();
        string name = Name("科目");
        // The page proposes the next top subject number: the highest root among top-level subjects
        // plus one, followed by 001. With a highest root of 6 the proposal is 7001.
        int root = Convert.ToInt32(Db.Scalar("select max(AccountSRootID) from HLJXC_AccountSubject where AccountSParentID=0")) + 1;
        var page = await admin.GetAsync("/Admin/Admin_JXC_AccountSubject.aspx?action=addinfo");
        Assert.Contains($"value=\"{root}001\"", page.Html);

        // Posting with the proposed number left in the form stores a top subject with parent 0,
        // the new root, depth 0, that number, and the spell and balance side given.
        page = await admin.PostBackAsync(page.Html, new() { ["txtAccountSName"] = name, ["txtAccountSSpell"] = "km", ["ddlAccountSLend"] = "贷" }, "btnAdd");
        Assert.Equal("会计科目信息添加成功！", Jxc.Message(page));
        int id = Jxc.Subject(name);
        Assert.Equal($"0 {root} 0 {root}001 km 贷", Db.Scalar($"select AccountSParentID||' '||AccountSRootID||' '||AccountSDepth||' '||AccountSNumber||' '||AccountSSpell||' '||AccountSLend from HLJXC_AccountSubject where AccountSubjectID={id}"));

        // For a child the proposal is the parent's number followed by 10, so 7001 gives 700110.
        // The stored child keeps the parent's root and sits at depth 1.
        page = await admin.GetAsync($"/Admin/Admin_JXC_AccountSubject.aspx?action=addinfoChild&InfoID={id}");
        Assert.Contains($"value=\"{root}00110\"", page.Html);
        page = await admin.PostBackAsync(page.Html, new() { ["txtAccountSName"] = name + "子" }, "btnAdd");
        Assert.Equal("子科目信息添加成功！", Jxc.Message(page));
        // After a child is saved, the page leads back to the parent's child list through
        // ASParentID.
        Assert.Contains($"ASParentID={id}", page.Html);
        Assert.Equal($"{id} {root} 1 {root}00110", Db.Scalar($"select AccountSParentID||' '||AccountSRootID||' '||AccountSDepth||' '||AccountSNumber from HLJXC_AccountSubject where AccountSName=@n", ("n", name + "子")));

        // The child list for that parent carries the child's name in its GetAttribute call.
        page = await admin.GetAsync($"/Admin/Admin_JXC_AccountSubject.aspx?ASParentID={id}");
        Assert.Contains($"GetAttribute('{name}子'", page.Html);
    }

    [Fact]
    public async Task AdminRenamesASubjectAndTheNextChildNumberSkipsOneTaken()
    {
        var admin = SignedIn.Admin();
        // A child of 损益 is inserted directly with the placeholder number x and depth 1, copying
        // the parent's root.
        int parent = Jxc.Subject("损益");
        int child = Convert.ToInt32(Db.Scalar("insert into HLJXC_AccountSubject(AccountSParentID,AccountSRootID,AccountSDepth,AccountSNumber,AccountSName) " +
            "select AccountSubjectID,AccountSRootID,1,'x',@n from HLJXC_AccountSubject where AccountSubjectID=@p returning AccountSubjectID", ("n", Name("改前")), ("p", parent)));

        // The edit form wires its parent picker to the hidden field hfAccountSParentID; the quotes
        // come back HTML-encoded as &#39;.
        var page = await admin.GetAsync($"/Admin/Admin_JXC_AccountSubject.aspx?action=editinfo&InfoID={child}");
        Assert.Contains("SelectAccountSubjectParentID(&#39;hfAccountSParentID&#39;)", page.Html);
        string renamed = Name("改后");
        // Renaming and setting the auxiliary check must leave the parent untouched.
        page = await admin.PostBackAsync(page.Html, new() { ["txtAccountSName"] = renamed, ["ddlAccountSAuxiliaryCheck"] = "客户" }, "btnAdd");
        Assert.Equal("会计科目信息修改成功！", Jxc.Message(page));
        Assert.Equal($"{renamed} 客户 {parent}", Db.Scalar($"select AccountSName||' '||AccountSAuxiliaryCheck||' '||AccountSParentID from HLJXC_AccountSubject where AccountSubjectID={child}"));

        // 损益 (3001) has children numbered 300110 on; with one more child the proposal is a free one of them
        page = await admin.GetAsync($"/Admin/Admin_JXC_AccountSubject.aspx?action=addinfoChild&InfoID={parent}");
        // The number box may write its id before or after its value, so the regex has one group
        // per order. Skip(1) drops the whole match, and the first group that matched holds the
        // proposal.
        string proposed = Regex.Match(page.Html, "id=\"txtAccountSNumber\"[^>]*value=\"([^\"]*)\"|value=\"([^\"]*)\"[^>]*id=\"txtAccountSNumber\"").Groups.Values.Skip(1).First(g => g.Success).Value;
        // Whatever is proposed must start with the parent's 3001 and belong to no stored subject.
        Assert.StartsWith("3001", proposed);
        Assert.Equal(0L, Db.Scalar("select count(*) from HLJXC_AccountSubject where AccountSNumber=@n", ("n", proposed)));
    }

    [Fact]
    public async Task TheParentPickerMarksTheDefaultSubjectAndHandsTheChosenIdBack()
    {
        int id = Jxc.Subject("应收账款");
        // DefaultValue names the subject the tree should mark as chosen.
        var page = await SignedIn.Admin().GetAsync("/Admin/Admin_JXC_AccountSubjectTV.aspx?DefaultValue=" + id);

        // The marked subject's cell has class TVAccountSubject_2, and its link's click hands the
        // subject id back through window.returnValue and then closes the window.
        Assert.Matches($"<td class=\"TVAccountSubject_2\"[^>]*><a [^>]*><a\\s+style=\"cursor:pointer\" id='node{id}'onclick='javascript:window.returnValue={id};window.close\\(\\);'>应收账款</a>", page.Html);
        Assert.Contains("src=\"Images/base.gif\"", page.Html);
        Assert.Contains("src=\"Images/folder_icon.gif\"", page.Html);
        // The icon the tree points at must also be served, here to a new Site on which no sign-in
        // was made.
        Assert.Equal(200, (await new Site().GetAsync("/Admin/Images/folder_icon.gif")).Status);
    }

    [Fact]
    public async Task TheChartOfAccountsNeedsItsRight()
    {
        // The chart page and its picker both refuse an admin from CardTests.AdminWithout(46), on
        // GET and on postback.
        var admin = CardTests.AdminWithout(46);
        Assert.Contains(Jxc.NoRight, Jxc.Message(await admin.GetAsync("/Admin/Admin_JXC_AccountSubject.aspx")));
        Assert.Contains(Jxc.NoRight, Jxc.Message(await admin.GetAsync("/Admin/Admin_JXC_AccountSubjectTV.aspx")));
        Assert.Contains(Jxc.NoRight, Jxc.Message(await admin.PostBackFormOfAsync(SignedIn.Admin(), "/Admin/Admin_JXC_AccountSubjectTV.aspx", null, null)));
    }

    // ---- ledgers ----

    /// <summary>A member with May and June 2024 vouchers: 应收账款 100 debit (May) and 50 (June), 商品销售收入
    /// 100 credit (May), 运输费 10 debit and 10 credit (May).</summary>
    static string MemberWithVouchers()
    {
        // The owner is a fresh user, so ledger pages filtered by ownername show only these five
        // entries.
        string name = Name("记账人");
        int owner = Seller(name);
        // One voucher is dated 10 May 2024 and one 10 June 2024; Jxc.Entry looks each subject up
        // by its name.
        int may = Jxc.Voucher(owner, Name("JZPZ"), "2024-05-10"), june = Jxc.Voucher(owner, Name("JZPZ"), "2024-06-10");
        Jxc.Entry(may, "应收账款", 100, 0);
        Jxc.Entry(may, "商品销售收入", 0, 100);
        Jxc.Entry(may, "运输费", 10, 0);
        Jxc.Entry(may, "运输费", 0, 10);
        Jxc.Entry(june, "应收账款", 50, 0);
        return name;
    }

    [Fact]
    public async Task TheLedgerSummarySumsEachSubjectPerMonthWithItsBalanceSide()
    {
        // selYear 2024 and the owner's name pick out exactly the vouchers made by
        // MemberWithVouchers.
        string owner = MemberWithVouchers();
        var page = await SignedIn.Admin().GetAsync("/Admin/Admin_JXC_AccountSubjectTotal.aspx?selYear=2024&ownername=" + Uri.EscapeDataString(owner));

        // Each side label is paired with the amount label at the same position, then sorted. 应收账款
        // gives 借100.00 for May and 借50.00 for June, and 商品销售收入 gives 贷100.00. 运输费, with 10 on
        // each side, balances to 平0.00.
        var sides = Labels(page.Html, "lblLend").Zip(Labels(page.Html, "lblMoney"), (l, m) => l + m).OrderBy(x => x);
        Assert.Equal(new[] { "借100.00", "借50.00", "平0.00", "贷100.00" }, sides);
        // a subject's name shows on its first month only
        Assert.Single(Regex.Matches(page.Html, ">应收账款<"));
    }

    [Fact]
    public async Task TheLedgerSummaryRefusesABeginMonthAfterTheEndAndSaysWhenThereIsNothing()
    {
        var admin = SignedIn.Admin();
        // Months come through the query string here, and 6 after 5 is refused before any search.
        var page = await admin.GetAsync("/Admin/Admin_JXC_AccountSubjectTotal.aspx?BeginMonth=6&EndMonth=5");
        Assert.Equal("开始的月份不能大于结束月份！", Jxc.Message(page));

        // An owner name that matches no one leaves the list empty and shows the no-data text.
        page = await admin.GetAsync("/Admin/Admin_JXC_AccountSubjectTotal.aspx?ownername=" + Name("无人"));
        Assert.Contains("没有您要查的数据！", page.Html);
        // The ledger summary also needs the right that CardTests.AdminWithout(43) leaves out.
        Assert.Contains(Jxc.NoRight, Jxc.Message(await CardTests.AdminWithout(43).GetAsync("/Admin/Admin_JXC_AccountSubjectTotal.aspx")));
    }

    [Fact]
    public async Task TheDetailedLedgerListsEachLineWithItsSideAndPageTotals()
    {
        string owner = MemberWithVouchers();
        var admin = SignedIn.Admin();
        // There are five rows, one per entry. Debits add to 100 + 10 + 50 = 160.00 and credits to
        // 100 + 10 = 110.00, so the total is 160 − 110 = 50.00 on the 借 side.
        var page = await admin.GetAsync("/Admin/Admin_JXC_AccountSubjectDetailMoney.aspx?selYear=2024&ownername=" + Uri.EscapeDataString(owner));
        Assert.Equal(5, Labels(page.Html, "lblRow").Length);
        Assert.Equal("160.00", Jxc.Label(page.Html, "lblTotalBorrowPrice"));
        Assert.Equal("110.00", Jxc.Label(page.Html, "lblTotalLoanPrice"));
        Assert.Equal("借", Jxc.Label(page.Html, "lblTotalLend"));
        Assert.Equal("50.00", Jxc.Label(page.Html, "lblTotalMoney"));

        // Filtering on 商品销售收入 leaves its one credit line of 100, shown as 贷 with a total of
        // 100.00.
        page = await admin.PostBackAsync(page.Html, new() { ["ddlSubject"] = Jxc.Subject("商品销售收入").ToString() }, "btnSearch");
        Assert.Equal(new[] { "贷" }, Labels(page.Html, "lblLend"));
        Assert.Equal("100.00", Jxc.Label(page.Html, "lblTotalMoney"));

        // A begin month of 7 after an end month of 3 is refused on postback too.
        page = await admin.PostBackAsync(page.Html, new() { ["ddlBeginMonth"] = "7", ["ddlEndMonth"] = "3" }, "btnSearch");
        Assert.Equal("开始的月份不能大于结束月份！", Jxc.Message(page));
    }

    // ---- receivables ----

    [Fact]
    public async Task AdminSeesWhatBuyersStillOweWithoutTrackingAndPurchaseDocuments()
    {
        string buyer = Name("欠款买家");
        // The order totals 200 + 10 + 5 = 215. Its outSell document asks 218 with a fee of 3, of
        // which 100 is received, so 118 is still owed. The xsgjd and inPurchase documents of the
        // same buyer are unpaid but must not show.
        Jxc.Doc(0, Jxc.Order(0, buyer, 200, 10, 5), "outSell", Name("XSCKD"), 218, 100, 3);
        Jxc.Doc(0, Jxc.Order(0, buyer, 40, 0, 0), "xsgjd", Name("GJ"), 40);
        Jxc.Doc(0, Jxc.Order(0, buyer, 60, 0, 0), "inPurchase", Name("CG"), 60);
        var admin = SignedIn.Admin();

        var page = await admin.PostBackAsync("/Admin/Admin_JXC_SearchReceiptMoney.aspx", new() { ["txtSearchBuyerName"] = buyer }, "btnSearch");
        // One row owes 218 − 100 = 118.00, and the footer totals the listed receipt money, 218.00.
        Assert.Equal(new[] { "118.00" }, Labels(page.Html, "lblNoReceiptMoney"));
        Assert.Equal("218.00", Jxc.Label(page.Html, "lblTotalReceiptMoney"));

        page = await admin.PostBackAsync(page.Html, new() { ["txtSearchBeginDate"] = "2024-05-02", ["txtSearchEndDate"] = "2024-05-01" }, "btnSearch");
        Assert.Equal(Jxc.DateTimeErr, Jxc.Message(page));
        Assert.Contains(Jxc.NoRight, Jxc.Message(await CardTests.AdminWithout(43).GetAsync("/Admin/Admin_JXC_SearchReceiptMoney.aspx")));
        // The receivable page, the overdue page and both ledger pages are each posted back by that
        // restricted admin with the full admin passed in, and each must refuse.
        foreach (string path in new[] { "SearchReceiptMoney", "OverdueReceiptMoney", "AccountSubjectDetailMoney", "AccountSubjectTotal" })
            Assert.Contains(Jxc.NoRight, Jxc.Message(await CardTests.AdminWithout(43).PostBackFormOfAsync(admin, $"/Admin/Admin_JXC_{path}.aspx", null, null)));
    }

    [Fact]
    public async Task OverdueReceivablesAreThoseUnpaidPastTheirDeadline()
    {
        string buyer = Name("逾期买家");
        // Three sales documents of one buyer. 80 with 30 received, due three days ago, owes 50. 70
        // is unpaid but due in three days. 60 is fully paid and due three days ago. Only the first
        // is both unpaid and past its deadline.
        Jxc.Doc(0, Jxc.Order(0, buyer, 80, 0, 0), "outSell", Name("XSCKD"), 80, 30, set: "ReceiptEndDate=getdate()-interval '3 day'");
        Jxc.Doc(0, Jxc.Order(0, buyer, 70, 0, 0), "outSell", Name("XSCKD"), 70, 0, set: "ReceiptEndDate=getdate()+interval '3 day'");
        Jxc.Doc(0, Jxc.Order(0, buyer, 60, 0, 0), "outSell", Name("XSCKD"), 60, 60, set: "ReceiptEndDate=getdate()-interval '3 day'");
        var admin = SignedIn.Admin();

        var page = await admin.GetAsync("/Admin/Admin_JXC_OverdueReceiptMoney.aspx?BuyerName=" + Uri.EscapeDataString(buyer));
        Assert.Equal(new[] { "50.00" }, Labels(page.Html, "lblNoReceiptMoney"));
        Assert.Equal("50.00", Jxc.Label(page.Html, "lblTotalNoReceiptMoney"));

        // Jxc.Doc dates every document now, so a begin date of tomorrow leaves the overdue list
        // empty.
        page = await admin.PostBackAsync(page.Html, new() { ["txtSearchBeginDate"] = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd") }, "btnSearch");
        Assert.Empty(Labels(page.Html, "lblNoReceiptMoney"));
        page = await admin.PostBackAsync(page.Html, new() { ["txtSearchBeginDate"] = "2024-05-02", ["txtSearchEndDate"] = "2024-05-01" }, "btnSearch");
        Assert.Equal(Jxc.DateTimeErr, Jxc.Message(page));
    }

    // ---- customer views ----

    static int Client(string name, string type = "101") => ClientRelationTests.AddClient(Seller(Name("会员")), name, type, "111", "171");

    /// <summary>
    /// Builds the URL of an admin customer page from the part between Admin_Client_ and .aspx, plus
    /// a query string.
    /// </summary>
    static string Path(string page, string query) => $"/Admin/Admin_Client_{page}.aspx?{query}";

    [Fact]
    public async Task AdminListsEveryMembersCustomersFiltersThemAndViewsAPersonAndACompany()
    {
        string name = Name("客户");
        // Each Client call makes its customer under a new member. Type 101 is listed as 个人客户 and
        // type 102 as 企业客户.
        int person = Client(name + "甲"), company = Client(name + "乙", "102");
        // The contacts must belong to the same member as the customer, so the owner is read back
        // from HL_Client.
        int owner = Convert.ToInt32(Db.Scalar("select Owner from HL_Client where ClientID=" + person));
        ClientRelationTests.AddContact(person, owner, Name("张"), "zhang@mail.example");
        Db.Execute("update HL_ClientContacter set Country='中国',Company='某公司' where ClientID=" + person);
        // The company customer keeps its company name and bank account in HL_ClientCompany, keyed
        // by ClientID.
        Db.Execute("insert into HL_ClientCompany(ClientID,CompanyName,BankAccount) values(@c,@n,'6222')", ("c", company), ("n", name + "有限公司"));
        string boss = Name("李");
        ClientRelationTests.AddContact(company, owner, boss, "", "13900000001");
        var admin = SignedIn.Admin();

        var page = await admin.GetAsync(Path("ClientManage", "KeHuName=" + Uri.EscapeDataString(name)));
        Assert.Contains($"<td>{name}甲</td><td>个人客户</td><td>VIP客户</td>", page.Html);
        Assert.Contains($"<td>{name}乙</td><td>企业客户</td>", page.Html);
        // Filtering on type 101 keeps the person and drops the company.
        page = await admin.PostBackAsync(page.Html, new() { ["ddl_ClientType"] = "101" }, "SeachBut");
        Assert.DoesNotContain(name + "乙", page.Html);

        // With only the person left, the list's check link opens the person's view, whose URL
        // carries clientType=PersonType.
        page = await admin.PostBackAsync(page.Html, null, "lbtnCheck", "");
        Assert.Contains($"clientType=PersonType&action=checkinfo&clientID={person}", page.Url.ToString());
        Assert.Equal(name + "甲", Jxc.Label(page.Html, "lblClientName"));
        Assert.Equal("zhang@mail.example", Jxc.Label(page.Html, "lblEmail"));
        Assert.Contains("<td>区域</td><td>华东</td>", page.Html);
        Assert.Contains("<td>性别</td><td>女</td>", page.Html);

        // The company view is opened directly with clientType=CompanyType. It shows the company
        // name and the contact row, where the empty mail becomes &nbsp;, and it has no person
        // table.
        page = await admin.GetAsync(Path("ClientManage", $"action=checkinfo&clientType=CompanyType&clientID={company}"));
        Assert.Equal(name + "有限公司", Jxc.Label(page.Html, "lblCompanyName"));
        Assert.Contains($"<td>{boss}</td><td>&nbsp;</td><td>13900000001</td>", page.Html);
        Assert.DoesNotContain("tb_person", page.Html);
    }

    [Fact]
    public async Task CustomerViewsNeedTheCustomerRight()
    {
        // Every customer page must show exactly Jxc.NoRight to the admin from
        // CardTests.AdminWithout(44), both by GET and on a postback.
        var admin = CardTests.AdminWithout(44);
        foreach (string page in new[] { "ClientManage", "AnnalManage", "RemindManage", "ServiceManage", "ContacterManage" })
        {
            Assert.Equal(Jxc.NoRight, Jxc.Message(await admin.GetAsync(Path(page, ""))));
            Assert.Equal(Jxc.NoRight, Jxc.Message(await admin.PostBackFormOfAsync(SignedIn.Admin(), Path(page, ""), null, null)));
        }
    }

    [Fact]
    public async Task RecordReminderAndServiceListsRefuseABeginDateAfterTheEnd()
    {
        var admin = SignedIn.Admin();
        foreach (string page in new[] { "AnnalManage", "RemindManage", "ServiceManage" })
        {
            // The record, reminder and service lists each refuse a begin time after the end time
            // when searching.
            var result = await admin.PostBackAsync(Path(page, ""), new() { ["txtBeginTime"] = "2024-05-02", ["txtEndTime"] = "2024-05-01" }, "SeachBut");
            Assert.Equal(Jxc.DateTimeErr, Jxc.Message(result));
        }
    }

    [Fact]
    public async Task ContactRecordsAreListedByWeekAndOneIsViewed()
    {
        string name = Name("记录客户"), now = Name("本周人"), before = Name("上周人");
        int client = Client(name);
        ClientRelationTests.AddContact(client, 0, now);
        // One record is dated now for the contact now, with relation type 332; the other is dated
        // seven days back for before.
        int annal = Convert.ToInt32(Db.Scalar("insert into HL_ClientAnnal(ClientID,Contacter,RelationType,RelationTime,AnnalContent,Inputer) " +
            "values(@c,@w,'332',getdate(),'谈了价格','录入员') returning ClientAnnalID", ("c", client), ("w", now)));
        Db.Execute("insert into HL_ClientAnnal(ClientID,Contacter,RelationTime) values(@c,@w,getdate()-interval '7 day')", ("c", client), ("w", before));
        var admin = SignedIn.Admin();

        // week lists only records of the current week and weeklast only those of the week before,
        // so the two records land in different lists.
        var page = await admin.GetAsync(Path("AnnalManage", "RelationTime=week&KeHuName=" + Uri.EscapeDataString(name)));
        Assert.Contains($"<td>{name}</td>", page.Html);
        Assert.Contains(now, page.Html);
        Assert.DoesNotContain(before, page.Html);
        page = await admin.GetAsync(Path("AnnalManage", "RelationTime=weeklast&KeHuName=" + Uri.EscapeDataString(name)));
        Assert.Contains(before, page.Html);
        Assert.DoesNotContain(now, page.Html);

        // The record view shows the stored relation type 332 as 上门拜访, with the contacter and
        // content as stored.
        page = await admin.GetAsync(Path("AnnalManage", "action=checkinfo&annalID=" + annal));
        Assert.Equal(now, Jxc.Label(page.Html, "lblContacter"));
        Assert.Equal("上门拜访", Jxc.Label(page.Html, "lblRelationType"));
        Assert.Equal("谈了价格", Jxc.Label(page.Html, "lblAnnalContent"));
    }

    [Fact]
    public async Task RemindersAreListedByStatusWithTheirChannelsAndOneIsViewed()
    {
        string name = Name("提醒客户"), open = Name("待办"), done = Name("已办");
        int client = Client(name);
        // An open reminder (Status 0) has both the mail and the SMS flags set. A handled one
        // (Status 1) carries the done name in its contacter field, so its absence can be checked.
        int id = Convert.ToInt32(Db.Scalar("insert into HL_ClientRemindItem(CorrelativeClient,CorrelativeContacter,RemindContent,RemindTime,RemindByEmail,RemindBySms,Status) " +
            "values(@c,'',@t,getdate(),1,1,0) returning RemindId", ("c", client), ("t", open)));
        Db.Execute("insert into HL_ClientRemindItem(CorrelativeClient,CorrelativeContacter,RemindTime,Status) values(@c,@t,getdate(),1)", ("c", client), ("t", done));
        var admin = SignedIn.Admin();

        // Status 0 lists only the open reminder, with each channel shown by its icon and a link
        // carrying its RemindId.
        var page = await admin.PostBackAsync(Path("RemindManage", ""), new() { ["ddlStatus"] = "0", ["txtSearchClientName"] = name }, "SeachBut");
        Assert.Contains("src=\"../Images/Client/mail.gif\"", page.Html);
        Assert.Contains("src=\"../Images/Client/phone.gif\"", page.Html);
        Assert.Contains($"RemindId={id}", page.Html);
        Assert.DoesNotContain(done, page.Html);

        page = await admin.GetAsync(Path("RemindManage", "action=checkinfo&RemindId=" + id));
        Assert.Equal(open, Jxc.Label(page.Html, "lblRemindContent"));
        Assert.Equal("未处理", Jxc.Label(page.Html, "lblResult"));
        // Each channel that is set adds its text followed by &nbsp;, so with both set the label
        // holds two texts in a row.
        Assert.Equal("邮件提醒&nbsp;手机短信提醒&nbsp;", Jxc.Label(page.Html, "lblRemindFashion"));
    }

    [Fact]
    public async Task ServicesAreFilteredByTypeAndTitleAndOneWhoseContactIsGoneIsViewed()
    {
        string name = Name("服务客户"), title = Name("安装");
        int client = Client(name, "102");
        int contact = ClientRelationTests.AddContact(client, 0, Name("王"));
        // The local Service inserts an item for the contact with the given type and a title made
        // of the title plus that type, so each title names its type.
        int Service(string type) => Convert.ToInt32(Db.Scalar("insert into HL_ClientServiceItem(ClientID,ContacterID,ServiceTitle,ServiceType,ServiceMode,ServiceTime,ServiceResult) " +
            "values(@c,@k,@t,@y,'302',getdate(),'321') returning ItemID", ("c", client), ("k", contact), ("t", title + type), ("y", type)));
        Service("291");
        int id = Service("292");
        // The contact is deleted after both items exist, so the viewed item points at a contact
        // that is gone.
        Db.Execute("delete from HL_ClientContacter where ContacterID=" + contact);
        var admin = SignedIn.Admin();

        // Filtering on type 292 and the title keeps only the 292 item; its row shows the title,
        // the customer, and the type and mode as text.
        var page = await admin.PostBackAsync(Path("ServiceManage", ""), new() { ["ddlSearchServiceType"] = "292", ["txtSearchServiceTitle"] = title }, "SeachBut");
        Assert.Contains($"<td>{title}292</td><td>{name}</td><td>投诉</td><td>上门服务</td>", page.Html);
        Assert.DoesNotContain(title + "291", page.Html);

        page = await admin.GetAsync(Path("ServiceManage", "action=checkinfo&serviceItemID=" + id));
        // The view still loads with the contact missing, and the contacter label is left empty.
        Assert.Equal(200, page.Status);
        Assert.Equal(title + "292", Jxc.Label(page.Html, "lblServiceTitle"));
        Assert.Equal("", Jxc.Label(page.Html, "lblContacter"));
        Assert.Equal("已解决", Jxc.Label(page.Html, "lblServiceResult"));
    }

    [Fact]
    public async Task ContactsAreListedByCustomerAndNameAndOneIsViewedWithItsCountry()
    {
        string name = Name("联系客户"), wang = Name("王"), zhao = Name("赵");
        int client = Client(name);
        // wang has a mobile and, after the update, a country and an office phone; zhao has
        // neither.
        ClientRelationTests.AddContact(client, 0, wang, "", "13700000001");
        ClientRelationTests.AddContact(client, 0, zhao);
        Db.Execute("update HL_ClientContacter set Country='中国',Company='某公司',OfficePhone='0571-1' where TrueName=@n", ("n", wang));
        var admin = SignedIn.Admin();

        // Searching by customer name and contact name finds only wang, and the phone cell lists
        // the office number and the mobile on two lines.
        var page = await admin.PostBackAsync(Path("ContacterManage", ""), new() { ["txtSearchClientName"] = name, ["txtSearchTrueName"] = wang }, "SeachBut");
        Assert.Contains($"<td>{wang}</td><td>{name}</td><td>个人客户</td><td>VIP客户</td><td>办公：0571-1<br>手机：13700000001</td>", page.Html);
        Assert.DoesNotContain(zhao, page.Html);

        // The single row's check link opens the contact's view, which shows the customer, the
        // country and the sex.
        page = await admin.PostBackAsync(page.Html, null, "lbtnCheck", "");
        Assert.Contains("action=checkinfo&contacterID=", page.Url.ToString());
        Assert.Equal(name, Jxc.Label(page.Html, "lblClient"));
        Assert.Equal("中国", Jxc.Label(page.Html, "lblCountry"));
        Assert.Equal("女", Jxc.Label(page.Html, "lblSex"));
    }
}
