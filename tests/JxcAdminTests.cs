using System.Text.RegularExpressions;
using Xunit;

/// <summary>Administrators oversee stock and accounts (issue 17): stock numbers and their lines, loss and overflow
/// totals, the restock and alarm lists, the chart of accounts and its picker, the ledgers, receivables.</summary>
public class JxcAdminTests
{
    static string Name(string head) => Jxc.Name(head);

    /// <summary>The texts of the labels of a list whose ids end with that id (and the row's index).</summary>
    static string[] Labels(string html, string id) =>
        Regex.Matches(html, "id=\"[^\"]*" + id + "(_\\d+)?\"[^>]*>([^<]*)<").Select(m => m.Groups[2].Value).ToArray();

    static int Seller(string name) => Convert.ToInt32(Db.Scalar("insert into HL_User(UserName,GroupID) values(@n,1) returning UserID", ("n", name)));

    // ---- stock numbers ----

    [Fact]
    public async Task AdminSeesTheStockOfProductsWithTheirValueAndTotals()
    {
        string name = Name("库存品"), saler = Name("卖家");
        int s = Seller(saler);
        Jxc.Product(s, name + "甲", 12.5m, 4);
        Jxc.Product(s, name + "乙", 3, 10, "ProductType=2");
        var admin = SignedIn.Admin();

        var page = await admin.GetAsync("/Admin/Admin_Stock_StockNumber.aspx?ProductType=abc&DetailSearch=product_name&DetailSearchName=" + Uri.EscapeDataString(name));
        Assert.Equal(new[] { "30.00", "50.00" }, Labels(page.Html, "lblMoney"));
        Assert.Equal("14", Jxc.Label(page.Html, "lblTotalCount"));
        Assert.Equal("80.00", Jxc.Label(page.Html, "lblTotalMoney"));

        page = await admin.PostBackAsync("/Admin/Admin_Stock_StockNumber.aspx",
            new() { ["ddlProdcutType"] = "2", ["ddlDetailSearchType"] = "saler_name", ["DetailSearchName"] = saler }, "btnSearch");
        Assert.Equal(new[] { "30.00" }, Labels(page.Html, "lblMoney"));
        Assert.Contains(name + "乙", page.Html);
    }

    [Fact]
    public async Task StockPagesNeedTheStockRight()
    {
        var admin = CardTests.AdminWithout(45);
        foreach (string path in new[] { "Admin_Stock_StockNumber.aspx", "Admin_Stock_StockNumberDetail.aspx?ProductID=1",
            "Admin_Stock_DepotListTotal.aspx?stockType=bad", "Admin_Stock_ReStockList.aspx", "Admin_Stock_AlarmManage.aspx" })
            Assert.Contains(Jxc.NoRight, Jxc.Message(await admin.GetAsync("/Admin/" + path)));
    }

    [Fact]
    public async Task AProductsStockLinesCountInAsPlusAndOutAsMinus()
    {
        int p = Jxc.Product(0, Name("明细品"), 10, 0);
        string inNumber = Name("BY"), outNumber = Name("BS");
        Jxc.Line(Jxc.Doc(0, 0, "baoyi", inNumber, status: 1), p, 5, 10);
        Jxc.Line(Jxc.Doc(0, 0, "bad", outNumber, status: 3), p, 2, 10);
        Jxc.Line(Jxc.Doc(0, 0, "xsgjd", Name("GJ"), status: 3), p, 9, 10);
        Jxc.Line(Jxc.Doc(0, 0, "bad", Name("BS"), status: 2), p, 7, 10);
        var admin = SignedIn.Admin();

        var page = await admin.GetAsync("/Admin/Admin_Stock_StockNumberDetail.aspx?ProductID=" + p);
        Assert.Equal(new[] { "-2", "5" }, Labels(page.Html, "lblStockCount").OrderBy(x => x));
        Assert.Equal("3", Jxc.Label(page.Html, "lblTotalCount"));
        Assert.Equal("30.00", Jxc.Label(page.Html, "lblTotalMoney"));

        page = await admin.PostBackAsync(page.Html, new() { ["txtSearchInfoNumber"] = outNumber }, "btnSearch");
        Assert.Equal(new[] { "-2" }, Labels(page.Html, "lblStockCount"));
        Assert.Equal("-20.00", Jxc.Label(page.Html, "lblTotalMoney"));

        page = await admin.PostBackAsync(page.Html, new() { ["txtSearchBeginDate"] = "2024-05-02", ["txtSearchEndDate"] = "2024-05-01" }, "btnSearch");
        Assert.Equal(Jxc.DateTimeErr, Jxc.Message(page));
    }

