/*
 * Drives the shop's script web service over HTTP the way the decoration and forum pages do, then
 * checks the database rows each call leaves behind. Call posts JSON to a named method and unwraps
 * the reply. AddShop, or Opened through the member page, arranges a shop and its module rows, and
 * Module reads one column back. The decoration setters only leave cookies on the calling Site
 * until ConfirmIssue writes them to the shop's HLMall_StoreModule rows. So each decoration test
 * makes its setter calls and its ConfirmIssue call on one Site, and reads the result back through
 * Module or a second Site.
 */
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The shop web service (/ShopWebService.asmx) as the decoration and forum pages' scripts call it:
/// module settings kept in cookies and written on confirm, the slider read back, and the shop forum.</summary>
public class ShopDecorationTests
{
    /// <summary>
    /// The last eight digits of the clock ticks, taken once when the class loads and shared by
    /// every test here; they are appended to shop names.
    /// </summary>
    static readonly string Stamp = DateTime.Now.Ticks.ToString()[^8..];

    /// <summary>Calls a method as the pages' script does (JSON); gives back the answer's "d".</summary>
    static async Task<JsonElement> Call(Site site, string method, object args)
    {
        // The route is relative, so it resolves against the base address of Site.Http. The
        // arguments go as a JSON object whose property names are the method's parameter names.
        var resp = await site.Http.PostAsync("ShopWebService.asmx/" + method,
            new StringContent(JsonSerializer.Serialize(args), Encoding.UTF8, "application/json"));
        // Checking the status first makes a server fault fail here, instead of later at the
        // missing "d" property.
        Assert.Equal(HttpStatusCode.OK, resp.StatusCode);
        // An ASP.NET script service wraps its return value as {"d": value}. Unwrapping it gives
        // the plain int, string or array the tests compare.
        return JsonDocument.Parse(await resp.Content.ReadAsStringAsync()).RootElement.GetProperty("d");
    }

    /// <summary>A shop with its owner (a new member unless given) and its ten module rows.</summary>
    static (int shop, int owner) AddShop(int owner = 0)
    {
        // With no owner given, a fresh HL_User row is inserted under "so" plus ten hex characters
        // of a new Guid, so tests don't share an owner.
        if (owner == 0) owner = Convert.ToInt32(Db.Scalar("insert into HL_User(UserName) values(@n) returning UserID", ("n", "so" + Guid.NewGuid().ToString("N")[..10])));
        // The shop name is a fixed character plus the class Stamp, the same for every shop made in
        // one run.
        int shop = Convert.ToInt32(Db.Scalar("insert into HLShop_Shop(ShopName,ShopOwnerID) values(@n,@u) returning ShopID", ("n", "店" + Stamp), ("u", owner)));
        // generate_series(1,10) inserts one row for each ModuleID from 1 to 10; the tests read the
        // confirmed settings back from these rows by ModuleID.
        Db.Execute("insert into HLMall_StoreModule(ShopID,ModuleID) select @s, g from generate_series(1,10) g", ("s", shop));
        return (shop, owner);
    }

    /// <summary>A verified member who opened his shop on /Member/Shop_OpenShop.aspx; his site and the shop.</summary>
    static async Task<(Site site, int shop, int owner)> Opened()
    {
        // Verified gives a signed-in, verified member; his name is reused for the shop name.
        var (site, id, name) = MemberShopTests.Verified();
        Assert.Equal("恭喜您，店铺开通成功！", M.Message(await site.PostBackAsync("/Member/Shop_OpenShop.aspx", new() { ["TxtShopName"] = name + "的店" }, "ButSaveNewShop")));
        // The new ShopID is read from the member's HL_User row once the page has reported success.
        return (site, Convert.ToInt32(Db.Scalar("select ShopID from HL_User where UserID=@u", ("u", id))), id);
    }

