/*
 * Drives the gift-card and VIP-card pages end to end. It signs in as administrators, members or
 * shop owners, posts the pages' forms back over HTTP, and checks both the returned HTML and the
 * rows left in the database. Small helpers insert holidays, gift cards, VIP cards, admin groups
 * and member groups directly, giving each name a suffix from Name so rows of different tests and
 * runs don't collide. Many assertions read the status line that the pages write into the paragraph
 * with id "message", taken out by Message. Some tests expect rows to exist beforehand, such as
 * member group 1 and card store 1 with silver cards of face value 100.
 */
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Gift cards and VIP cards: the back office's holidays, face values, categories and card lists;
/// the member's purchases, cards and card records; the card web service; the shops' VIP card list.</summary>
public class CardTests
{
    /// <summary>
    /// The last eight characters of the start-up tick count, shared by every name made during one
    /// run so a rerun gets new names; ticks of 638512345612345678 would give "12345678".
    /// </summary>
    static readonly string Stamp = DateTime.Now.Ticks.ToString()[^8..];
    /// <summary>
    /// Counter behind Name, raised with Interlocked.Increment so tests on parallel threads still
    /// each draw a distinct number.
    /// </summary>
    static int seq;
    /// <summary>
    /// Joins prefix, run stamp and counter: with Stamp "12345678" and the counter at 4, Name("G")
    /// returns "G123456785". It supplies holiday names, card numbers, passwords, admin names and
    /// group names.
    /// </summary>
    static string Name(string head) => head + Stamp + Interlocked.Increment(ref seq);

    /// <summary>
    /// Inserts a holiday and returns its fresh name. The type defaults to 0 and begin to null,
    /// which the ::timestamp cast keeps as a null date; that gives the undated holiday whose
    /// category row shows an empty date cell.
    /// </summary>
    static string Festival(int type = 0, string begin = null)
    {
        string name = Name("节");
        Db.Execute("insert into TORTAZO_UserGiftCardFestival(FestivalName,FestivalType,FestivalBegin) values(@n,@t,@b::timestamp)", ("n", name), ("t", type), ("b", begin));
        return name;
    }

    /// <summary>
    /// Inserts a sold gift card and returns its id from the returning clause, with a fresh card
    /// number and password. Face value and balance are set apart, so partly spent (balance below
    /// face) and spent (balance 0) cards can be made. A receiver of 0 is what the tests use for a
    /// card its buyer kept.
    /// </summary>
    static int GiftCard(string festival, decimal face, decimal balance, int buyer, int receiver = 0, string bought = "2024-05-10") => Convert.ToInt32(Db.Scalar(
        "insert into TORTAZO_UserGiftCard(CardNumber,Password,FestivalName,Title,FaceValue,Balance,BuyID,RecieveID,BuyTime) values(@c,@p,@f,'卡',@v,@b,@u,@r,@t::timestamp) returning id",
        ("c", Name("G")), ("p", Name("pw")), ("f", festival), ("v", face), ("b", balance), ("u", buyer), ("r", receiver), ("t", bought)));

    /// <summary>
    /// Inserts a VIP card of a category code such as "gold" or "silver" for a buyer and returns its
    /// generated number, which tests then look for in page HTML and service output.
    /// </summary>
    static string VipCard(string category, decimal face, decimal balance, int buyer, string bought = "2024-05-10")
    {
        string number = Name("V");
        Db.Execute("insert into TORTAZO_UserVipCard(CardNumber,CardCategory,FaceValue,Balance,PurchaseUserID,PurchaseDate) values(@c,@k,@v,@b,@u,@t::timestamp)",
            ("c", number), ("k", category), ("v", face), ("b", balance), ("u", buyer), ("t", bought));
        return number;
    }

    /// <summary>An administrator whose group has the rights 0-200 except those given.</summary>
    internal static Site AdminWithout(params int[] rights)
    {
        // Enumerable.Range(0, 201) yields the 201 numbers 0 through 200, so AdminWithout(38, 39)
        // leaves the group 199 rights.
        string powers = SignedIn.Powers(Enumerable.Range(0, 201).Except(rights));
        int group = Convert.ToInt32(Db.Scalar("insert into HL_AdminGroup(GroupName,AdminPower) values(@n,@p) returning GroupID", ("n", Name("组")), ("p", powers)));
        // The same hashed password goes into the admin row and into the password cookie below, so
        // the two match.
        string name = Name("adm"), pass = SignedIn.Md5("x");
        int id = Convert.ToInt32(Db.Scalar("insert into HL_Admin(AdminName,Password,GroupIDs) values(@n,@p,@g) returning AdminID", ("n", name), ("p", pass), ("g", group.ToString())));
        var site = new Site();
        // Signing in is by cookies alone: the id and password cookies, set for path "/" on the
        // site's address, make this Site act as the new admin without a login page.
        site.Cookies.Add(new Uri(Site.Url), new Cookie("Melnenex_AdminID", id.ToString(), "/"));
        site.Cookies.Add(new Uri(Site.Url), new Cookie("Melnenex_AdminPassword", pass, "/"));
        return site;
    }

    /// <summary>
    /// Copies group 1 into a new member group with every occurrence of the given power text removed
    /// by SQL replace, and returns the new id; used to make members lacking "showgiftcard" or
    /// "showvipcard".
    /// </summary>
    static int GroupWithout(string power) => Convert.ToInt32(Db.Scalar(
        "insert into HL_Group(GroupName,GroupPower) select @n, replace(GroupPower, @p, '') from HL_Group where GroupID=1 returning GroupID", ("n", Name("组")), ("p", power)));

    /// <summary>
    /// Takes the text of the paragraph with id "message" up to its first tag. When the page has no
    /// such paragraph the failed match yields an empty string, so an assertion on it fails rather
    /// than throws.
    /// </summary>
    static string Message(PageResult page) => Regex.Match(page.Html, "<p id=\"message\">([^<]*)").Groups[1].Value;

    // ---- back office: holidays, face values, categories ----

