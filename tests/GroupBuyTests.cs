/*
 * Integration tests drive the group-buy pages of a running site through `Site` and seed the
 * database through `Db`, then assert on fragments of the returned HTML and, for views, on the
 * stored `Hits` column. Every seeded name carries `Stamp`, so a test can find its own rows among
 * whatever else the database holds. `AddProduct`, `AddGroupBuy` and `AddClass` insert the rows
 * that each test reads back. The city tests turn the site-wide `CityArea` switch on only inside
 * `InCityArea` and choose a city with a cookie, and both collections run their tests one at a
 * time.
 */
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Group buys: today's group buy (/Tuan/Index.aspx), the running and past lists (/Tuan/Tuanlist.aspx)
/// and the fixed-price, seckill and group-buy goods (/Tuan/Default.aspx).</summary>
[Collection("GroupBuys")]   // the buying tests add running group buys too; the lists here count them
public class GroupBuyTests
{
    /// <summary>
    /// Takes the last 8 characters of the current tick count, computed once per test run, so every
    /// test in the run shares one suffix; within a run, names must also differ by their prefixes.
    /// </summary>
    internal static readonly string Stamp = DateTime.Now.Ticks.ToString()[^8..];

    /// <summary>A product on sale until three days on, 10 in stock; `set` sets more columns.</summary>
    internal static int AddProduct(string name, int type, decimal standPrice, string set = "")
    {
        // The new row gets 10 in stock and an end date three days after the database's current
        // time, and `returning ProductID` hands back the new key through `Scalar`.
        int id = Convert.ToInt32(Db.Scalar("insert into HLShop_Product(ProductName,ProductType,StandPrice,Stocks,EndDate) " +
            "values(@n,@t,@p,10,getdate()+interval '3 day') returning ProductID", ("n", name), ("t", type), ("p", standPrice)));
        // `set` is pasted into the SQL as column assignments such as "Hits=12"; an empty string
        // skips the second statement.
        if (set != "") Db.Execute($"update HLShop_Product set {set} where ProductID={id}");
        return id;
    }

    /// <summary>A group buy of two tiers: 2 buyers pay 90, 5 buyers pay `price` (the tier shown).</summary>
    internal static int AddGroupBuy(string name, decimal price, string set = "")
        => AddProduct(name, 3, 100, "TeamNum=2,TeamNumber1=2,TeamPrice1=90,TeamNumber2=5,TeamPrice2=" + price + (set == "" ? "" : "," + set));

    /// <summary>
    /// Every class is placed under root 1000; `parentId` is either another class's id or a
    /// top-level marker such as 0 or -1.
    /// </summary>
    static int AddClass(string name, int parentId) => Convert.ToInt32(Db.Scalar(
        "insert into HLShop_Class(ClassName,ParentID,RootID) values(@n,@p,1000) returning ClassID", ("n", name), ("p", parentId)));

    /// <summary>
    /// Escaping the text makes quotes and dots match literally, and the result counts
    /// non-overlapping occurrences.
    /// </summary>
    static int Count(string html, string text) => Regex.Matches(html, Regex.Escape(text)).Count;

