/*
 * Each test arranges its own rows directly in the database (members from SignedIn.Member, trial
 * products from AddTry, classes and provinces made here) and then drives the pages through Site,
 * which keeps the member's cookies and posts forms back from their HTML. Checks first read the
 * returned HTML for the site's messages and then query the tables to see what was saved or left
 * alone. A page's dependent lists only fill after the matching post-back, so an address form must
 * post the province change before the city can be chosen. The Stamp suffix on every name lets the
 * queries and assertions pick out this run's rows.
 */
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Try-outs on the public site: the trial list (/Try/MytestList.aspx), a trial product
/// (/Try/ShowMytestProduct.aspx), applying (/Try/TryAppliction.aspx); and the seller's edit page
/// (/Member/Shop_TryProductEdit.aspx).</summary>
public class TryOutShopTests
{
    /// <summary>
    /// Shared with TryOutTests and appended to every name, reason and province written here, so
    /// text searches in pages and SQL filters match only rows this run made.
    /// </summary>
    static readonly string Stamp = TryOutTests.Stamp;
    static int AddTry(int saler, string name, string set = "") => TryOutTests.AddTry(saler, name, set);
    /// <summary>
    /// Db.Scalar gives null when the query returns no row or a NULL, and Convert.ToInt32(null) is
    /// 0, so a missing row reads as 0 rather than throwing.
    /// </summary>
    static int Int(string sql) => Convert.ToInt32(Db.Scalar(sql));
    /// <summary>
    /// Regex.Escape makes the text match literally, and the count is of non-overlapping
    /// occurrences; a page holding "x" twice gives 2.
    /// </summary>
    static int Count(string html, string text) => Regex.Matches(html, Regex.Escape(text)).Count;

    /// <summary>A province of its own with two cities (each with an area row too), so the lists hold what the test chose.</summary>
    static string Province(string tag)
    {
        string province = tag + "省" + Stamp;
        // Each city gets two rows, one with an empty Area and one with a named area, so a page
        // that lists cities must fold duplicates; the first test checks that each city appears as
        // exactly one option.
        Db.Execute("insert into HLShop_CityArea(Province,City,Area) values(@p,@a,''),(@p,@a,'一区'),(@p,@b,''),(@p,@b,'二区')",
            ("p", province), ("a", tag + "甲市"), ("b", tag + "乙市"));
        return province;
    }

    /// <summary>
    /// Image bytes uploaded as new.gif wherever the edit page must accept the picture; the saved
    /// path is then expected to end in .gif.
    /// </summary>
    static readonly byte[] Gif = Convert.FromBase64String("R0lGODlhAQABAIAAAP///wAAACwAAAAAAQABAAACAkQBADs=");

    /// <summary>
    /// A top-level class (ParentID 0) with a fresh ClassID, so list and count assertions see only
    /// trials put into it.
    /// </summary>
    static int AddClass(string name) => Convert.ToInt32(Db.Scalar("insert into HLShop_Class(ClassName,ParentID) values(@n,0) returning ClassID", ("n", name)));

    /// <summary>
    /// A complete, valid application with a new address; tests override one or more entries to
    /// provoke one error at a time. HomeTelBox is empty because the mobile number alone satisfies
    /// the contact rule, and AgreeMent "on" ticks the agreement box; setting it to null drops the
    /// field.
    /// </summary>
    static Dictionary<string, string> NewAddress(string city) => new()
    {
        ["ApplicationBox"] = "我想试用" + Stamp, ["DropCity"] = city, ["ZipCodeBox"] = "518000", ["AddressBox"] = "科技路1号",
        ["UserNameBox"] = "李四", ["TelBox"] = "13912345678", ["HomeTelBox"] = "", ["AgreeMent"] = "on",
    };