    [Fact]
    public async Task AdminAddsAHolidayWithItsDatesInTheCurrentYear()
    {
        string name = Name("节");
        var page = await SignedIn.Admin().PostBackAsync("/Admin/TORTAZO_UserGiftCardFestivalEdit.aspx",
            new() { ["txtFestivalName"] = name, ["ddl_FestivalType"] = "1", ["txtBeginTime"] = "03-08", ["txtEndTime"] = "03-09" }, "Add");

        Assert.Contains("保存成功", Message(page));
        // Type and begin date are joined into one string, so one comparison checks both: dates
        // posted as "03-08" are expected back in the current year, as "1 " plus that year plus
        // "-03-08".
        Assert.Equal($"1 {DateTime.Now.Year}-03-08", Db.Scalar("select FestivalType||' '||to_char(FestivalBegin,'YYYY-MM-DD') from TORTAZO_UserGiftCardFestival where FestivalName=@n", ("n", name)));
    }

    [Fact]
    public async Task HolidayFormRefusesAnEmptyNameMissingDatesAndANameTaken()
    {
        var admin = SignedIn.Admin();
        // An empty name with no dates brings all three prompts together in one alert, in name,
        // start, end order.
        var page = await admin.PostBackAsync("/Admin/TORTAZO_UserGiftCardFestivalEdit.aspx", new() { ["txtFestivalName"] = "", ["ddl_FestivalType"] = "1" }, "Add");
        Assert.Equal("请填写节日名称！\n请选择节日开始时间！\n请选择节日结束时间！\n", Goods.Alerts(page));   // "\\n" is a new line in the alert

        // Reusing the name of an existing holiday makes the page report a save error.
        string taken = Festival();
        page = await admin.PostBackAsync("/Admin/TORTAZO_UserGiftCardFestivalEdit.aspx", new() { ["txtFestivalName"] = taken }, "Add");
        Assert.Contains("保存出错", page.Html);
    }

    [Fact]
    public async Task AdminChangesTheTypeOfAHoliday()
    {
        string name = Festival(1, "2024-03-08");
        // The holiday is addressed by its name in the id parameter, escaped because names hold
        // non-ASCII characters.
        var page = await SignedIn.Admin().PostBackAsync("/Admin/TORTAZO_UserGiftCardFestivalEdit.aspx?id=" + Uri.EscapeDataString(name), new() { ["ddl_FestivalType"] = "0" }, "Add");

        Assert.Contains("保存成功", Message(page));
        // Switching to type 0 clears the begin date: coalesce turns the null date into empty text,
        // so the expected value is "0 " with a trailing space.
        Assert.Equal("0 ", Db.Scalar("select FestivalType||' '||coalesce(FestivalBegin::text,'') from TORTAZO_UserGiftCardFestival where FestivalName=@n", ("n", name)));

        // renamed, the holiday keeps its face values
        int faceValue = Convert.ToInt32(Db.Scalar("insert into TORTAZO_UserGiftCardFaceValue(FestivalName,FaceValue,DiscountRate) values(@n,100,5) returning id", ("n", name)));
        // A second edit of the same holiday, this time giving it a new name.
        string renamed = Name("节");
        page = await SignedIn.Admin().PostBackAsync("/Admin/TORTAZO_UserGiftCardFestivalEdit.aspx?id=" + Uri.EscapeDataString(name), new() { ["txtFestivalName"] = renamed, ["ddl_FestivalType"] = "0" }, "Add");
        Assert.Contains("保存成功", Message(page));
        // string_agg over the old and the new name returns only the new one, so the row was
        // renamed in place rather than copied beside the old one.
        Assert.Equal(renamed, Db.Scalar("select string_agg(FestivalName,',') from TORTAZO_UserGiftCardFestival where FestivalName in (@n,@r)", ("n", name), ("r", renamed)));
        // The face value row inserted under the old name now carries the new one.
        Assert.Equal(renamed, Db.Scalar("select FestivalName from TORTAZO_UserGiftCardFaceValue where id=" + faceValue));
    }

    [Fact]
    public async Task AdminAddsAndEditsAFaceValue()
    {
        string festival = Festival();
        var admin = SignedIn.Admin();
        var page = await admin.PostBackAsync("/Admin/TORTAZO_UserGiftCardFaceValueEdit.aspx",
            new() { ["ddl_FestivalName"] = festival, ["txtFaceValue"] = "150", ["txtDiscountRate"] = "6" }, "Add");
        // The new row's id is found by holiday, value and rate, and then used to check the
        // redirect anchor.
        int id = Convert.ToInt32(Db.Scalar("select id from TORTAZO_UserGiftCardFaceValue where FestivalName=@f and FaceValue=150 and DiscountRate=6", ("f", festival)));
        Assert.Contains("保存成功", page.Html);
        // After saving, the page sends the browser back to the list, anchored at pos_{id}; the "?"
        // is escaped for the regex and [^']* allows any query string.
        Assert.Matches($"location.href='TORTAZO_UserGiftCardFaceValueSet.aspx\\?[^']*#pos_{id}'", page.Html);

        page = await admin.GetAsync("/Admin/TORTAZO_UserGiftCardFaceValueEdit.aspx?id=" + id);
        // Opening the edit page by id shows the stored face value with two decimals.
        Assert.Contains("value=\"150.00\"", page.Html);
        // Posting back the HTML just loaded carries the form's other values along, so only the
        // rate changes, from 6 to 9.
        await admin.PostBackAsync(page.Html, new() { ["txtDiscountRate"] = "9" }, "Add");
        Assert.Equal(9, Convert.ToInt32(Db.Scalar("select DiscountRate from TORTAZO_UserGiftCardFaceValue where id=" + id)));
    }

    [Fact]
    public async Task FaceValueFormRefusesMissingFieldsAndARateOutsideZeroToHundred()
    {
        var admin = SignedIn.Admin();
        // With no holiday, face value or rate, all three prompts appear at once.
        var page = await admin.PostBackAsync("/Admin/TORTAZO_UserGiftCardFaceValueEdit.aspx", new() { ["txtFaceValue"] = "", ["txtDiscountRate"] = "" }, "Add");
        Assert.Contains("请选择节日", page.Html);
        Assert.Contains("请填写面值", page.Html);
        Assert.Contains("请填写奖励比率", page.Html);

        string festival = Festival();
        // A rate of 101 lies just above the 0 to 100 range.
        page = await admin.PostBackAsync("/Admin/TORTAZO_UserGiftCardFaceValueEdit.aspx", new() { ["ddl_FestivalName"] = festival, ["txtFaceValue"] = "10", ["txtDiscountRate"] = "101" }, "Add");
        Assert.Contains("请填写正确的奖励比率", page.Html);
        // No face value row is made for the holiday; count(*) comes back as a long, hence 0L.
        Assert.Equal(0L, Db.Scalar("select count(*) from TORTAZO_UserGiftCardFaceValue where FestivalName=@f", ("f", festival)));
    }