    [Fact]
    public async Task TodaysGroupBuyShowsItsPricesAndSellerAndCountsTheView()
    {
        // The seller gets a user row, contact details and a shop, so the page can show the phones,
        // shop name and joined province and address.
        int owner = Convert.ToInt32(Db.Scalar("insert into HL_User(UserName) values(@n) returning UserID", ("n", "tg" + Stamp)));
        Db.Execute("insert into HL_UserInfo(UserID,MobilePhone,HomePhone,Province,Address) values(@u,'13800001111','010-1234','北京','朝阳路1号')", ("u", owner));
        int shop = Convert.ToInt32(Db.Scalar("insert into HLShop_Shop(ShopName,ShopOwnerID) values(@n,@u) returning ShopID", ("n", "团店" + Stamp), ("u", owner)));
        // With `TeamNum=2` the page shows the second tier: 80 against 100 gives a rebate of
        // 80/100×10 = 8.0 and a saving of 100−80 = 20.
        int id = AddGroupBuy("今日团" + Stamp, 80, $"SalerID={owner},ShopID={shop},BuyTimes=3,Hits=12");
        // With 9 views this group buy stays below the threshold of 10 for the popular list, so it
        // must not appear.
        AddGroupBuy("冷门团" + Stamp, 80, "Hits=9");

        var page = await new Site().GetAsync("/Tuan/Index.aspx?ProductID=" + id);

        Assert.Equal(200, page.Status);
        Assert.Contains("今日团" + Stamp, page.Html);
        Assert.Contains("id=\"tuan-price\">￥80.00", page.Html);
        Assert.Contains("id=\"stand-price\">￥100.00", page.Html);
        Assert.Contains("id=\"rebate\">8.0<", page.Html);
        Assert.Contains("id=\"economical\">￥20.00", page.Html);
        Assert.Contains("id=\"buytimes\">3<", page.Html);
        Assert.Contains("手机：13800001111   电话：010-1234", page.Html);
        Assert.Contains("团店" + Stamp, page.Html);
        Assert.Contains("北京朝阳路1号", page.Html);
        // the popular list takes running group buys seen 10 times or more
        Assert.Contains($"ProductID={id}\">今日团{Stamp}</a> (12)", page.Html);
        Assert.DoesNotContain("冷门团" + Stamp, page.Html);
        // The popular list above shows 12, but the stored count is now 13, so this page view was
        // added to the row.
        Assert.Equal(13, Convert.ToInt32(Db.Scalar("select Hits from HLShop_Product where ProductID=@id", ("id", id))));
    }

    [Fact]
    public async Task AProductThatIsNotThereShowsThereIsNoGroupBuyToday()
    {
        // No product has id 0, so the page falls back to its "no group buy today" message with a
        // link home.
        var page = await new Site().GetAsync("/Tuan/Index.aspx?ProductID=0");
        Assert.Contains("今日暂无团购", page.Html);
        Assert.Contains("href=\"../index.aspx\"", page.Html);
    }

    [Fact]
    public async Task TheListSplitsRunningFromPastGroupBuysTenAPage()
    {
        // A single tier of 5 buyers at 75 with `BuyTimes=5` counts as a success; 75/100×10 gives a
        // rebate of 7.50 and a saving of 25.
        int done = AddProduct("成团" + Stamp, 3, 100, "TeamNum=1,TeamNumber1=5,TeamPrice1=75,BuyTimes=5");
        // Zero stock moves it to the past list even though it has not ended; its tier buyers add
        // up to 2+1 = 3.
        int soldOut = AddGroupBuy("售罄" + Stamp, 80, "Stocks=0,TeamCurrentNumber1=2,TeamCurrentNumber2=1");
        // An end date of yesterday also moves it to the past list.
        int ended = AddGroupBuy("过期" + Stamp, 80, "EndDate=getdate()-interval '1 day'");
        // These ten are the newest running group buys, so they fill page one and push `done` to
        // the top of page two.
        var ids = Enumerable.Range(1, 10).Select(i => AddGroupBuy($"在团{i}-{Stamp}", 80)).ToList();
        var site = new Site();

        var now = (await site.GetAsync("/Tuan/Tuanlist.aspx?tag=Now")).Html;
        Assert.Contains("进行中的团购", now);
        Assert.Equal(10, Count(now, "class=\"tuan\""));
        Assert.Contains($"在团10-{Stamp}", now);
        Assert.DoesNotContain("成团" + Stamp, now);   // the 11th newest is on page 2
        Assert.Contains("Tuanlist.aspx?tag=Now&pageindex=2", now);
        var second = (await site.GetAsync("/Tuan/Tuanlist.aspx?tag=Now&pageindex=2")).Html;
        // `\s*` lets the pattern cross the page's line breaks and indentation between the fields.
        Assert.Matches($"成团{Stamp}</a></p>\\s*<p>团购价：<b class=\"price\">￥75.00</b> 原价：<del>￥100.00</del>\\s*折扣：<span class=\"rebate\">7.50</span>折\\s*" +
            "节省：<span class=\"economical\">￥25.00</span>\\s*已购：<span class=\"buynums\">5</span>人\\s*<span class=\"result\">团购成功", second);

        var past = (await site.GetAsync("/Tuan/Tuanlist.aspx?tag=History")).Html;
        Assert.Contains("历史团购", past);
        Assert.DoesNotContain($"在团10-{Stamp}", past);
        Assert.Contains("过期" + Stamp, past);
        // nobody bought through BuyTimes: the tiers' buyers are counted; 3 of 5 is no success
        Assert.Matches($"售罄{Stamp}</a>.*?buynums\">3</span>人\\s*<span class=\"result\">未达到团购人数", Regex.Replace(past, "\\s+", " "));

        // Without a `tag` the list shows no group buys at all.
        Assert.Equal(0, Count((await site.GetAsync("/Tuan/Tuanlist.aspx")).Html, "class=\"tuan\""));
    }