    [Fact]
    public async Task MemberAppliesWithANewAddress()
    {
        var (_, sellerId, _) = SignedIn.Member();
        var (member, memberId, memberName) = SignedIn.Member();
        int product = AddTry(sellerId, "申请机" + Stamp);
        string province = Province("申");

        // A new member has no saved address, so the page shows the new-address table straight
        // away.
        var page = await member.GetAsync($"/Try/TryAppliction.aspx?ProductID={product}");
        Assert.Contains("id=\"tabAddress\"", page.Html);
        // Mimics the province list's own post-back (event target DropProvince, empty argument);
        // only after it does the city list hold this province's cities.
        page = await member.PostBackAsync(page.Html, new() { ["DropProvince"] = province }, "DropProvince", "");
        // One option despite the two rows per city written by Province.
        Assert.Equal(1, Count(page.Html, "<option value=\"申乙市\">申乙市</option>"));

        // a mistake first: the page comes back with the chosen city still chosen, and the second try saves it
        var fields = NewAddress("申乙市");
        // Emptying only the reason yields a single validation error while the rest of the form is
        // valid.
        fields["ApplicationBox"] = "";
        page = await member.PostBackAsync(page.Html, fields, "Submit");
        Assert.Contains("申请理由不能为空！", page.Html);
        Assert.Contains("<option selected=\"selected\" value=\"申乙市\">", page.Html);
        // Posting the error page's own HTML reuses every value it kept, including the selected
        // city, so only the reason needs resending.
        page = await member.PostBackAsync(page.Html, new() { ["ApplicationBox"] = "我想试用" + Stamp }, "Submit");
        Assert.Contains("恭喜你，申请成功！", page.Html);
        Assert.Contains("href=\"../Member/Shop_MytryItem.aspx?tag=all\"", page.Html);
        // Zero if the application row was not saved with Through=0 and this reason; that AddressID
        // then locates the new address row.
        int address = Int($"select AddressID from HLShop_TryAppcation where UserID={memberId} and ProductID={product} and Through=0 and ApplicationReason='我想试用{Stamp}'");
        Assert.Equal(1, Int($"select count(*) from HLShop_Address where AddressID={address} and UserID={memberId} and Province='{province}' " +
            "and City='申乙市' and ZipCode='518000' and Address='科技路1号' and UserName='李四' and MobilePhone='13912345678'"));
        // The application row carries the applicant's user name as well as the id.
        Assert.Equal(memberName, Db.Scalar($"select UserName from HLShop_TryAppcation where UserID={memberId}"));
    }

    [Fact]
    public async Task MemberWithSavedAddressesChoosesOneOrWritesANewOne()
    {
        var (_, sellerId, _) = SignedIn.Member();
        var (member, memberId, _) = SignedIn.Member();
        // Two saved addresses make the page offer a list instead of the new-address table.
        int first = Convert.ToInt32(Db.Scalar("insert into HLShop_Address(UserID,Address) values(@u,'旧址一') returning AddressID", ("u", memberId)));
        int second = Convert.ToInt32(Db.Scalar("insert into HLShop_Address(UserID,Address) values(@u,'旧址二') returning AddressID", ("u", memberId)));
        int p1 = AddTry(sellerId, "旧址机" + Stamp), p2 = AddTry(sellerId, "新址机" + Stamp);
        string province = Province("址");

        var page = await member.GetAsync($"/Try/TryAppliction.aspx?ProductID={p1}");
        Assert.DoesNotContain("id=\"tabAddress\"", page.Html);
        // Chooses the second saved address by its id, so the assertion below shows the choice, not
        // a default, was stored.
        page = await member.PostBackAsync(page.Html, new() { ["ApplicationBox"] = "旧址申请", ["AddressList"] = second.ToString(), ["AgreeMent"] = "on" }, "Submit");
        Assert.Contains("恭喜你，申请成功！", page.Html);
        Assert.Equal(second, Int($"select AddressID from HLShop_TryAppcation where UserID={memberId} and ProductID={p1}"));

        page = await member.GetAsync($"/Try/TryAppliction.aspx?ProductID={p2}");
        // Pressing NewAddress with no fields posts the form unchanged; the reply swaps in the
        // new-address table.
        page = await member.PostBackAsync(page.Html, null, "NewAddress");
        Assert.Contains("id=\"tabAddress\"", page.Html);
        page = await member.PostBackAsync(page.Html, new() { ["DropProvince"] = province }, "DropProvince", "");
        page = await member.PostBackAsync(page.Html, NewAddress("址甲市"), "Submit");
        Assert.Contains("恭喜你，申请成功！", page.Html);
        int used = Int($"select AddressID from HLShop_TryAppcation where UserID={memberId} and ProductID={p2}");
        // A new address row was written rather than one of the two saved ones being reused.
        Assert.NotEqual(first, used);
        Assert.NotEqual(second, used);
        Assert.Equal("址甲市", Db.Scalar($"select City from HLShop_Address where AddressID={used}"));
    }