    [Fact]
    public async Task FaceValueListIsSearchedByHoliday()
    {
        string festival = Festival(), other = Festival();
        Db.Execute("insert into TORTAZO_UserGiftCardFaceValue(FestivalName,FaceValue,DiscountRate) values(@f,333,3),(@o,444,4)", ("f", festival), ("o", other));

        // Searching posts the keyword box. The page then lands on an address with keywords= and
        // the holiday name, which is checked next after unescaping.
        var page = await SignedIn.Admin().PostBackAsync("/Admin/TORTAZO_UserGiftCardFaceValueSet.aspx", new() { ["txtKeywords"] = festival }, "Button_Search");

        Assert.Contains("keywords=" + festival, Uri.UnescapeDataString(page.Url.Query));
        Assert.Contains("333.00", page.Html);
        // The other holiday's value of 444 is filtered out.
        Assert.DoesNotContain("444.00", page.Html);
    }

    [Fact]
    public async Task CategoryListIsSearchedByHolidayAndShowsTheDateOfADatedHoliday()
    {
        // One holiday begins on 8 March, the other has no date.
        string dated = Festival(1, "2024-03-08"), undated = Festival();
        Db.Execute("insert into TORTAZO_UserGiftCardCategory(FestivalName,Title) values(@a,'妇女节卡'),(@b,'无日期卡')", ("a", dated), ("b", undated));
        var admin = SignedIn.Admin();

        var page = await admin.PostBackAsync("/Admin/TORTAZO_UserGiftCardCategorySet.aspx", new() { ["txtKeywords"] = dated }, "Button_Search");
        Assert.Contains("妇女节卡</td>", page.Html);
        // The dated holiday's begin is shown as month and day.
        Assert.Contains("3月8日", page.Html);
        Assert.DoesNotContain("无日期卡", page.Html);

        // The search works from the query string alone, with the undated holiday's name escaped.
        page = await admin.GetAsync("/Admin/TORTAZO_UserGiftCardCategorySet.aspx?keywords=" + Uri.EscapeDataString(undated));
        // An undated holiday's row ends in an empty date cell right after its title cell; \s*
        // allows whitespace between the cells.
        Assert.Matches("无日期卡</td>\\s*<td></td>", page.Html);
    }

    [Fact]
    public async Task VipCategoryListIsSearchedByName()
    {
        // A category code unique to this run, later found in the delete link of the matching row.
        string code = "c" + Stamp;
        Db.Execute("insert into TORTAZO_UserCardCategory(CardCategory,CardCategoryName) values(@c,@n)", ("c", code), ("n", "钻石卡" + Stamp));

        var page = await SignedIn.Admin().PostBackAsync("/Admin/TORTAZO_VipCardCategoryManage.aspx", new() { ["txtKeywords"] = "钻石卡" + Stamp }, "Button_Search");

        Assert.Contains($"Deleteid(\"{code}\")", page.Html);
        // The silver category's name, which the VIP purchase page shows, must not be listed when
        // searching for this name.
        Assert.DoesNotContain("银卡", page.Html);
    }

    [Fact]
    public async Task CardPagesRefuseAnAdministratorWithoutTheirRightAndLogIt()
    {
        // This admin lacks rights 38 and 39 and has every other right from 0 to 200.
        var admin = AdminWithout(38, 39);
        // Seven card pages, each requested twice below.
        foreach (var page in new[] { "TORTAZO_UserGiftCardCategorySet", "TORTAZO_UserGiftCardFaceValueSet", "TORTAZO_UserGiftCardFaceValueEdit",
            "TORTAZO_UserGiftCardFestivalEdit", "TORTAZO_UserGiftCardManage", "TORTAZO_VipCardCategoryManage", "TORTAZO_VipCardManage" })
        {
            // A plain GET is refused.
            Assert.Equal("对不起，您没有此操作的权限！", Message(await admin.GetAsync($"/Admin/{page}.aspx")));
            // The form is fetched through a new admin session with full rights and then posted
            // back by the limited admin, so the postback is checked as well as the first view.
            Assert.Equal("对不起，您没有此操作的权限！", Message(await admin.PostBackFormOfAsync(SignedIn.Admin(), $"/Admin/{page}.aspx", null, null)));
        }
        // Each refusal logs one row under the admin's name: 7 pages times 2 requests gives 14. The
        // admin id is read back from this session's cookie.
        Assert.Equal(14L, Db.Scalar("select count(*) from HL_Log l join HL_Admin a on a.AdminName=l.AdminName where a.AdminID=" + admin.Cookies.GetCookies(new Uri(Site.Url))["Melnenex_AdminID"].Value));
    }

    // ---- back office: sold cards ----

    [Fact]
    public async Task AdminFindsTheGiftCardsOfABuyerByHolidayDateAndBalance()
    {
        // SignedIn.Member gives a session, the member's id and name; here only the id and name are
        // used.
        var (_, buyer, buyerName) = SignedIn.Member();
        string festival = Festival();
        // Three cards of one holiday and face value: 40 left, bought 10 May; nothing left, bought
        // 11 May; unused, bought 1 July. Only the first passes both the May range and state "1",
        // shown as having a balance.
        GiftCard(festival, 100, 40, buyer, bought: "2024-05-10");
        GiftCard(festival, 100, 0, buyer, bought: "2024-05-11");
        GiftCard(festival, 100, 100, buyer, bought: "2024-07-01");
        // Password of the card with 40 left, which must appear in the results.
        string password = (string)Db.Scalar("select Password from TORTAZO_UserGiftCard where BuyID=" + buyer + " and Balance=40");

        var page = await SignedIn.Admin().PostBackAsync("/Admin/TORTAZO_UserGiftCardManage.aspx", new()
        {
            ["txtPurchaseUserNameQuery"] = buyerName, ["DropType"] = festival, ["txtFaceValueQuery"] = "100",
            ["begindate"] = "2024-05-01", ["EndDate"] = "2024-05-31", ["ddl_state"] = "1"
        }, "Button1");

        Assert.Contains(password, page.Html);
        Assert.Contains("有余额", page.Html);
        // Exactly one row carries the buyer's name, so the spent card and the July card are gone.
        Assert.Single(Regex.Matches(page.Html, "<td>" + buyerName + "</td>"));
    }