    /// <summary>
    /// The column text is spliced into the SQL, so a caller can pass an expression such as
    /// a||'|'||b and compare several columns as one string.
    /// </summary>
    static object Module(int shop, int module, string column)
        => Db.Scalar($"select {column} from HLMall_StoreModule where ShopID=@s and ModuleID=@m", ("s", shop), ("m", module));

    [Fact]
    public async Task DecorationIsKeptInCookiesAndWrittenToTheShopOnConfirm()
    {
        var (shop, _) = AddShop();
        var site = new Site();
        site.Cookies.PerDomainCapacity = 50;   // a browser keeps more than the 20 cookies a site that .NET keeps by default
        // Each setter call here only leaves its values in this Site's cookies; nothing reaches the
        // module rows before the ConfirmIssue call below on the same Site.
        await Call(site, "setProductRanking", new { ModuleName = "热卖榜", SelectClassID = 4, ShowProductNum = 8, Pricerange1 = 10, Pricerange2 = 99.5, ShowType = "topSelling" });
        await Call(site, "setShopKey", new { StrKeys = "连衣裙 手机" });
        await Call(site, "setShopSlider", new { ModuleTitle = "轮播", picAddress = "/img/a.jpg", UrlAddress = "/ShowProduct.aspx?ProductID=1", picElement = 300, picCut = 2 });
        await Call(site, "setEliteProduct", new { PicSize = 160, ProductNum = 4, StrOrderBy = "Hotkeep" });
        await Call(site, "setThreadType", new { OrderByID = 2, ShowPostsNum = 5 });
        await Call(site, "setShopProductList", new { ModuleName = "全部商品", PLKeyword = "裙", SelectClassID = 2, ProductType = 1,
            RangePrice1 = 1, RangePrice2 = 500, picSize = 220, itemNum = 12, orderType = "Lowprice" });
        await Call(site, "setCustomizeComment", new { ModuleName = "左侧", CustomizeComment = "<p>it's new</p>", JustID = 2 });

        // ConfirmIssue returns 2 in this test, against 1 in the tests that set fewer modules; the
        // value is checked as returned. The cssID of 3 is stored on the shop, as the CSSID check
        // below shows.
        Assert.Equal(2, (await Call(site, "ConfirmIssue", new { ShopID = shop, cssID = 3 })).GetInt32());

        // The Pricerange2 of 99.5 reads back as 99.50 from the database, so the string compare
        // includes the two decimals.
        Assert.Equal("热卖榜|4|8|99.50|topSelling", Db.Scalar("select ModuleName||'|'||ClassID||'|'||ShowProductNum||'|'||Pricerange2||'|'||ShowType from HLMall_StoreModule where ShopID=@s and ModuleID=1", ("s", shop)));
        Assert.Equal("连衣裙 手机", Module(shop, 3, "Keyword"));
        Assert.Equal("160|4|Hotkeep", Module(shop, 5, "Picturesize||'|'||ShowProductNum||'|'||Sortingway"));
        Assert.Equal("2|5", Module(shop, 6, "PostsShowType||'|'||ShowPostsNum"));
        Assert.Equal("全部商品|裙|2|1|220|12|Lowprice", Module(shop, 7, "ModuleName||'|'||Keyword||'|'||ClassID||'|'||ProductType||'|'||Picturesize||'|'||ShowProductNum||'|'||Sortingway"));
        Assert.Equal("左侧|<p>it's new</p>", Module(shop, 9, "ModuleName||'|'||CustomizeComment"));
        Assert.Equal("", Module(shop, 8, "ModuleName"));   // the top block was not set
        Assert.Equal(3, Convert.ToInt32(Db.Scalar("select CSSID from HLShop_Shop where ShopID=@s", ("s", shop))));

        // A fresh Site carries none of the decoration cookies, so the slider data comes from the
        // confirmed module 4 row. [0] takes the first element of the returned array.
        var slider = (await Call(new Site(), "GetShopSliderData", new { ShopID = shop }))[0];
        Assert.Equal(1, slider.GetProperty("herfNum").GetInt32());
        Assert.Equal("/img/a.jpg", slider.GetProperty("SliderPath1").GetString());
        Assert.Equal("/ShowProduct.aspx?ProductID=1", slider.GetProperty("Sliderherf1").GetString());
        Assert.Equal(300, slider.GetProperty("SliderElement").GetInt32());
        Assert.Equal("轮播", Module(shop, 4, "ModuleName"));
        // ShopID 0 matches no shop, and the service answers with an empty array rather than an
        // error.
        Assert.Equal(0, (await Call(new Site(), "GetShopSliderData", new { ShopID = 0 })).GetArrayLength());
    }