    [Fact]
    public async Task ApplyingChecksTheFormTheProductAndTheMember()
    {
        var (seller, sellerId, sellerName) = SignedIn.Member();
        var (member, memberId, memberName) = SignedIn.Member();
        int product = AddTry(sellerId, "规则机" + Stamp);
        string province = Province("规");
        string path = $"/Try/TryAppliction.aspx?ProductID={product}";
        // Each call starts from a fresh GET of the path, so earlier failed posts leave nothing
        // behind; the province post-back then fills the cities before the submit with the changed
        // fields.
        async Task<string> Post(Dictionary<string, string> change)
        {
            var page = await member.PostBackAsync(path, new() { ["DropProvince"] = province }, "DropProvince", "");
            var fields = NewAddress("规甲市");
            foreach (var kv in change) fields[kv.Key] = kv.Value;
            return (await member.PostBackAsync(page.Html, fields, "Submit")).Html;
        }

        var html = await Post(new() { ["ApplicationBox"] = "" });
        Assert.Contains("申请理由不能为空！", html);
        Assert.Contains("共1处错误！", html);
        // Three faults in one post: a five-digit zip code, no contact number at all, and an
        // eleven-character name; the page reports all three and their count.
        html = await Post(new() { ["ZipCodeBox"] = "12345", ["TelBox"] = "", ["UserNameBox"] = "一二三四五六七八九十一" });
        Assert.Contains("邮政编码的格式不对！", html);
        Assert.Contains("联系方式最少需填写一种！", html);
        Assert.Contains("收货名称不能多与10个字！", html);
        Assert.Contains("共3处错误！", html);
        Assert.Contains("手机号码格式不对！", await Post(new() { ["TelBox"] = "12345" }));
        Assert.Contains("电话号码格式不对！", await Post(new() { ["TelBox"] = "", ["HomeTelBox"] = "abc" }));
        // Null removes the checkbox from the post, as an unticked box would.
        Assert.Contains("alert('请先阅读协议!')", await Post(new() { ["AgreeMent"] = null }));
        // None of the rejected posts above saved an application.
        Assert.Equal(0, Int($"select count(*) from HLShop_TryAppcation where UserID={memberId}"));

        // A home phone alone passes the contact rule.
        Assert.Contains("恭喜你，申请成功！", await Post(new() { ["TelBox"] = "", ["HomeTelBox"] = "0755-12345678" }));
        // now the member has a saved address, and the form offers it
        var again = await member.PostBackAsync(path, new() { ["ApplicationBox"] = "x", ["AgreeMent"] = "on" }, "Submit");
        Assert.Contains("alert('你已经申请过该产品，无需再申请！')", again.Html);
        Assert.Equal(1, Int($"select count(*) from HLShop_TryAppcation where UserID={memberId}"));

        // The seller's own cookies, on the same product.
        var own = await seller.PostBackAsync(path, new() { ["ApplicationBox"] = "x", ["AgreeMent"] = "on" }, "Submit");
        Assert.Contains("alert('自己的商品不能申请！')", own.Html);
        // No ProductID in the query string.
        var none = await member.PostBackAsync("/Try/TryAppliction.aspx", new() { ["ApplicationBox"] = "x", ["AgreeMent"] = "on" }, "Submit");
        Assert.Contains("alert('该商品暂时无法申请！')", none.Html);
        // A new Site carries no sign-in cookies.
        var visitor = await new Site().GetAsync(path);
        Assert.Contains("请先登录！", visitor.Html);
        Assert.Contains("Passport/Login.aspx?ComeUrl=", visitor.Html);
    }