    [Fact]
    public async Task AdminFindsTheVipCardsOfABuyerByCategoryAndBalance()
    {
        var (_, buyer, buyerName) = SignedIn.Member();
        // A gold card with nothing left and a silver card with 80 left. Category "gold" and state
        // "0" should list only the gold one, with its category name and shown as empty.
        string gold = VipCard("gold", 500, 0, buyer), silver = VipCard("silver", 100, 80, buyer);

        var page = await SignedIn.Admin().PostBackAsync("/Admin/TORTAZO_VipCardManage.aspx",
            new() { ["txtPurchaseUserNameQuery"] = buyerName, ["DropType"] = "gold", ["ddl_state"] = "0" }, "Button1");

        Assert.Contains(gold, page.Html);
        Assert.Contains("金卡", page.Html);
        Assert.Contains("无余额", page.Html);
        Assert.DoesNotContain(silver, page.Html);
    }

    [Fact]
    public async Task DateFiltersRefuseADateThatIsNoneAndAnEndBeforeTheStart()
    {
        var admin = SignedIn.Admin();
        var (member, _, _) = SignedIn.Member();
        // Five search forms, two in the back office and three on member pages, each with its own
        // search button.
        var forms = new (Site site, string path, string button)[] {
            (admin, "/Admin/TORTAZO_UserGiftCardManage.aspx", "Button1"), (admin, "/Admin/TORTAZO_VipCardManage.aspx", "Button1"),
            (member, "/Member/TORTAZO_MyGiftCards.aspx", "Search"), (member, "/Member/TORTAZO_BuyVipCards.aspx", "Search"),
            (member, "/Member/TORTAZO_UserCardRecode.aspx?CardType=-1", "Search") };
        foreach (var (site, path, button) in forms)
        {
            // "2024-13-45" has month 13 and day 45, so it is no date and each form reports a
            // format error.
            Assert.Equal("日期格式不正确！", Message(await site.PostBackAsync(path, new() { ["begindate"] = "2024-13-45" }, button)));
            // An end date one day before the start is refused with its own message.
            Assert.Equal("结束日期不能早于开始日期！", Message(await site.PostBackAsync(path, new() { ["begindate"] = "2024-05-02", ["EndDate"] = "2024-05-01" }, button)));
        }
    }

    // ---- member: gift cards ----

    [Fact]
    public async Task MemberPicksAGiftCardAndGoesOnToPayWithTheCardInTheAddress()
    {
        // Only the first holiday gets a category and face values; the bare one must not be
        // offered.
        string festival = Festival(), bare = Festival();
        Db.Execute("insert into TORTAZO_UserGiftCardCategory(FestivalName,Title) values(@f,'福卡')", ("f", festival));
        Db.Execute("insert into TORTAZO_UserGiftCardFaceValue(FestivalName,FaceValue,DiscountRate) values(@f,100,5),(@f,200,8)", ("f", festival));
        var (member, id, _) = SignedIn.Member();

        var page = await member.GetAsync("/Member/TORTAZO_BuyGiftCards.aspx");
        Assert.Contains($"<div id=\"giftcard_{festival}\">", page.Html);
        // A holiday's face values are listed together, separated by a slash, with two decimals.
        Assert.Contains("100.00/200.00", page.Html);
        Assert.Contains($"bind_click(\"giftcard_{festival}\");", page.Html);
        Assert.DoesNotContain(bare, page.Html);

        // The h_ fields are the page's hidden inputs, set here directly along with the chosen face
        // value, e-mail and message.
        page = await member.PostBackAsync(page.Html, new()
        {
            ["selectFaceValue"] = "200", ["h_disrate"] = "8", ["h_FestivalName"] = festival, ["h_Title"] = "福卡", ["h_Picture"] = "/x/fu.jpg",
            ["txtReceiveEmail"] = "a_b@localhost", ["h_RecieveID"] = "", ["ta_LeaveWords"] = "新年_快乐"
        }, "btn_next");

        // Pressing next redirects to the payment page with the order packed into a query parameter
        // named model.
        Assert.EndsWith("/Member/TORTAZO_PayGiftCards.aspx", page.Url.AbsolutePath);
        // The whole value is URL-decoded once; after splitting on "_" each field is decoded again,
        // so an encoded underscore inside a field, as in "a_b@localhost", survives the split.
        string model = WebUtility.UrlDecode(Regex.Match(page.Url.Query, "model=([^&]*)").Groups[1].Value);
        var f = model.Split('_').Select(WebUtility.UrlDecode).ToArray();
        // The model has 13 fields; fields 0 and 9 are not checked.
        Assert.Equal(13, f.Length);
        Assert.Matches("^[0-9A-Za-z]{8}$", f[1]);
        // Fields 2 to 8: holiday, title, picture file name with its path dropped, face value
        // twice, coupon and buyer id. The coupon is 200 at 8%, so 16.00.
        Assert.Equal(new[] { festival, "福卡", "fu.jpg", "200", "200", "16.00", id.ToString() }, f[2..9]);
        // The blank receiver id becomes "0", the e-mail is kept, and the message loses its
        // underscore, "新年_快乐" becoming "新年快乐".
        Assert.Equal(new[] { "0", "a_b@localhost", "新年快乐" }, f[10..]);

        // the coupon's rate is the face value's own, whatever rate is posted
        page = await member.PostBackAsync("/Member/TORTAZO_BuyGiftCards.aspx", new()
        {
            ["selectFaceValue"] = "100", ["h_disrate"] = "90", ["h_FestivalName"] = festival, ["h_Title"] = "福卡", ["ta_LeaveWords"] = ""
        }, "btn_next");
        model = WebUtility.UrlDecode(Regex.Match(page.Url.Query, "model=([^&]*)").Groups[1].Value);
        // Field 7 is the coupon: 100 at the stored rate of 5% gives 5.00, not 100 at the posted
        // 90.
        Assert.Equal("5.00", WebUtility.UrlDecode(model.Split('_')[7]));
    }