    [Fact]
    public async Task ClassLinksTakeTheFirstTwoCharactersOfEachName()
    {
        // a class of one character, first among the classes (they are taken by ParentID)
        int first = AddClass("衣", -1);
        // The class is deleted in `finally`, because its parent id of -1 would otherwise keep it
        // first in the class links of every later request.
        try
        {
            var page = await new Site().GetAsync("/Tuan/Default.aspx");
            Assert.Contains($"Classification={first}\">衣</a>", page.Html);
        }
        finally { Db.Execute("delete from HLShop_Class where ClassID=" + first); }
    }

    [Fact]
    public async Task GoodsAreFilteredByTypeClassAndPriceBandAndSorted()
    {
        // Goods sit in the child class while the page is asked for the parent, so filtering by a
        // class also takes in its subclasses.
        int parent = AddClass("筛" + Stamp, 0), child = AddClass("筛子" + Stamp, parent);
        // A fixed-price good shows `MemberPrice` as the original price: 40 against 50 gives
        // 40/50×10 = 8.0.
        int market = AddProduct("一口价" + Stamp, 1, 40, $"MemberPrice=50,ClassID={child},Hits=20");
        int team = AddGroupBuy("团购" + Stamp, 60, $"ClassID={child},Hits=10");
        int seckill = AddProduct("秒杀" + Stamp, 4, 250, $"ClassID={child},Hits=30");
        // Having no class, this good must stay out of every filtered page.
        AddProduct("别类" + Stamp, 1, 40);
        var site = new Site();
        // Collapses whitespace so that the expected fragments can be written with single spaces.
        string Flat(string html) => Regex.Replace(html, "\\s+", " ");

        var all = Flat((await site.GetAsync($"/Tuan/Default.aspx?Classification={parent}")).Html);
        // Inserted in the order fixed price, group buy, seckill, they must come out in reverse.
        Assert.True(all.IndexOf("秒杀" + Stamp) < all.IndexOf("团购" + Stamp) && all.IndexOf("团购" + Stamp) < all.IndexOf("一口价" + Stamp), "newest first");
        Assert.DoesNotContain("别类" + Stamp, all);
        Assert.Contains($"一口价{Stamp}</a></p> <p><span class=\"rebate\">8.0折</span> 原价：<del class=\"old\">￥50.00</del> 一口价：<b class=\"now\">￥40.00</b>", all);
        Assert.Contains($"秒杀{Stamp}</a></p> <p><span class=\"rebate\">10.0折</span> 原价：<del class=\"old\">￥250.00</del> 秒杀价：<b class=\"now\">￥250.00</b>", all);

        // Both prices are 0 here, and the page is expected to show a rebate of 10.0.
        AddProduct("零价团" + Stamp, 3, 0, $"TeamNum=1,TeamNumber1=2,TeamPrice1=0,ClassID={child}");
        var teamOnly = Flat((await site.GetAsync($"/Tuan/Default.aspx?Type=teamBuy&Classification={parent}")).Html);
        Assert.Contains($"零价团{Stamp}</a></p> <p><span class=\"rebate\">10.0折</span>", teamOnly);
        Assert.Contains($"团购{Stamp}</a></p> <p><span class=\"rebate\">6.0折</span> 原价：<del class=\"old\">￥100.00</del> 团购价：<b class=\"now\">￥60.00</b>", teamOnly);
        Assert.DoesNotContain("一口价" + Stamp, teamOnly);

        // Price band 4 takes the 250 seckill but neither 60 nor 40.
        var band4 = (await site.GetAsync($"/Tuan/Default.aspx?Classification={parent}&Price=4")).Html;
        Assert.Contains("秒杀" + Stamp, band4);
        Assert.DoesNotContain("团购" + Stamp, band4);
        Assert.DoesNotContain("一口价" + Stamp, band4);

        // Sorting 4 orders by views, highest first: 30, 20, then 10.
        var byHits = (await site.GetAsync($"/Tuan/Default.aspx?Classification={parent}&Sorting=4")).Html;
        Assert.True(byHits.IndexOf("秒杀" + Stamp) < byHits.IndexOf("一口价" + Stamp) && byHits.IndexOf("一口价" + Stamp) < byHits.IndexOf("团购" + Stamp), "most seen first");

        // query values that are not numbers are ignored
        var ignored = (await site.GetAsync($"/Tuan/Default.aspx?Classification={parent}&Price=abc&Sorting=x")).Html;
        // With the bad `Price` and `Sorting` values dropped, all three goods of the class still
        // show.
        Assert.Equal(3, new[] { "一口价", "团购", "秒杀" }.Count(n => ignored.Contains(n + Stamp)));
    }