    [Fact]
    public async Task VisitorsBrowseTheTrialsOfAClassSixteenAPage()
    {
        var (_, sellerId, _) = SignedIn.Member();
        int cls = AddClass("试类" + Stamp), other = AddClass("别类" + Stamp);
        // Trial i gets Hits=i and was created i days ago, so by date 列1 is newest and 列17 oldest;
        // with sixteen a page, 列17 alone lands on page 2.
        for (int i = 1; i <= 17; i++) AddTry(sellerId, $"列{i}-{Stamp}", $"ClassID={cls},Hits={i},CreateTime=getdate()-interval '{i} day'");
        // The elite trial stays out of both the listed items and the count of 17.
        AddTry(sellerId, "推荐的" + Stamp, $"ClassID={cls},IsElite=1");
        AddTry(sellerId, "列1别类" + Stamp, $"ClassID={other}");
        var site = new Site();

        var first = (await site.GetAsync($"/Try/MytestList.aspx?ClassID={cls}")).Html;
        Assert.Equal(16, Count(first, "class=\"try\""));
        Assert.Contains("共 17 个商品 页次 1/2", first);
        Assert.DoesNotContain("推荐的" + Stamp, first);
        // 列3 was created three days ago, so the page shows 3 days; price and quantity are the
        // values AddTry writes.
        Assert.Matches($"列3-{Stamp}</a></p>\\s*<p>市场价：￥100.00 数量：5</p>\\s*<p>已发布 <span class=\"days\">3</span> 天", first);
        string next = $"/Try/MytestList.aspx?ClassID={cls}&pageindex=2";
        Assert.Contains($"href=\"{next}\">下一页", first);
        var second = (await site.GetAsync(next)).Html;
        Assert.Contains($"href=\"/Try/MytestList.aspx?ClassID={cls}&pageindex=1\">上一页", second);
        Assert.Equal(1, Count(second, "class=\"try\""));
        Assert.Contains($"列17-{Stamp}<", second);

        // A non-numeric pageindex still yields a page, and sorting by hits puts 列17 (17 hits)
        // before 列16.
        var hits = (await site.GetAsync($"/Try/MytestList.aspx?ClassID={cls}&tag=Hits&pageindex=abc")).Html;
        Assert.True(hits.IndexOf($"列17-{Stamp}<") < hits.IndexOf($"列16-{Stamp}<"), "most seen first");
        // Title search "列1" matches 列1 and 列10 to 列17 but not the trial in the other class, even
        // though its name starts with 列1.
        var search = (await site.GetAsync($"/Try/MytestList.aspx?ClassID={cls}&title=" + WebUtility.UrlEncode("列1"))).Html;
        Assert.Contains($"列1-{Stamp}<", search);
        Assert.Contains($"列10-{Stamp}<", search);
        Assert.DoesNotContain("列1别类" + Stamp, search);
        // A non-numeric ClassID is not handled by the list and yields status 500.
        Assert.Equal(500, (await site.GetAsync("/Try/MytestList.aspx?ClassID=abc")).Status);
    }