    // ---- loss and overflow totals ----

    [Fact]
    public async Task LossesOfThisMonthAreSummedPerProductAndPriceAndOneProductsLinesListed()
    {
        int p = Jxc.Product(0, Name("损品"), 10, 0);
        string serial = (string)Db.Scalar("select ProductNum from HLShop_Product where ProductID=" + p);
        Jxc.Line(Jxc.Doc(0, 0, "bad", Name("BS")), p, 2, 10);
        Jxc.Line(Jxc.Doc(0, 0, "bad", Name("BS"), status: 2), p, 3, 10);
        Jxc.Line(Jxc.Doc(0, 0, "bad", Name("BS")), p, 1, 12);
        Jxc.Line(Jxc.Doc(0, 0, "baoyi", Name("BY"), status: 1), p, 8, 10);
        Jxc.Line(Jxc.Doc(0, 0, "bad", Name("BS"), set: "StockDate='2001-01-01'"), p, 4, 10);
        var admin = SignedIn.Admin();

        var page = await admin.GetAsync("/Admin/Admin_Stock_DepotListTotal.aspx?stockType=bad&InfoNumber=" + serial);
        Assert.Contains("报损单汇总表", page.Html);
        Assert.Equal(new[] { "12.00", "50.00" }, Labels(page.Html, "lblMoney").OrderBy(x => x));
        Assert.Equal("6", Jxc.Label(page.Html, "lblFootCount"));
        Assert.Equal("62.00", Jxc.Label(page.Html, "lblFootMoney"));

        page = await admin.GetAsync($"/Admin/Admin_Stock_DepotListTotal.aspx?action=checkinfo&stockType=bad&ProductID={p}&BeginTime={DateTime.Now:yyyy-MM-01}");
        Assert.Contains("报损单明细表", page.Html);
        Assert.Equal("6", Jxc.Label(page.Html, "lblItemFootStockCount"));
        Assert.Equal("62.00", Jxc.Label(page.Html, "lblItemFootMoney"));
        Assert.Contains("<td>处理中</td>", page.Html);
        Assert.Contains("<td>已出库</td>", page.Html);

        page = await admin.GetAsync("/Admin/Admin_Stock_DepotListTotal.aspx?stockType=baoyi&BeginTime=2024-05-02&EndTime=2024-05-01");
        Assert.Equal(Jxc.DateTimeErr, Jxc.Message(page));
    }

    // ---- restock and alarm lists ----

    [Fact]
    public async Task TheRestockListShowsProductsBookedBeyondTheirStockWithTheirSeller()
    {
        string saler = Name("补货商");
        int s = Seller(saler);
        string enoughName = Name("足");
        int shortOne = Jxc.Product(s, Name("缺"), 5, 1), enough = Jxc.Product(s, enoughName, 5, 9);
        Db.Execute("insert into HL_OutStockLog(ProductID,BookCount,NoticeStatue) values(@a,4,0),(@a,10,1),(@b,2,0)", ("a", shortOne), ("b", enough));

        var page = await SignedIn.Admin().PostBackAsync("/Admin/Admin_Stock_ReStockList.aspx",
            new() { ["ddlDetailSearchType"] = "saler_name", ["DetailSearchName"] = saler }, "SeachBut");

        Assert.Matches($"<td>{shortOne}</td><td>[^<]*</td><td>{saler}</td><td>5.00</td><td>4</td><td>1</td><td>3</td>", page.Html);
        Assert.DoesNotContain(enoughName, page.Html);
    }