    [Fact]
    public async Task AShopOpenedInTheMemberCentreIsDecoratedAndPublished()
    {
        var (site, shop, owner) = await Opened();
        // the member centre's "修改店铺资料" link
        var view = await site.GetAsync($"/Store/ShopEdit.aspx?ShopID={shop}&SalerID={owner}");
        // The decoration view embeds the shop's ID as an element id, which shows that the owner's
        // own shop was opened.
        Assert.Contains($"id=\"shop{shop}\"", view.Html);
        await Call(site, "setShopKey", new { StrKeys = "新店 开张" });
        // With only the keyword module set, ConfirmIssue returns 1 and writes the keywords into
        // module 3.
        Assert.Equal(1, (await Call(site, "ConfirmIssue", new { ShopID = shop, cssID = 0 })).GetInt32());
        Assert.Equal("新店 开张", Module(shop, 3, "Keyword"));
    }

    [Fact]
    public async Task PublishSendsTheStyleChosenInTheDecorationView()
    {
        var (site, shop, _) = await Opened();
        // tag=isSelect with cssID=2 opens the view with style 2 already picked. The publish
        // popup's link is HTML-decoded, because its ampersands are written as &amp; in the markup.
        var view = await site.GetAsync($"/Store/ShopEdit.aspx?ShopID={shop}&tag=isSelect&cssID=2");
        // The match takes the Edit_module.aspx link whose query contains Column=IssueOK.
        string popup = WebUtility.HtmlDecode(Regex.Match(view.Html, "href=\"(Edit_module.aspx[^\"]*Column=IssueOK[^\"]*)\"").Groups[1].Value);
        // the 发布 button's call, its script object made JSON
        string args = Regex.Match((await site.GetAsync("/Store/" + popup)).Html, @"save\('ConfirmIssue', (\{[^}]*\})\)").Groups[1].Value;
        // The replace puts quotes around every bare word followed by a colon, so the script's
        // object literal becomes JSON. Posting it then stores the view's style 2 as the shop's
        // CSSID.
        Assert.Equal(1, (await Call(site, "ConfirmIssue", JsonDocument.Parse(Regex.Replace(args, @"(\w+):", "\"$1\":")).RootElement)).GetInt32());
        Assert.Equal(2, Convert.ToInt32(Db.Scalar("select CSSID from HLShop_Shop where ShopID=@s", ("s", shop))));
    }

    [Fact]
    public async Task BadNumbersInTheCookiesFallBackToDefaultsAndNoModulesWriteNothing()
    {
        var (shop, _) = AddShop();
        var site = new Site();
        var uri = new Uri(Site.Url);
        // "4%2c5%2c7" is the URL-encoded list 4,5,7 of modules to write. The other cookies hold
        // values that do not parse as numbers.
        foreach (var (name, value) in new[] { ("ModuleID", "4%2c5%2c7"), ("picElement", "abc"), ("ElitePicSize", "x"), ("PLitemNum", "zz"), ("PLPrice1", "bad") })
            site.Cookies.Add(uri, new Cookie(name, value, "/"));

        Assert.Equal(1, (await Call(site, "ConfirmIssue", new { ShopID = shop, cssID = 0 })).GetInt32());

        // Worked through: picElement "abc" leaves SliderElement at 120, and the elite module takes
        // size 120, count 6 and order NewOn.
        Assert.Equal(120, Convert.ToInt32(Module(shop, 4, "SliderElement")));
        Assert.Equal("120|6|NewOn", Module(shop, 5, "Picturesize||'|'||ShowProductNum||'|'||Sortingway"));
        // The product list module's bad item count and price fall back to 10 and 0.00, and it gets
        // its default name.
        Assert.Equal("10|0.00|商品列表", Module(shop, 7, "ShowProductNum||'|'||Pricerange1||'|'||ModuleName"));
        Assert.Equal(0, Convert.ToInt32(Db.Scalar("select CSSID from HLShop_Shop where ShopID=@s", ("s", shop))));

        // A Site with no ModuleID cookie names no modules, so the call writes nothing and returns
        // 0.
        Assert.Equal(0, (await Call(new Site(), "ConfirmIssue", new { ShopID = shop, cssID = 0 })).GetInt32());
    }