    [Fact]
    public async Task VisitorViewsATrialProductWithItsApplicationsAndTheSellersOtherTrials()
    {
        var (_, sellerId, sellerName) = SignedIn.Member();
        Db.Execute("insert into HL_UserInfo(UserID,OICQ,ShopSkype) values(@u,'10001','sk" + Stamp + "')", ("u", sellerId));
        int cls = AddClass("看类" + Stamp);
        // January 1 to January 21 shows as 20 days, the difference between the dates.
        int product = AddTry(sellerId, "看机" + Stamp, $"ClassID={cls},BeginDate='2030-01-01',EndDate='2030-01-21',DiscountPrice=9.9,BuyOnlineAddress='/index.aspx'");
        AddTry(sellerId, "荐看" + Stamp, $"ClassID={cls},IsElite=1");
        // Eleven applications with ten shown a page leave one for page 2, as the assertions below
        // check.
        for (int i = 1; i <= 11; i++) TryOutTests.Apply(product, -i, "a" + i, reason: $"理由{i}-{Stamp}");
        var site = new Site();

        var page = (await site.GetAsync($"/Try/ShowMytestProduct.aspx?ProductID={product}")).Html;
        Assert.Contains($"<h3 id=\"name\">看机{Stamp}</h3>", page);
        Assert.Contains("<span id=\"dates\">2030-1-1 至 2030-1-21</span>，共 <b id=\"days\">20</b> 天", page);
        Assert.Contains("试用特价：￥<b id=\"discount\">9.90</b> 申请人数：<b id=\"apps\">11</b>", page);
        Assert.Contains("href=\"/index.aspx\"", page);
        Assert.Contains($"<span id=\"saler\">{sellerName}</span>", page);
        Assert.Contains("Uin=10001", page);
        Assert.Contains($"skype:sk{Stamp}?call", page);
        Assert.Equal(10, Count(page, "class=\"application\""));
        Assert.Contains($"ProductID={product}&pageindex=2\"", page);
        Assert.Contains($"荐看{Stamp}</a></li>", page);
        // The class's count includes the elite trial as well as this one.
        Assert.Contains($"看类{Stamp}</a> (2)", page);
        Assert.Equal(1, Count((await site.GetAsync($"/Try/ShowMytestProduct.aspx?ProductID={product}&pageindex=2")).Html, "class=\"application\""));

        var bad = (await site.GetAsync("/Try/ShowMytestProduct.aspx?ProductID=abc")).Html;
        Assert.Contains("该试用商品不存在", bad);
        Assert.Contains("href=\"/Try/MytestList.aspx\"", bad);
    }

    [Fact]
    public async Task SellerEditsATrialProduct()
    {
        var (seller, sellerId, _) = SignedIn.Member();
        string province = Province("编");
        // The saved place is "province,city", which the edit page turns into a ticked city box.
        int product = AddTry(sellerId, "编辑前" + Stamp, $"ProductPlace='{province},编乙市',ProductImagePath='/UpLoadFile/TryProduct/x.jpg'");
        string path = $"/Member/Shop_TryProductEdit.aspx?ProductID={product}";
        string begin = DateTime.Now.ToString("yyyy-MM-dd"), end = DateTime.Now.AddDays(10).ToString("yyyy-MM-dd");

        var page = await seller.GetAsync(path);
        Assert.Equal(1, Count(page.Html, "value=\"编乙市\" checked"));
        Assert.Equal(1, Count(page.Html, "value=\"编甲市\"  />"));
        // Five faults at once: empty name, zero quantity, a begin date that is not a date, an end
        // date in the past and a .txt upload.
        page = await seller.PostMultipartAsync(page.Html, new()
        {
            ["ProductNameBox"] = "", ["ProductNumBox"] = "0", ["BeginDate"] = "明天", ["EndDateBox"] = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd"),
        }, "ButEdit", new() { ["FileUpload1"] = ("a.txt", new byte[] { 1, 2, 3 }) });
        Assert.Contains("产品名称不能为空！", page.Html);
        Assert.Contains("产品数量必须为大于0的整数", page.Html);
        Assert.Contains("开始时间格式错误！", page.Html);
        Assert.Contains("结束时间必须大于等于现在的时间", page.Html);
        Assert.Contains("图片格式错误！", page.Html);
        Assert.Contains("共：5处错误！", page.Html);
        // A rejected edit leaves the row unchanged.
        Assert.Equal("编辑前" + Stamp, Db.Scalar($"select ProductName from HLShop_TryProduct where TryID={product}"));

        // Passing the path makes Site GET the page again, so unsent fields such as the ticked city
        // come from the saved row; hence ProductPlace is still checked below.
        page = await seller.PostMultipartAsync(path, new()
        {
            ["ProductNameBox"] = "编辑后" + Stamp, ["ProductNumBox"] = "8", ["PriceBox"] = "120", ["DisCountBox"] = "9.5", ["PostageBox"] = "10",
            ["RadioButtonList1"] = "EMS", ["BeginDate"] = begin, ["EndDateBox"] = end, ["FCKeditor1"] = "新介绍",
        }, "ButEdit", new() { ["FileUpload1"] = ("new.gif", Gif) });
        Assert.Contains("商品修改成功！", page.Html);
        Assert.Contains("href=\"Shop_TryManagement.aspx\"", page.Html);
        Assert.Equal(1, Int($"select count(*) from HLShop_TryProduct where TryID={product} and ProductName='编辑后{Stamp}' and ProductNum=8 " +
            $"and marketPrice=120 and DiscountPrice=9.5 and Postage=10 and ConsignmentType='EMS' and ProductIntroduction='新介绍' " +
            $"and ProductPlace='{province},编乙市' and ProductImagePath like '/UpLoadFile/TryProduct/%.gif' and BeginDate='{begin}' and EndDate='{end}'"));
        string image = Db.Scalar($"select ProductImagePath from HLShop_TryProduct where TryID={product}").ToString();
        // The uploaded picture is served to a visitor without cookies.
        Assert.Equal(200, (await new Site().GetAsync(image)).Status);

        // another member neither sees nor saves the seller's product
        var (other, _, _) = SignedIn.Member();
        // The other member's page does not show the seller's product, and the post below leaves
        // its name unchanged.
        Assert.DoesNotContain("编辑后" + Stamp, (await other.GetAsync(path)).Html);
        page = await other.PostMultipartAsync(path, new()
        {
            ["ProductNameBox"] = "他人" + Stamp, ["ProductNumBox"] = "8", ["PriceBox"] = "120", ["DisCountBox"] = "0", ["PostageBox"] = "0",
            ["BeginDate"] = begin, ["EndDateBox"] = end,
        }, "ButEdit", new() { ["FileUpload1"] = ("new.gif", Gif) });
        Assert.Equal("编辑后" + Stamp, Db.Scalar($"select ProductName from HLShop_TryProduct where TryID={product}"));
    }