    [Fact]
    public async Task TheAlarmListShowsProductsAtOrBelowTheirAlarmLevel()
    {
        string name = Name("报警品");
        int s = Seller(Name("报警商"));
        int low = Jxc.Product(s, name + "低", 1, 3, "AlarmNum=5,ClassID=2");
        int off = Jxc.Product(s, name + "下架", 1, 5, "AlarmNum=5,EnableSale=0");
        Jxc.Product(s, name + "够", 1, 6, "AlarmNum=5");
        Jxc.Product(s, name + "删", 1, 0, "AlarmNum=5,IsDeleted=1");
        var admin = SignedIn.Admin();

        var page = await admin.GetAsync("/Admin/Admin_Stock_AlarmManage.aspx?DetailSearch=product_name&DetailSearchName=" + Uri.EscapeDataString(name));
        Assert.Contains($"<td>{low}</td>", page.Html);
        Assert.Contains($"<td>{off}</td>", page.Html);
        Assert.DoesNotContain(name + "够", page.Html);
        Assert.DoesNotContain(name + "删", page.Html);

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
        int root = Convert.ToInt32(Db.Scalar("select max(AccountSRootID) from HLJXC_AccountSubject where AccountSParentID=0")) + 1;
        var page = await admin.GetAsync("/Admin/Admin_JXC_AccountSubject.aspx?action=addinfo");
        Assert.Contains($"value=\"{root}001\"", page.Html);

        page = await admin.PostBackAsync(page.Html, new() { ["txtAccountSName"] = name, ["txtAccountSSpell"] = "km", ["ddlAccountSLend"] = "贷" }, "btnAdd");
        Assert.Equal("会计科目信息添加成功！", Jxc.Message(page));
        int id = Jxc.Subject(name);
        Assert.Equal($"0 {root} 0 {root}001 km 贷", Db.Scalar($"select AccountSParentID||' '||AccountSRootID||' '||AccountSDepth||' '||AccountSNumber||' '||AccountSSpell||' '||AccountSLend from HLJXC_AccountSubject where AccountSubjectID={id}"));

        page = await admin.GetAsync($"/Admin/Admin_JXC_AccountSubject.aspx?action=addinfoChild&InfoID={id}");
        Assert.Contains($"value=\"{root}00110\"", page.Html);
        page = await admin.PostBackAsync(page.Html, new() { ["txtAccountSName"] = name + "子" }, "btnAdd");
        Assert.Equal("子科目信息添加成功！", Jxc.Message(page));
        Assert.Contains($"ASParentID={id}", page.Html);
        Assert.Equal($"{id} {root} 1 {root}00110", Db.Scalar($"select AccountSParentID||' '||AccountSRootID||' '||AccountSDepth||' '||AccountSNumber from HLJXC_AccountSubject where AccountSName=@n", ("n", name + "子")));

        page = await admin.GetAsync($"/Admin/Admin_JXC_AccountSubject.aspx?ASParentID={id}");
        Assert.Contains($"GetAttribute('{name}子'", page.Html);
    }

    [Fact]
    public async Task AdminRenamesASubjectAndTheNextChildNumberSkipsOneTaken()
    {
        var admin = SignedIn.Admin();
        int parent = Jxc.Subject("损益");
        int child = Convert.ToInt32(Db.Scalar("insert into HLJXC_AccountSubject(AccountSParentID,AccountSRootID,AccountSDepth,AccountSNumber,AccountSName) " +
            "select AccountSubjectID,AccountSRootID,1,'x',@n from HLJXC_AccountSubject where AccountSubjectID=@p returning AccountSubjectID", ("n", Name("改前")), ("p", parent)));

        var page = await admin.GetAsync($"/Admin/Admin_JXC_AccountSubject.aspx?action=editinfo&InfoID={child}");
        Assert.Contains("SelectAccountSubjectParentID(&#39;hfAccountSParentID&#39;)", page.Html);
        string renamed = Name("改后");
        page = await admin.PostBackAsync(page.Html, new() { ["txtAccountSName"] = renamed, ["ddlAccountSAuxiliaryCheck"] = "客户" }, "btnAdd");
        Assert.Equal("会计科目信息修改成功！", Jxc.Message(page));
        Assert.Equal($"{renamed} 客户 {parent}", Db.Scalar($"select AccountSName||' '||AccountSAuxiliaryCheck||' '||AccountSParentID from HLJXC_AccountSubject where AccountSubjectID={child}"));

        // 损益 (3001) has children numbered 300110 on; with one more child the proposal is a free one of them
        page = await admin.GetAsync($"/Admin/Admin_JXC_AccountSubject.aspx?action=addinfoChild&InfoID={parent}");
        string proposed = Regex.Match(page.Html, "id=\"txtAccountSNumber\"[^>]*value=\"([^\"]*)\"|value=\"([^\"]*)\"[^>]*id=\"txtAccountSNumber\"").Groups.Values.Skip(1).First(g => g.Success).Value;
        Assert.StartsWith("3001", proposed);
        Assert.Equal(0L, Db.Scalar("select count(*) from HLJXC_AccountSubject where AccountSNumber=@n", ("n", proposed)));
    }