    [Fact]
    public async Task GoodsComeTwelveAPageAndThePagerLinksWork()
    {
        int parent = AddClass("页" + Stamp, 0), child = AddClass("页子" + Stamp, parent);
        // Thirteen goods at twelve a page put the oldest, 货1, alone on page two.
        for (int i = 1; i <= 13; i++) AddProduct($"货{i}-{Stamp}", 1, 10, $"ClassID={child}");
        var site = new Site();

        var first = (await site.GetAsync($"/Tuan/Default.aspx?Classification={parent}")).Html;
        Assert.Equal(12, Count(first, "class=\"product\""));
        Assert.Contains("共 13 个商品", first);
        Assert.DoesNotContain($"货1-{Stamp}", first);
        // The pager link is taken from the page itself and HTML-decoded, so `&amp;` becomes `&`
        // before it is requested.
        string link = WebUtility.HtmlDecode(Regex.Match(first, "href=\"(default\\.aspx\\?[^\"]*pageindex=2)\"").Groups[1].Value);
        Assert.Contains("JustPage=0", link);

        var second = (await site.GetAsync("/Tuan/" + link)).Html;
        Assert.Equal(1, Count(second, "class=\"product\""));
        Assert.Contains($"货1-{Stamp}", second);
        // without JustPage the page number is not taken
        Assert.Equal(12, Count((await site.GetAsync($"/Tuan/Default.aspx?Classification={parent}&pageindex=2")).Html, "class=\"product\""));
    }

    [Fact]
    public async Task SearchFindsGoodsByKeywordAndAnEmptyKeywordListsThemAll()
    {
        AddProduct("团搜" + Stamp + "手表", 1, 99);
        AddProduct("另一件" + Stamp, 1, 99);
        var site = new Site();

        // Posts the form back with the keyword in `KeyBox`, as though `SearchButton` had been
        // clicked.
        var found = await site.PostBackAsync("/Tuan/Default.aspx", new() { ["KeyBox"] = "团搜" + Stamp }, "SearchButton");
        Assert.Equal(1, Count(found.Html, "class=\"product\""));
        Assert.Contains("团搜" + Stamp + "手表", found.Html);

        // An empty keyword does not filter, so goods from other tests show as well.
        var everything = await site.PostBackAsync("/Tuan/Default.aspx", new() { ["KeyBox"] = "" }, "SearchButton");
        Assert.Contains("另一件" + Stamp, everything.Html);
        Assert.Contains("团搜" + Stamp + "手表", everything.Html);
    }
}

/// <summary>The group-buy lists count the whole site's running group buys: the tests that add some run
/// together, and alone.</summary>
[CollectionDefinition("GroupBuys", DisableParallelization = true)]
public class GroupBuysCollection { }

/// <summary>
/// Switching `CityArea` changes the whole site's behaviour, so the tests that switch it run one at
/// a time.
/// </summary>
[CollectionDefinition("SiteCityArea", DisableParallelization = true)]
public class SiteCityAreaCollection { }

/// <summary>With the site's CityArea setting on, the group-buy pages keep to the city in the visitor's cookie
/// (the setting is switched on for these tests alone).</summary>
[Collection("SiteCityArea")]
public class GroupBuyCityTests
{
    static readonly string Stamp = GroupBuyTests.Stamp;

    /// <summary>
    /// The cookie carries the URL-encoded city name; a null city sends no cookie, and the pages
    /// then show 全国.
    /// </summary>
    static Site InCity(string city)
    {
        var site = new Site();
        if (city != null)
            site.Cookies.Add(new Uri(Site.Url), new Cookie("Melnenex_City", "_Name=" + WebUtility.UrlEncode(city) + "&_Model=City", "/"));
        return site;
    }