    [Fact]
    public async Task MemberSearchesTheGiftCardsBoughtOrReceived()
    {
        var (member, me, _) = SignedIn.Member();
        var (_, friend, friendName) = SignedIn.Member();
        string festival = Festival();
        // given: bought by this member for the friend; used: kept, with 30 of 100 left; received:
        // bought by the friend for this member.
        int given = GiftCard(festival, 50, 50, me, friend), used = GiftCard(festival, 100, 30, me), received = GiftCard(festival, 80, 80, friend, me);
        // A card of another holiday, which the holiday filter must leave out.
        GiftCard(Festival(), 60, 60, me);
        string Pw(int card) => (string)Db.Scalar("select Password from TORTAZO_UserGiftCard where id=" + card);
        string Number(int card) => (string)Db.Scalar("select CardNumber from TORTAZO_UserGiftCard where id=" + card);

        var page = await member.GetAsync("/Member/TORTAZO_MyGiftCards.aspx");
        // Before any search is posted, the card this member kept is not on the page.
        Assert.DoesNotContain(Number(used), page.Html);

        // A face value of "-5" is posted; all three cards of the holiday still show afterwards, so
        // that value filters none of them out.
        page = await member.PostBackAsync(page.Html, new() { ["DropType"] = festival, ["txtFaceValueQuery"] = "-5" }, "Search");
        Assert.Contains(Number(given), page.Html);
        // A card given away shows its receiver's name, but its password stays hidden from the
        // buyer.
        Assert.DoesNotContain(Pw(given), page.Html);
        Assert.Contains(friendName, page.Html);
        Assert.Contains(Pw(used), page.Html);
        // A card still held links to its records page with CardType -2 and its number.
        Assert.Contains($"TORTAZO_UserCardRecode.aspx?CardType=-2&CardNumber={Number(used)}", page.Html);
        Assert.Contains(Pw(received), page.Html);
        // Exactly three rows name the holiday, so the other holiday's card is left out.
        Assert.Equal(3, Regex.Matches(page.Html, "<td>" + festival + "</td>").Count);
        // After the search the face value box is still a text input.
        Assert.Contains("type=\"text\" name=\"txtFaceValueQuery\"", page.Html);
    }

    [Fact]
    public async Task CardPagesRefuseAMemberWhoseGroupLacksThePower()
    {
        // A member whose group has lost "showgiftcard" is refused the gift card list; the next
        // member lacks "showvipcard" and is refused the VIP page.
        var (noGift, _, _) = SignedIn.Member(GroupWithout("showgiftcard"));
        Assert.Equal("对不起，您没有此操作的权限！", Message(await noGift.GetAsync("/Member/TORTAZO_MyGiftCards.aspx")));
        var (noVip, _, _) = SignedIn.Member(GroupWithout("showvipcard"));
        Assert.Equal("对不起，您没有此操作的权限！", Message(await noVip.GetAsync("/Member/TORTAZO_BuyVipCards.aspx")));
        var (member, _, _) = SignedIn.Member();
        // Forms fetched by an ordinary member are posted back by the limited members, so postbacks
        // are refused too.
        Assert.Equal("对不起，您没有此操作的权限！", Message(await noGift.PostBackFormOfAsync(member, "/Member/TORTAZO_MyGiftCards.aspx", null, null)));
        Assert.Equal("对不起，您没有此操作的权限！", Message(await noVip.PostBackFormOfAsync(member, "/Member/TORTAZO_BuyVipCards.aspx", null, null)));
    }

    [Fact]
    public async Task MemberLooksUpTheRecordsOfOwnCards()
    {
        var (member, me, _) = SignedIn.Member();
        var (_, other, _) = SignedIn.Member();
        string card = Name("G");
        // Three records on one card number: this member's gift card record, another member's, and
        // this member's record of type -1, the VIP type. Only the first belongs on the page below.
        Db.Execute("insert into TORTAZO_UserCardRecord(CardType,CardNumber,UserID,Amount,Remark,UserTime) values('-2',@c,@me,12.5,'买书','2024-05-10'),('-2',@c,@o,7,'别人的','2024-05-10'),('-1',@c,@me,9,'VIP卡的','2024-05-10')",
            ("c", card), ("me", me), ("o", other));

        // CardType -2 and the card number in the address select this member's gift card records.
        var page = await member.GetAsync($"/Member/TORTAZO_UserCardRecode.aspx?CardType=-2&CardNumber={card}");
        Assert.Contains("买书", page.Html);
        // Type -2 is shown with its gift card label.
        Assert.Contains("<td>礼品卡</td>", page.Html);
        Assert.DoesNotContain("别人的", page.Html);
        Assert.DoesNotContain("VIP卡的", page.Html);

        // A start date of 11 May leaves out the record of 10 May.
        page = await member.PostBackAsync(page.Html, new() { ["DropType"] = "-2", ["begindate"] = "2024-05-11" }, "Search");
        Assert.DoesNotContain("买书", page.Html);

        // With no card type chosen, the page asks for one and lists no records.
        page = await member.PostBackAsync(page.Html, new() { ["DropType"] = "" }, "Search");
        Assert.Contains("请选择卡类型", page.Html);
        Assert.DoesNotContain("<td>" + card + "</td>", page.Html);
    }

    // ---- member: VIP cards ----

    [Fact]
    public async Task MemberChoosesVipCardsToBuyAndSearchesOwnCards()
    {
        var (member, me, _) = SignedIn.Member();
        string gold = VipCard("gold", 500, 300, me), silver = VipCard("silver", 100, 100, me);
        // Id of the store row selling silver cards of face value 100, expected later in the
        // purchase address.
        int store = Convert.ToInt32(Db.Scalar("select id from TORTAZO_UserCardStore where CardCategory='silver' and FaceValue=100"));

        var page = await member.GetAsync("/Member/TORTAZO_BuyVipCards.aspx");
        // The silver card of 100 costs 100 and brings a coupon of 5.
        Assert.Contains("Pay ￥100.00 for a 银卡 VIP Card of ￥100.00 plus a coupon of ￥5.00", page.Html);
        // Cards already owned are not listed until a search is posted.
        Assert.DoesNotContain(gold, page.Html);

        var search = await member.PostBackAsync(page.Html, new() { ["DropType"] = "gold" }, "Search");
        Assert.Contains(gold, search.Html);
        Assert.Contains($"TORTAZO_UserCardRecode.aspx?CardType=-1&CardNumber={gold}", search.Html);
        Assert.DoesNotContain(silver, search.Html);

        // Finds the repeater row of the 100.00 offer. The lazy match starts at "￥100.00：", may not
        // run past a closing </p>, and captures the control prefix, such as Repeater_Store$ctl01,
        // before $ddl_count; Singleline lets "." cross line breaks.
        string row = Regex.Match(page.Html, @"￥100\.00：(?:(?!</p>).)*?name=""(Repeater_Store\$ctl\d+)\$ddl_count""", RegexOptions.Singleline).Groups[1].Value;
        // That row's count list is set to 2 and that row's buy button is pressed.
        var buy = await member.PostBackAsync(page.Html, new() { [row + "$ddl_count"] = "2" }, row + "$btn_buy");
        // The page moves on to payment with count, face value and store id in the address.
        Assert.Equal($"/Member/TORTAZO_PayVipCards.aspx?count=2&FaceValue=100.00&CardStoreID={store}", buy.Url.PathAndQuery);
    }