    [Fact]
    public async Task TheParentPickerMarksTheDefaultSubjectAndHandsTheChosenIdBack()
    {
        int id = Jxc.Subject("应收账款");
        var page = await SignedIn.Admin().GetAsync("/Admin/Admin_JXC_AccountSubjectTV.aspx?DefaultValue=" + id);

        Assert.Matches($"<td class=\"TVAccountSubject_2\"[^>]*><a [^>]*><a\\s+style=\"cursor:pointer\" id='node{id}'onclick='javascript:window.returnValue={id};window.close\\(\\);'>应收账款</a>", page.Html);
        Assert.Contains("src=\"Images/base.gif\"", page.Html);
        Assert.Contains("src=\"Images/folder_icon.gif\"", page.Html);
        Assert.Equal(200, (await new Site().GetAsync("/Admin/Images/folder_icon.gif")).Status);
    }

    [Fact]
    public async Task TheChartOfAccountsNeedsItsRight()
    {
        var admin = CardTests.AdminWithout(46);
        Assert.Contains(Jxc.NoRight, Jxc.Message(await admin.GetAsync("/Admin/Admin_JXC_AccountSubject.aspx")));
        Assert.Contains(Jxc.NoRight, Jxc.Message(await admin.GetAsync("/Admin/Admin_JXC_AccountSubjectTV.aspx")));
    }

    // ---- ledgers ----

    /// <summary>A member with May and June 2024 vouchers: 应收账款 100 debit (May) and 50 (June), 商品销售收入
    /// 100 credit (May), 运输费 10 debit and 10 credit (May).</summary>
    static string MemberWithVouchers()
    {
        string name = Name("记账人");
        int owner = Seller(name);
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
        string owner = MemberWithVouchers();
        var page = await SignedIn.Admin().GetAsync("/Admin/Admin_JXC_AccountSubjectTotal.aspx?selYear=2024&ownername=" + Uri.EscapeDataString(owner));

        var sides = Labels(page.Html, "lblLend").Zip(Labels(page.Html, "lblMoney"), (l, m) => l + m).OrderBy(x => x);
        Assert.Equal(new[] { "借100.00", "借50.00", "平0.00", "贷100.00" }, sides);
        // a subject's name shows on its first month only
        Assert.Single(Regex.Matches(page.Html, ">应收账款<"));
    }

    [Fact]
    public async Task TheLedgerSummaryRefusesABeginMonthAfterTheEndAndSaysWhenThereIsNothing()
    {
        var admin = SignedIn.Admin();
        var page = await admin.GetAsync("/Admin/Admin_JXC_AccountSubjectTotal.aspx?BeginMonth=6&EndMonth=5");
        Assert.Equal("开始的月份不能大于结束月份！", Jxc.Message(page));

        page = await admin.GetAsync("/Admin/Admin_JXC_AccountSubjectTotal.aspx?ownername=" + Name("无人"));
        Assert.Contains("没有您要查的数据！", page.Html);
        Assert.Contains(Jxc.NoRight, Jxc.Message(await CardTests.AdminWithout(43).GetAsync("/Admin/Admin_JXC_AccountSubjectTotal.aspx")));
    }