    [Fact]
    public async Task ThreadsAreOpenedEditedAndRepliedTo()
    {
        // A member signed in on his own Site. He becomes the shop's owner below, so his site acts
        // for the owner.
        var (site, owner, ownerName) = SignedIn.Member();
        var (shop, _) = AddShop(owner);

        // IssueNewThread returns the new ThreadID. The second call passes UserID 0 to post as a
        // visitor. The apostrophe in the title must come back unchanged.
        int byOwner = (await Call(site, "IssueNewThread", new { ShopID = shop, UserID = owner, UserName = "店主", posttitle = "it's 新品", postcontent = "欢迎" })).GetInt32();
        int byGuest = (await Call(site, "IssueNewThread", new { ShopID = shop, UserID = 0, UserName = "游客", posttitle = "问", postcontent = "有货吗" })).GetInt32();

        // Setsgoes starts at 0 on a new thread.
        Assert.Equal("it's 新品|店主|0", Db.Scalar("select threadTitle||'|'||Writer||'|'||Setsgoes from HLMall_Thread where ThreadID=@t", ("t", byOwner)));
        // the owner's own thread gets the forum's automatic reply row; a visitor's does not
        Assert.Equal(-1, Convert.ToInt32(Db.Scalar("select AutoReply from HLMall_Threadreply where threadID=@t", ("t", byOwner))));
        // The visitor's thread starts with no reply rows at all.
        Assert.Equal(0, Convert.ToInt32(Db.Scalar("select count(*) from HLMall_Threadreply where threadID=@t", ("t", byGuest))));

        // EditThreadContent returns 1, and the trailing apostrophe is stored as written, as the
        // check below shows.
        Assert.Equal(1, (await Call(site, "EditThreadContent", new { threadID = byGuest, ThreadContent = "还有货吗'" })).GetInt32());
        // Backdating EndReplyDate lets the year check below show that ReplyThread moves it
        // forward.
        Db.Execute("update HLMall_Thread set EndReplyDate='2000-01-01' where ThreadID=@t", ("t", byGuest));
        // The caller is the signed-in owner, so the reply is stored under his member name instead
        // of the replyWriter sent, with IsOwner 1 and AutoReply 1.
        Assert.Equal(1, (await Call(site, "ReplyThread", new { threadID = byGuest, replyWriter = "店主", IsOwner = 1, replyContent = "有" })).GetInt32());

        Assert.Equal("还有货吗'", Db.Scalar("select threadContent from HLMall_Thread where ThreadID=@t", ("t", byGuest)));
        Assert.Equal(ownerName + "|1|有|1", Db.Scalar("select replyWriter||'|'||IsOwner||'|'||replyContent||'|'||AutoReply from HLMall_Threadreply where threadID=@t", ("t", byGuest)));
        Assert.True(Convert.ToInt32(Db.Scalar("select extract(year from EndReplyDate) from HLMall_Thread where ThreadID=@t", ("t", byGuest))) > 2000);

        // a visitor who says he is the owner replies as a visitor
        await Call(new Site(), "ReplyThread", new { threadID = byOwner, replyWriter = "店主", IsOwner = 1, replyContent = "冒充" });
        // The IsOwner of 1 sent by a Site with no sign-in is stored as 0.
        Assert.Equal(0, Convert.ToInt32(Db.Scalar("select IsOwner from HLMall_Threadreply where threadID=@t and replyContent='冒充'", ("t", byOwner))));
    }