    // ---- paying for VIP cards (/Member/TORTAZO_PayVipCards.aspx) ----

    const string PayVip = "/Member/TORTAZO_PayVipCards.aspx?count=2&FaceValue=100.00&CardStoreID=1";

    [Fact]
    public async Task MemberPaysForVipCardsThroughAlipaysSignedForm()
    {
        var (member, me, _) = SignedIn.Member();
        // PayVip asks for 2 cards of 100.00 from store 1, shown as silver cards, 2 × 100 = 200.00
        // in all.
        var page = await member.GetAsync(PayVip);
        Assert.Contains("您要购买：2张面值为100.00的银卡", page.Html);
        Assert.Contains("value=\"200.00\"", page.Html);

        // PayType 1 pays online; the response carries a signed form for the payment gateway.
        var form = await member.PostBackAsync(page.Html, new() { ["PayType"] = "1" }, "Button1");

        var f = OnlinePaymentTests.Inputs(form.Html);
        // The trade number is that of the pending payment row just written for 200, with bank 1
        // and status 0.
        Assert.Equal(Db.Scalar("select PayNum from HL_PayOnline where UserID=@u and eBankID=1 and PayMoney=200 and PayStatus=0", ("u", me)), f["out_trade_no"]);
        Assert.Equal("200.00", f["total_fee"]);
        Assert.Equal("购买VIP卡", f["subject"]);
        // The extra parameter carries store 1, then count 2 and face value 100.00 joined by "_".
        Assert.Equal("1-2_100.00", f["extra_common_param"]);
        // The signature is recomputed over the fields with the key from HL_Config and must match.
        Assert.Equal(OnlinePaymentTests.AliSign(f, Db.Scalar("select AlipayKey from HL_Config").ToString()), f["sign"]);
        // No VIP card exists yet; cards come only once payment is made.
        Assert.Equal(0, Convert.ToInt32(Db.Scalar("select count(*) from TORTAZO_UserVipCard where PurchaseUserID=@u", ("u", me))));
    }

    [Fact]
    public async Task MemberPaysForVipCardsFromTheBalanceAndGetsTheCardsAndTheirCoupons()
    {
        var (member, me, _) = SignedIn.Member();
        Db.Execute("update HL_User set Balance=500 where UserID=" + me);

        // PayType 0 pays from the member's account balance.
        var page = await member.PostBackAsync(PayVip, new() { ["PayType"] = "0" }, "Button1");

        Assert.Equal("VIP卡购买成功！", Message(page));
        // Two silver cards, 200 in face value together.
        Assert.Equal("2 200.00 silver", Db.Scalar("select count(*)||' '||sum(FaceValue)||' '||min(CardCategory) from TORTAZO_UserVipCard where PurchaseUserID=@u", ("u", me)));
        // 200 paid, each card brings a coupon of 5% of its face value
        Assert.Equal(310m, Db.Scalar("select Balance from HL_User where UserID=" + me));
        // The account detail row records the 200 taken, type 0, and a balance after of 300, before
        // the two coupons are added.
        Assert.Equal("200.00 0 300.00", Db.Scalar("select cMoney||' '||cType||' '||uBalance from HL_AccountDetails where UserID=" + me));
        // The payment row is marked with status 1.
        Assert.Equal(1, Db.Scalar("select PayStatus from HL_PayOnline where UserID=" + me));
    }

    [Fact]
    public async Task VipCardsBoughtShowInTheMembersVipCardRecords()
    {
        var (member, me, _) = SignedIn.Member();
        Db.Execute("update HL_User set Balance=500 where UserID=" + me);
        Assert.Equal("VIP卡购买成功！", Message(await member.PostBackAsync(PayVip, new() { ["PayType"] = "0" }, "Button1")));
        // The lower of the two new card numbers.
        string card = Db.Scalar("select min(CardNumber) from TORTAZO_UserVipCard where PurchaseUserID=" + me).ToString();

        var page = await member.GetAsync($"/Member/TORTAZO_UserCardRecode.aspx?CardType=-1&CardNumber={card}");

        // The purchase itself appears as a record on that card.
        Assert.Contains("<td>购买VIP卡</td>", page.Html);
        Assert.Contains("<td>VIP卡</td>", page.Html);
    }

    [Fact]
    public async Task PayingForVipCardsNeedsAWayToPayEnoughBalanceAndTheCardsOnSale()
    {
        var (member, me, _) = SignedIn.Member();
        Db.Execute("update HL_User set Balance=150 where UserID=" + me);
        // No payment channel chosen.
        Assert.Equal("请选择通道！", Message(await member.PostBackAsync(PayVip, new(), "Button1")));
        // A balance of 150 is short of the 200 due.
        Assert.Equal("您的帐户余额不足！", Message(await member.PostBackAsync(PayVip, new() { ["PayType"] = "0" }, "Button1")));
        // Face value 99 does not match store 1, so the request is refused before any form is
        // shown.
        Assert.Equal("数据不合法！", Message(await member.GetAsync("/Member/TORTAZO_PayVipCards.aspx?count=2&FaceValue=99&CardStoreID=1")));
        // the cards' face value changed after the form was shown: nothing is paid
        int store = Convert.ToInt32(Db.Scalar("insert into TORTAZO_UserCardStore(CardCategory,FaceValue,DiscountRate) values('silver',50,5) returning id"));
        var form = await member.GetAsync($"/Member/TORTAZO_PayVipCards.aspx?count=2&FaceValue=50&CardStoreID={store}");
        // Its face value becomes 60 after the form for 50 was shown.
        Db.Execute("update TORTAZO_UserCardStore set FaceValue=60 where id=" + store);
        Assert.Equal("数据不合法！", Message(await member.PostBackAsync(form.Html, new() { ["PayType"] = "0" }, "Button1")));
        // The balance stays 150 and no card is made.
        Assert.Equal(150m, Db.Scalar("select Balance from HL_User where UserID=" + me));
        Assert.Equal(0, Convert.ToInt32(Db.Scalar("select count(*) from TORTAZO_UserVipCard where PurchaseUserID=@u", ("u", me))));
    }