    /// <summary>
    /// `CityArea` is set on every config row and reset to '0' in `finally`, so a failed assertion
    /// does not leave it on.
    /// </summary>
    static async Task InCityArea(Func<Task> test)
    {
        Db.Execute("update HL_Config set CityArea='1'");
        try { await test(); }
        finally { Db.Execute("update HL_Config set CityArea='0'"); }
    }

    [Fact]
    public Task TodaysGroupBuyIsTheNewestInTheVisitorsCity() => InCityArea(async () =>
    {
        // 沪团 is the newer of the two, so it is today's group buy wherever the city does not limit
        // the choice.
        GroupBuyTests.AddGroupBuy("京团" + Stamp, 80, "ProductPlace='北京'");
        GroupBuyTests.AddGroupBuy("沪团" + Stamp, 80, "ProductPlace='上海'");

        // A 北京 cookie limits the page to group buys in that place, so 京团 shows even though 沪团 is
        // newer.
        var beijing = (await InCity("北京").GetAsync("/Tuan/Index.aspx")).Html;
        Assert.Contains("京团" + Stamp, beijing);
        Assert.Contains("北京 <a href=\"/AllCity.aspx", beijing);
        Assert.Contains("沪团" + Stamp, (await InCity("全国").GetAsync("/Tuan/Index.aspx")).Html);
        var noCookie = (await InCity(null).GetAsync("/Tuan/Index.aspx")).Html;
        Assert.Contains("沪团" + Stamp, noCookie);
        Assert.Contains("全国 <a href=\"/AllCity.aspx", noCookie);

        // The running list is limited to the cookie's city too.
        var list = (await InCity("上海").GetAsync("/Tuan/Tuanlist.aspx?tag=Now")).Html;
        Assert.Contains("沪团" + Stamp, list);
        Assert.DoesNotContain("京团" + Stamp, list);
    });

    [Fact]
    public Task SearchKeepsBothTheKeywordAndTheCity() => InCityArea(async () =>
    {
        GroupBuyTests.AddProduct("城搜" + Stamp + "京", 1, 10, "ProductPlace='北京'");
        GroupBuyTests.AddProduct("城搜" + Stamp + "沪", 1, 10, "ProductPlace='上海'");
        GroupBuyTests.AddProduct("别的" + Stamp + "京", 1, 10, "ProductPlace='北京'");

        // The results must match both the keyword and the cookie's city, which leaves only one of
        // the three goods.
        var page = await InCity("北京").PostBackAsync("/Tuan/Default.aspx", new() { ["KeyBox"] = "城搜" + Stamp }, "SearchButton");

        Assert.Contains("城搜" + Stamp + "京", page.Html);
        Assert.DoesNotContain("城搜" + Stamp + "沪", page.Html);
        Assert.DoesNotContain("别的" + Stamp + "京", page.Html);
    });

    [Fact]
    public Task TheStepsPageShowsTheGroupBuyTemplateWithTheVisitorsCity() => InCityArea(async () =>
    {
        var page = (await InCity("北京").GetAsync("/Tuan/StepPage.aspx")).Html;
        Assert.Contains("团购步骤</h2>", page);
        // `doGet` carries the URL-encoded path of the current page, here with lowercase `%2f`.
        Assert.Contains("北京 <a href=\"/AllCity.aspx?doGet=%2fTuan%2fStepPage.aspx\">[切换城市]</a>", page);
        Assert.Contains("<a href=\"/Tuan/questions.aspx\">常见问题</a>", page);
    });

    [Fact]
    public Task TheQuestionsPageShowsTheGroupBuyTemplateWithTheVisitorsCity() => InCityArea(async () =>
    {
        // Without a cookie the header shows 全国.
        var page = (await InCity(null).GetAsync("/Tuan/questions.aspx")).Html;
        Assert.Contains("常见问题</h2>", page);
        Assert.Contains("全国 <a href=\"/AllCity.aspx?doGet=%2fTuan%2fquestions.aspx\">[切换城市]</a>", page);
        Assert.Contains("<a href=\"/Tuan/StepPage.aspx\">团购步骤</a>", page);
    });
}