    [Fact]
    public async Task ThreadsAreMarkedAndDeletedWithOrWithoutTheirReplies()
    {
        var (site, owner, _) = SignedIn.Member();
        var (shop, _) = AddShop(owner);
        // Each thread is the owner's, so it gets the automatic reply row as well as the visitor
        // reply added here; every thread starts with two reply rows.
        async Task<int> Thread(string title)
        {
            int id = (await Call(site, "IssueNewThread", new { ShopID = shop, UserID = owner, UserName = "店主", posttitle = title, postcontent = "x" })).GetInt32();
            await Call(site, "ReplyThread", new { threadID = id, replyWriter = "客", IsOwner = 0, replyContent = "y" });
            return id;
        }
        // Threads a, b and c are each made and replied to in turn, one after another.
        int a = await Thread("甲"), b = await Thread("乙"), c = await Thread("丙");
        int Replies(int t) => Convert.ToInt32(Db.Scalar("select count(*) from HLMall_Threadreply where threadID=@t", ("t", t)));

        // only the shop's owner marks and deletes its threads
        var stranger = SignedIn.Member().site;
        // Both the status call and the delete return 0 for him; b is deleted later by the owner,
        // which shows it survived this call.
        Assert.Equal(0, (await Call(stranger, "intStatus", new { ThreadID = a, getSetStatus = "setLock" })).GetInt32());
        Assert.Equal(0, (await Call(stranger, "DelThread", new { strThreadID = $"{b}," })).GetInt32());

        // Each of the three flags returns 1 for the owner and sets its column to 1, as the next
        // check shows.
        foreach (var status in new[] { "setGoes", "setEssence", "setLock" })
            Assert.Equal(1, (await Call(site, "intStatus", new { ThreadID = a, getSetStatus = status })).GetInt32());
        Assert.Equal("1|1|1", Db.Scalar("select Setsgoes||'|'||EssenceArea||'|'||Locking from HLMall_Thread where ThreadID=@t", ("t", a)));
        await Call(site, "intStatus", new { ThreadID = a, getSetStatus = "NotsetEssence" });
        Assert.Equal("1|0|1", Db.Scalar("select Setsgoes||'|'||EssenceArea||'|'||Locking from HLMall_Thread where ThreadID=@t", ("t", a)));

        // setDel removes thread a together with both of its reply rows.
        Assert.Equal(1, (await Call(site, "intStatus", new { ThreadID = a, getSetStatus = "setDel" })).GetInt32());
        Assert.Equal(0, Replies(a));

        // the comma-ended list loses anything that is not a number; the replies stay
        Assert.Equal(2, (await Call(site, "DelThread", new { strThreadID = $"{b},0 or 1=1,{c}," })).GetInt32());
        // b and c are gone, and a went with setDel above, so the shop has no threads left.
        Assert.Equal(0, Convert.ToInt32(Db.Scalar("select count(*) from HLMall_Thread where ShopID=@s", ("s", shop))));
        // b keeps both of its replies: the owner's automatic reply row and the visitor's reply.
        Assert.Equal(2, Replies(b));
    }

    [Fact]
    public async Task EachCallGivesItsDatabaseConnectionBack()
    {
        // more calls than the database takes connections at once (100)
        var site = new Site();
        // 110 calls run one after another on one Site; every call must hand its connection back
        // for the later ones to get one.
        for (int i = 0; i < 110; i++)
            Assert.Equal(0, (await Call(site, "GetShopSliderData", new { ShopID = 0 })).GetArrayLength());
        // HelloWorld still answering after the loop shows the service is still serving calls.
        Assert.Equal("Hello World", (await Call(site, "HelloWorld", new { })).GetString());
    }
}