    // ---- the card web service ----

    static async Task<(int status, string body)> Service(Site site, string query)
    {
        // The status code is returned along with the body instead of being checked, so a refusal
        // such as 403 can be asserted.
        var resp = await site.Http.GetAsync("/WebApp_deploy/TORTAZOWebserviceMember.ashx?action=" + query);
        return ((int)resp.StatusCode, await resp.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task ServiceListsTheMembersUsableCards()
    {
        var (member, me, _) = SignedIn.Member();
        var (_, other, _) = SignedIn.Member();
        string festival = Festival();
        string full = VipCard("gold", 500, 300, me), empty = VipCard("gold", 500, 0, me);
        // own: kept with 40 left; spent: kept with nothing left; gift: received from the other
        // member; given: passed to the other member.
        int own = GiftCard(festival, 100, 40, me), spent = GiftCard(festival, 100, 0, me), gift = GiftCard(festival, 70, 70, other, me), given = GiftCard(festival, 60, 60, me, other);

        // Without PayTypeID the service lists VIP cards as JSON; the card with nothing left is
        // missing.
        string vip = (await Service(member, "GetCardInfo")).body;
        Assert.Contains($"\"cardnumber\":\"{full}\"", vip);
        Assert.DoesNotContain(empty, vip);

        // PayTypeID 3 lists gift cards: the one kept with a balance and the one received. Spent
        // and given-away cards are left out.
        string cards = (await Service(member, "GetCardInfo&PayTypeID=3")).body;
        // Ids are sorted before comparing, so the order the service uses doesn't matter.
        Assert.Equal(new[] { own, gift }, Regex.Matches(cards, "\"id\":(\\d+)").Select(m => int.Parse(m.Groups[1].Value)).OrderBy(x => x));
    }

    [Fact]
    public async Task ServiceGivesTheBalanceOfEachWayToPay()
    {
        var (member, me, _) = SignedIn.Member();
        Db.Execute("update HL_User set Balance=88 where UserID=" + me);
        // VIP balances of 300 and 20 make 320.
        VipCard("gold", 500, 300, me); VipCard("silver", 100, 20, me);
        string festival = Festival();
        // Gift cards with 40 and 70 make 110; the 70 card has buyer id 0 and this member as
        // receiver.
        GiftCard(festival, 100, 40, me); GiftCard(festival, 70, 70, 0, me);
        // Three lottery tickets: 5 valid for one more day, 6 expired two days ago, 7 deleted. Only
        // the 5 counts.
        Db.Execute("insert into TORTAZO_UserLotteryCard(UserID,Balance,EffectiveTime,IsDeleted) values(@u,5,getdate()+interval '1 day',0),(@u,6,getdate()-interval '2 day',0),(@u,7,getdate()+interval '1 day',1)", ("u", me));

        // PayTypeID 0 gives the shop account balance of 88; leaving it out gives the VIP card
        // balance.
        Assert.Equal("您的商城帐户可用余额为：88.00", (await Service(member, "GetCardBalance&PayTypeID=0")).body);
        Assert.Equal("您的VIP卡可用余额为：320.00", (await Service(member, "GetCardBalance")).body);
        Assert.Equal("您的礼品卡可用余额为：110.00", (await Service(member, "GetCardBalance&PayTypeID=3")).body);
        Assert.Equal("您的中奖券可用余额为：5.00", (await Service(member, "GetCardBalance&PayTypeID=4")).body);
    }

    [Fact]
    public async Task ServiceGivesFaceValuesAndMembersIdsButNothingForBlanksOrStrangers()
    {
        string festival = Festival();
        Db.Execute("insert into TORTAZO_UserGiftCardFaceValue(FestivalName,FaceValue,DiscountRate) values(@f,100,5),(@f,200,8)", ("f", festival));
        var (member, _, myName) = SignedIn.Member();
        var (_, friend, friendName) = SignedIn.Member();

        // Each face value is joined to its rate by "_", and the pairs are separated by ",".
        Assert.Equal("100.00_5,200.00_8", (await Service(member, "GetGiftValuesByFestivalName&festivalname=" + Uri.EscapeDataString(festival))).body);
        // An empty holiday name gives an empty body.
        Assert.Equal("", (await Service(member, "GetGiftValuesByFestivalName&festivalname=")).body);
        Assert.Equal(friend.ToString(), (await Service(member, "GetUserIDByUserName&username=" + friendName)).body);
        // Asking for one's own name gives "isself" instead of an id.
        Assert.Equal("isself", (await Service(member, "GetUserIDByUserName&username=" + myName)).body);
        Assert.Equal("", (await Service(member, "GetUserIDByUserName&username=")).body);
        // A session that never signed in is refused with 403.
        Assert.Equal(403, (await Service(new Site(), "GetUserIDByUserName&username=" + friendName)).status);
    }

    // ---- the shops' VIP cards ----

    [Fact]
    public async Task CheckedVipCardsAreDeleted()
    {
        // Two shop VIP cards of the same member in shop 7, at levels 1 and 2.
        var (_, holder, holderName) = SignedIn.Member();
        int gone = Convert.ToInt32(Db.Scalar("insert into HLShop_VIPCard(ShopID,UserID,Level) values(7,@u,1) returning id", ("u", holder)));
        int kept = Convert.ToInt32(Db.Scalar("insert into HLShop_VIPCard(ShopID,UserID,Level) values(7,@u,2) returning id", ("u", holder)));
        // A new Site without cookies opens the page.
        var site = new Site();

        var page = await site.GetAsync("/Shop/member/Shop_ViewVIPCard.aspx");
        // Name of the checkbox in the row whose next cell is the card's id; the repeater generates
        // the name, ending in $CheckBox1.
        string box = Regex.Match(page.Html, $@"name=""([^""]+\$CheckBox1)"" />\s*</td><td>{gone}</td>").Groups[1].Value;
        // Ticking that box and pressing Button2 deletes the card.
        page = await site.PostBackAsync(page.Html, new() { [box] = "on" }, "Button2");

        Assert.Equal(0L, Db.Scalar("select count(*) from HLShop_VIPCard where id=" + gone));
        Assert.DoesNotContain($"<td>{gone}</td><td>{holderName}</td>", page.Html);
        // The other card is still listed.
        Assert.Contains($"<td>{kept}</td><td>{holderName}</td>", page.Html);
    }
}

/// <summary>A shop owner's VIP customers (/Shop/Manage/Shop_MyVIPUser.aspx).</summary>
public class VipCustomerTests
{
    /// <summary>
    /// Finds the repeater-generated checkbox name in the row whose next cell is the given card id;
    /// an empty string if no such row is on the page.
    /// </summary>
    static string Box(string html, int card) => Regex.Match(html, $@"name=""([^""]+\$CheckBox1)"" />\s*</td><td>{card}</td>").Groups[1].Value;

    [Fact]
    public async Task OwnerSetsTheLevelOfTickedCustomersAndDeletesOthers()
    {
        var seller = OrderDesk.Seller();
        var (_, holder, holderName) = SignedIn.Member();
        int first = Convert.ToInt32(Db.Scalar("insert into HLShop_VIPCard(ShopID,UserID,Level) values(@s,@u,1) returning id", ("s", seller.shopId), ("u", holder)));
        int second = Convert.ToInt32(Db.Scalar("insert into HLShop_VIPCard(ShopID,UserID,Level) values(@s,@u,1) returning id", ("s", seller.shopId), ("u", holder)));
        // A card in a shop whose id is 100000 higher, which this owner's list must not show.
        int elsewhere = Convert.ToInt32(Db.Scalar("insert into HLShop_VIPCard(ShopID,UserID,Level) values(@s,@u,1) returning id", ("s", seller.shopId + 100000), ("u", holder)));

        var page = await seller.site.GetAsync("/Shop/Manage/Shop_MyVIPUser.aspx");
        Assert.Contains($"<td>{first}</td><td>{holderName}</td>", page.Html);
        Assert.DoesNotContain($"<td>{elsewhere}</td>", page.Html);

        // Only the first card is ticked, so Button4 sets level 3 from DropDownList1 on it alone.
        page = await seller.site.PostBackAsync(page.Html, new() { [Box(page.Html, first)] = "on", ["DropDownList1"] = "3" }, "Button4");
        // Level is read as a long, whatever the column's integer type.
        Assert.Equal(3L, Convert.ToInt64(Db.Scalar("select Level from HLShop_VIPCard where id=" + first)));
        Assert.Equal(1L, Convert.ToInt64(Db.Scalar("select Level from HLShop_VIPCard where id=" + second)));
        // The refreshed list shows the new level in the third cell.
        Assert.Contains($"<td>{first}</td><td>{holderName}</td><td>3</td>", page.Html);

        // Ticking the second card and pressing Button2 deletes it.
        page = await seller.site.PostBackAsync(page.Html, new() { [Box(page.Html, second)] = "on" }, "Button2");
        Assert.Equal(0L, Db.Scalar("select count(*) from HLShop_VIPCard where id=" + second));
        Assert.DoesNotContain($"<td>{second}</td>", page.Html);
        // A member without a shop is told to apply for one first.
        Assert.Equal("您还没有开店，请先申请开店！", Goods.Message(await SignedIn.Member().site.GetAsync("/Shop/Manage/Shop_MyVIPUser.aspx")));
    }

    [Fact]
    public async Task OwnerGivesTickedCustomersCashFromHisBalanceWhenItIsEnough()
    {
        var seller = OrderDesk.Seller();
        // The owner starts with 30.
        Db.Execute("update HL_User set Balance=30 where UserID=@u", ("u", seller.userId));
        var (_, a, _) = SignedIn.Member();
        var (_, b, _) = SignedIn.Member();
        int cardA = Convert.ToInt32(Db.Scalar("insert into HLShop_VIPCard(ShopID,UserID) values(@s,@u) returning id", ("s", seller.shopId), ("u", a)));
        int cardB = Convert.ToInt32(Db.Scalar("insert into HLShop_VIPCard(ShopID,UserID) values(@s,@u) returning id", ("s", seller.shopId), ("u", b)));
        var page = await seller.site.GetAsync("/Shop/Manage/Shop_MyVIPUser.aspx");
        // Both cards are ticked. Each post below copies this dictionary, so adding TxtMoney leaves
        // it unchanged.
        var ticked = new Dictionary<string, string> { [Box(page.Html, cardA)] = "on", [Box(page.Html, cardB)] = "on" };

        // Each post starts again from the first page's HTML, so nothing one post does to the form
        // carries into the next. With no amount, the button keeps its usual label.
        var empty = await seller.site.PostBackAsync(page.Html, new(ticked) { ["TxtMoney"] = "" }, "Button5");
        Assert.Contains("value=\"赠送现金券\"", empty.Html);
        // 20 each for two members is 40, more than the 30 held, so the button's label carries the
        // refusal.
        var refused = await seller.site.PostBackAsync(page.Html, new(ticked) { ["TxtMoney"] = "20" }, "Button5");
        Assert.Contains("value=\"你的余额不足，请及时冲值\"", refused.Html);
        // 10 each is 20, within the 30.
        var done = await seller.site.PostBackAsync(page.Html, new(ticked) { ["TxtMoney"] = "10" }, "Button5");

        Assert.Contains("value=\"恭喜你，操作完成\"", done.Html);
        // 30 − 20 leaves the owner 10.
        Assert.Equal(10m, Convert.ToDecimal(Db.Scalar("select Balance from HL_User where UserID=@u", ("u", seller.userId))));
        Assert.Equal(20m, Convert.ToDecimal(Db.Scalar("select sum(Balance) from HL_User where UserID in (@a,@b)", ("a", a), ("b", b))));
        // One cash record of 10 per member, type 3 and order id -1, under the owner as seller.
        Assert.Equal(2L, Db.Scalar("select count(*) from HLShop_BankrollItem where SalerID=@s and Money=10 and MoneyType=3 and OrderFormID=-1", ("s", seller.userId)));
    }
}