    [Fact]
    public async Task TheDetailedLedgerListsEachLineWithItsSideAndPageTotals()
    {
        string owner = MemberWithVouchers();
        var admin = SignedIn.Admin();
        var page = await admin.GetAsync("/Admin/Admin_JXC_AccountSubjectDetailMoney.aspx?selYear=2024&ownername=" + Uri.EscapeDataString(owner));
        Assert.Equal(5, Labels(page.Html, "lblRow").Length);
        Assert.Equal("160.00", Jxc.Label(page.Html, "lblTotalBorrowPrice"));
        Assert.Equal("110.00", Jxc.Label(page.Html, "lblTotalLoanPrice"));
        Assert.Equal("借", Jxc.Label(page.Html, "lblTotalLend"));
        Assert.Equal("50.00", Jxc.Label(page.Html, "lblTotalMoney"));

        page = await admin.PostBackAsync(page.Html, new() { ["ddlSubject"] = Jxc.Subject("商品销售收入").ToString() }, "btnSearch");
        Assert.Equal(new[] { "贷" }, Labels(page.Html, "lblLend"));
        Assert.Equal("100.00", Jxc.Label(page.Html, "lblTotalMoney"));

        page = await admin.PostBackAsync(page.Html, new() { ["ddlBeginMonth"] = "7", ["ddlEndMonth"] = "3" }, "btnSearch");
        Assert.Equal("开始的月份不能大于结束月份！", Jxc.Message(page));
    }

    // ---- receivables ----

    [Fact]
    public async Task AdminSeesWhatBuyersStillOweWithoutTrackingAndPurchaseDocuments()
    {
        string buyer = Name("欠款买家");
        Jxc.Doc(0, Jxc.Order(0, buyer, 200, 10, 5), "outSell", Name("XSCKD"), 218, 100, 3);
        Jxc.Doc(0, Jxc.Order(0, buyer, 40, 0, 0), "xsgjd", Name("GJ"), 40);
        Jxc.Doc(0, Jxc.Order(0, buyer, 60, 0, 0), "inPurchase", Name("CG"), 60);
        var admin = SignedIn.Admin();

        var page = await admin.PostBackAsync("/Admin/Admin_JXC_SearchReceiptMoney.aspx", new() { ["txtSearchBuyerName"] = buyer }, "btnSearch");
        Assert.Equal(new[] { "118.00" }, Labels(page.Html, "lblNoReceiptMoney"));
        Assert.Equal("218.00", Jxc.Label(page.Html, "lblTotalReceiptMoney"));

        page = await admin.PostBackAsync(page.Html, new() { ["txtSearchBeginDate"] = "2024-05-02", ["txtSearchEndDate"] = "2024-05-01" }, "btnSearch");
        Assert.Equal(Jxc.DateTimeErr, Jxc.Message(page));
        Assert.Contains(Jxc.NoRight, Jxc.Message(await CardTests.AdminWithout(43).GetAsync("/Admin/Admin_JXC_SearchReceiptMoney.aspx")));
    }

    [Fact]
    public async Task OverdueReceivablesAreThoseUnpaidPastTheirDeadline()
    {
        string buyer = Name("逾期买家");
        Jxc.Doc(0, Jxc.Order(0, buyer, 80, 0, 0), "outSell", Name("XSCKD"), 80, 30, set: "ReceiptEndDate=getdate()-interval '3 day'");
        Jxc.Doc(0, Jxc.Order(0, buyer, 70, 0, 0), "outSell", Name("XSCKD"), 70, 0, set: "ReceiptEndDate=getdate()+interval '3 day'");
        Jxc.Doc(0, Jxc.Order(0, buyer, 60, 0, 0), "outSell", Name("XSCKD"), 60, 60, set: "ReceiptEndDate=getdate()-interval '3 day'");
        var admin = SignedIn.Admin();

        var page = await admin.GetAsync("/Admin/Admin_JXC_OverdueReceiptMoney.aspx?BuyerName=" + Uri.EscapeDataString(buyer));
        Assert.Equal(new[] { "50.00" }, Labels(page.Html, "lblNoReceiptMoney"));
        Assert.Equal("50.00", Jxc.Label(page.Html, "lblTotalNoReceiptMoney"));

        page = await admin.PostBackAsync(page.Html, new() { ["txtSearchBeginDate"] = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd") }, "btnSearch");
        Assert.Empty(Labels(page.Html, "lblNoReceiptMoney"));
        page = await admin.PostBackAsync(page.Html, new() { ["txtSearchBeginDate"] = "2024-05-02", ["txtSearchEndDate"] = "2024-05-01" }, "btnSearch");
        Assert.Equal(Jxc.DateTimeErr, Jxc.Message(page));
    }
}