    [Fact]
    public async Task ShipFromIsTheTickedCitiesElseTheWholeProvinceElseTheCountry()
    {
        var (seller, sellerId, _) = SignedIn.Member();
        string province = Province("发");
        int product = AddTry(sellerId, "发货地" + Stamp, $"ProductPlace='{province},发乙市'");
        string path = $"/Member/Shop_TryProductEdit.aspx?ProductID={product}";
        string Place() => Db.Scalar($"select ProductPlace from HLShop_TryProduct where TryID={product}").ToString();
        Dictionary<string, string> Form(string name) => new()
        {
            ["ProductNameBox"] = name, ["ProductNumBox"] = "5", ["PriceBox"] = "100", ["DisCountBox"] = "0", ["PostageBox"] = "0",
            ["BeginDate"] = DateTime.Now.ToString("yyyy-MM-dd"), ["EndDateBox"] = DateTime.Now.AddDays(5).ToString("yyyy-MM-dd"),
        };

        var fields = Form("发货地" + Stamp);
        // Set drops every CheckCity entry the page had and posts one field naming both cities; the
        // place is saved as the province followed by them.
        fields["CheckCity"] = "发甲市,发乙市";
        Assert.Contains("商品修改成功！", (await seller.PostBackAsync(path, fields, "ButEdit")).Html);
        Assert.Equal($"{province},发甲市,发乙市", Place());

        // no city ticked, the whole province ticked (after a mistake: the box still names the province)
        var page = await seller.PostBackAsync(path, Form(""), "ButEdit");
        Assert.Contains("产品名称不能为空！", page.Html);
        string whole = Regex.Match(page.Html, "name=\"CheckProvince\" value=\"([^\"]*)\"").Groups[1].Value;
        Assert.Equal(province, whole);
        fields = Form("发货地" + Stamp);
        // Null removes the ticked cities, leaving only the whole-province box set to the value
        // read from the page.
        fields["CheckCity"] = null;
        fields["CheckProvince"] = whole;
        Assert.Contains("商品修改成功！", (await seller.PostBackAsync(page.Html, fields, "ButEdit")).Html);
        Assert.Equal(province, Place());

        // With neither cities nor the province ticked, the place falls back to 全国.
        fields["CheckProvince"] = null;
        Assert.Contains("商品修改成功！", (await seller.PostBackAsync(path, fields, "ButEdit")).Html);
        Assert.Equal("全国", Place());
    }
}
