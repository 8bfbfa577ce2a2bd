/*
 * Integration tests that drive the running site over HTTP and check the HTML it renders and the
 * rows it leaves behind, covering shared controls, shop search and lists, the shop street,
 * specials, the city picker, mall messages, channel lists, elite products, the shop decoration
 * pages, style previews, the search page and buy requests. The static Browse helpers seed rows
 * with SQL `returning` clauses that hand back the new IDs. Stamp suffixes on every name and title
 * let assertions find a test's own rows among everything else in the shared database. HostPage
 * writes a throwaway .aspx beside the site so one user control can be rendered alone, and deletes
 * it on dispose. Tests that switch a site-wide setting put it back in a finally block and sit in a
 * named xUnit collection.
 */
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Visitors browse shops and the site; the shared controls and the shop master page.</summary>
public static class Browse
{
    /// <summary>
    /// Takes the first eight characters of a GUID in "N" format, which is 32 hex digits with no
    /// hyphens, so a stamp holds only 0-9 and a-f. That is why tests can splice it straight into
    /// regex patterns and SQL-free names without escaping.
    /// </summary>
    public static string Stamp() => Guid.NewGuid().ToString("N")[..8];
    /// <summary>
    /// Each tuple is a parameter name and value for the SQL. The scalar result goes through
    /// Convert.ToInt32, so an `insert ... returning` gives the new row's ID and a `count(*)` gives
    /// a plain number.
    /// </summary>
    public static int Int(string sql, params (string, object)[] ps) => Convert.ToInt32(Db.Scalar(sql, ps));

    /// <summary>A root class of its own, after the seeded ones (high RootID).</summary>
    public static int RootClass(string name) => Int(
        "insert into HLShop_Class(ClassName,ParentID,RootID,ParentPath) values(@n,0,2000,'0') returning ClassID", ("n", name));

    /// <summary>
    /// ParentPath is built in SQL as '0,' followed by the parent's ID, so a parent of 57 gives
    /// '0,57' at Depth 1. RootID is the same 2000 that RootClass uses, and the sidebar test expects
    /// such a child to link to the product list rather than the shop search.
    /// </summary>
    public static int ChildClass(string name, int parent) => Int(
        "insert into HLShop_Class(ClassName,ParentID,RootID,ParentPath,Depth) values(@n,@p,2000,'0,'||@p,1) returning ClassID", ("n", name), ("p", parent));

    /// <summary>
    /// An open shop of a new member (with QQ and Wangwang when given; brand: the owner is verified as a
    /// brand shop; group: the shop group, 2 a senior one); its ShopID and the owner's UserID.
    /// </summary>
    public static (int shop, int owner) Shop(string name, int classId = 0, string province = "", bool brand = false, int group = 1,
        string address = "", string qq = "", string ww = "", int credit = 0, string image = "")
    {
        // The owner's UserName is "so" plus a fresh stamp, so each shop gets its own member. The
        // credit goes into SaleCrediet and the brand flag into BandShopVerifiy as 1 or 0.
        int owner = Int("insert into HL_User(UserName,SaleCrediet,BandShopVerifiy) values(@n,@c,@b) returning UserID", ("n", "so" + Stamp()), ("c", credit), ("b", brand ? 1 : 0));
        // The contact row is written even when qq and ww are empty. The contact-icon test depends
        // on those empty values to get the no-contact text for the quiet shop.
        Db.Execute("insert into HL_UserInfo(UserID,OICQ,Taobaowangwang) values(@u,@q,@w)", ("u", owner), ("q", qq), ("w", ww));
        // ShopOwnerName is copied from the new user row by a subselect, so it always equals that
        // member's UserName. The same credit also goes into ShopCredit, and classId 0 leaves the
        // shop outside any test class.
        int shop = Int("insert into HLShop_Shop(ShopName,ShopOwnerID,ShopOwnerName,ShopCategoryID,Province,ShopGroupID,ShopAddress,ShopCredit,ShopImageUrl)"
            + " values(@n,@u,(select UserName from HL_User where UserID=@u),@c,@p,@g,@a,@cr,@img) returning ShopID",
            ("n", name), ("u", owner), ("c", classId), ("p", province), ("g", group), ("a", address), ("cr", credit), ("img", image));
        // The user is linked back to the shop only after the insert, because the ShopID does not
        // exist before the `returning` gives it.
        Db.Execute("update HL_User set ShopID=@s where UserID=@u", ("s", shop), ("u", owner));
        return (shop, owner);
    }

    /// <summary>A product on sale in the shop.</summary>
    public static int Product(int shop, string name, int classId = 0, int elite = 0, string image = "/UpLoadFile/p.jpg") => Int(
        "insert into HLShop_Product(ShopID,SalerID,ProductName,ClassID,IsElite,Stocks,ProductImageUrl,ProductSmallImageUrl,EndDate,StandPrice,CurrentPrice)"
        + " values(@s,(select ShopOwnerID from HLShop_Shop where ShopID=@s),@n,@c,@e,10,@i,@i,getdate()+interval '30 day',100,90) returning ProductID",
        ("s", shop), ("n", name), ("c", classId), ("e", elite), ("i", image));

    /// <summary>
    /// A page that hosts the given controls, as a page of the site would (registers, markup, its own
    /// code), written beside the site for the test and removed again when disposed.
    /// </summary>
    public sealed class HostPage : IDisposable
    {
        /// <summary>
        /// Full disk path of the written page under the web root. Dispose deletes this path.
        /// </summary>
        readonly string file;
        /// <summary>
        /// Site-relative URL such as "/host_1a2b3c4d.aspx" that tests pass to GetAsync.
        /// </summary>
        public readonly string Path;

        public HostPage(string registers, string body, string script = "")
        {
            // A stamped name keeps pages written by tests running in parallel from overwriting one
            // another.
            string name = "host_" + Stamp() + ".aspx";
            file = System.IO.Path.Combine(Publish.WebRoot, name);
            Path = "/" + name;
            // The page is assembled in a fixed order: the Page directive, the Register lines, a
            // server script block holding any handlers, then the body inside a runat="server"
            // form. Controls such as link buttons and the pager need that server form to post
            // back.
            File.WriteAllText(file, "<%@ Page Language=\"C#\" %>\n" + registers + "\n<script runat=\"server\">\n" + script
                + "\n</script>\n<html><body><form id=\"form1\" runat=\"server\">\n" + body + "\n</form></body></html>");
        }

        /// <summary>
        /// Tests hold a HostPage in `using`, so the file is removed even when an assertion throws.
        /// </summary>
        public void Dispose() => File.Delete(file);
    }

    /// <summary>
    /// The prefix is always "uc", so host markup writes `&lt;uc:Tag ...&gt;`. The src is an
    /// app-relative "~/" path to the .ascx file.
    /// </summary>
    public static string Register(string tag, string src) => $"<%@ Register TagPrefix=\"uc\" TagName=\"{tag}\" Src=\"{src}\" %>";
}

/// <summary>
/// Renders single user controls inside HostPage and checks their markup, postback results and
/// fallback texts for empty data.
/// </summary>
public class SharedControlTests
{
    /// <summary>A page with a pager set to that page of the rows, ten a page; a click shows the page asked for and moves there.</summary>
    static Browse.HostPage PagerHost(int index, int total) => new(Browse.Register("ListPager", "~/ListPager.ascx"),
        "<uc:ListPager ID=\"Pager\" runat=\"server\" OnPagingItemClick=\"Paged\" /><asp:Label ID=\"Msg\" runat=\"server\" />",
        $"protected void Page_Load(object s, EventArgs e) {{ if (!IsPostBack) Pager.SetData({index}, 10, {total}); }}\n"
        + $"protected void Paged(object s, EventArgs e) {{ Msg.Text = \"page=\" + Pager.PageIndex; Pager.SetData(Pager.PageIndex, {total}); }}");

    /// <summary>
    /// The host script calls SetData(index, 10, total) only on the first load. On each click the
    /// Paged handler writes "page=" plus PageIndex into Msg and calls SetData again with the index
    /// and the total.
    /// </summary>
    [Fact]
    public async Task ListPagerShowsAWindowOfPagesAndReportsTheOneClicked()
    {
        // Index 7 with 95 rows is 10 pages of ten, the last one holding five rows.
        using var host = PagerHost(7, 95);
        var site = new Site();
        var page = await site.GetAsync(host.Path);
        // 95 rows of 10 are 10 pages; index 7 lies in the second window of six: pages 7 to 10, the 8th marked
        Assert.Equal(new[] { "7", "8", "9", "10" }, Regex.Matches(page.Html, @"lbLink_\d+""[^>]*>(\d+)<").Select(m => m.Groups[1].Value));
        // The active entry carries class "active" and reads 8, one more than the index 7 given to
        // SetData.
        Assert.Matches(@"class=""active""><a [^>]*>8<", page.Html);

        // Next from index 7 reports page=8 in the label.
        var next = await site.PostBackAsync(page.Html, null, "Pager$lbNext", "");
        Assert.Contains("page=8", next.Html);
        // ctl00 is the first link of the window, which reads 7. The label then shows page=6, so
        // the reported index is one less than the number shown on the link.
        var first = await site.PostBackAsync(next.Html, null, "Pager$rpView$ctl00$lbLink", "");
        Assert.Contains("page=6", first.Html);
    }

    [Fact]
    public async Task ListPagerStopsAtTheFirstPage()
    {
        // 25 rows at ten a page make three pages, which all fit in one window, so exactly three
        // links are rendered.
        using var host = PagerHost(0, 25);
        var site = new Site();
        var page = await site.GetAsync(host.Path);
        Assert.Equal(3, Regex.Matches(page.Html, @"lbLink_\d+""").Count);
        // Previous from index 0 leaves the index at 0 rather than going below it.
        Assert.Contains("page=0", (await site.PostBackAsync(page.Html, null, "Pager$lbPrev", "")).Html);
    }

    [Fact]
    public async Task ContactIconsShowTheSellersQQAndWangwangNotTheVisitors()
    {
        string s = Browse.Stamp();
        // The QQ value is built from the stamp so it differs between runs. The stored value is
        // read back below so the expected string matches exactly what was written.
        var (_, seller) = Browse.Shop("店" + s, qq: "10" + s[..4].Replace('a', '1'), ww: "ww" + s);
        // A second shop whose owner has empty OICQ and Taobaowangwang values.
        var (_, quiet) = Browse.Shop("静" + s);
        string qq = Publish.Str("select OICQ from HL_UserInfo where UserID=@u", ("u", seller));
        // the visitor is signed in with contacts of his own: the icons stay the seller's
        var (visitor, me, _) = SignedIn.Member();
        // The signed-in visitor gets contact values of his own ('999', 'mine'). If they showed up,
        // the control would be reading the visitor instead of the UserID it was given.
        Db.Execute("insert into HL_UserInfo(UserID,OICQ,Taobaowangwang) values(@u,'999','mine')", ("u", me));
        string reg = Browse.Register("Contact", "~/Shop/UserControls/QQTaobaoContactMe.ascx");
        // The seller's UserID goes into the control's UserID attribute in the markup.
        using (var host = new Browse.HostPage(reg, $"<uc:Contact ID=\"Contact\" runat=\"server\" UserID=\"{seller}\" />"))
        {
            var page = await visitor.GetAsync(host.Path);
            // The ampersands appear as &amp; because the link sits inside an HTML attribute.
            Assert.Contains($"http://wpa.qq.com/msgrd?V=1&amp;Uin={qq}&amp;Site=so", page.Html);
            Assert.Contains($"uid=ww{s}&amp;s=2", page.Html);
            Assert.DoesNotContain("mine", page.Html);
            Assert.DoesNotContain("暂无联系方式", page.Html);
        }
        // An anonymous Site is enough here, because only the quiet owner's missing contacts
        // matter.
        using (var host = new Browse.HostPage(reg, $"<uc:Contact ID=\"Contact\" runat=\"server\" UserID=\"{quiet}\" />"))
        {
            var page = await new Site().GetAsync(host.Path);
            Assert.Contains("暂无联系方式", page.Html);
            Assert.DoesNotContain("wpa.qq.com", page.Html);
        }
    }

    [Fact]
    public async Task ShopLabelListsTheClassesShopsWithWorkingLinks()
    {
        string s = Browse.Stamp();
        // Two new root classes. "empty" gets no shops, so it tests the no-shops text.
        int cls = Browse.RootClass("类" + s), empty = Browse.RootClass("空" + s);
        var plain = Browse.Shop("普通" + s, cls);
        // Only the brand shop has an image, so the plain shop should fall back to the no-picture
        // image.
        var brand = Browse.Shop("品牌" + s, cls, brand: true, image: "/UpLoadFile/shop.gif");
        string reg = Browse.Register("ShowShop", "~/Shop/UserControls/ShowShop.ascx");
        // The three controls render in order: all shops with images and text, the brand shops as
        // text, and the empty class.
        using var host = new Browse.HostPage(reg,
            $"<uc:ShowShop ID=\"All\" runat=\"server\" ClassID=\"{cls}\" ShowNum=\"5\" ShowUIType=\"imgtext\" />"
            + $"<uc:ShowShop ID=\"Brand\" runat=\"server\" ClassID=\"{cls}\" BandShop=\"1\" ShowUIType=\"text\" />"
            + $"<uc:ShowShop ID=\"None\" runat=\"server\" ClassID=\"{empty}\" />");
        var page = await new Site().GetAsync(host.Path);
        // Everything before the first </ul> is taken as the first control's output. This relies on
        // the "All" control closing its list before the other two render.
        string all = page.Html[..page.Html.IndexOf("</ul>")];
        Assert.Contains($"href=\"Store/ShopIndex.aspx?ShopID={plain.shop}\"", all);
        Assert.Contains($"href=\"Store/ShopIndex.aspx?ShopID={brand.shop}\"", all);
        Assert.Contains("src=\"/Images/nopicture.gif\"", all);
        Assert.Contains("src=\"/UpLoadFile/shop.gif\"", all);
        // The rest of the page covers the brand-only list and the empty class.
        string rest = page.Html[page.Html.IndexOf("</ul>")..];
        Assert.Contains("品牌" + s, rest);
        // BandShop="1" keeps the plain shop out, so its name must not appear after the first list.
        Assert.DoesNotContain("普通" + s, rest);
        Assert.Contains("暂无店铺", rest);
    }

    [Fact]
    public async Task ArticleLabelListsTheChannelsArticlesWithIconsAndSummaries()
    {
        string s = Browse.Stamp();
        // Two fresh channels. The second gets no articles.
        int channel = Publish.NewChannel(), empty = Publish.NewChannel();
        int a = Publish.NewArticle(channel, "甲" + s, content: "<p>第一篇的正文内容</p>");
        // Article b is of link type 1 with an outside URL, so its entry links there instead of to
        // ShowArticle.aspx.
        int b = Publish.NewArticle(channel, "乙" + s, linkType: 1, linkUrl: "http://127.0.0.1/outside");
        // IsHighDisplay=1 on article a is what the red span assertion below checks.
        Db.Execute("update HLShop_IndexArticle set IsHighDisplay=1 where ArticleID=@a", ("a", a));
        string reg = Browse.Register("ShowArticle", "~/Shop/UserControls/ShowArticle.ascx");
        // A literal '|' is written between the controls so the rendered page can be split into
        // three parts. parts[0], parts[1] and parts[2] line up with List, Bad and None only while
        // nothing else on the page contains a bar.
        using var host = new Browse.HostPage(reg,
            $"<uc:ShowArticle ID=\"List\" runat=\"server\" ArticleType=\"{channel}\" ShowFlag=\"new-icon\" Summary=\"2|3\" />|"
            + $"<uc:ShowArticle ID=\"Bad\" runat=\"server\" ArticleType=\"{channel}\" Summary=\"x|y\" />|"
            + $"<uc:ShowArticle ID=\"None\" runat=\"server\" ArticleType=\"{empty}\" />");
        var parts = (await new Site().GetAsync(host.Path)).Html.Split('|');
        Assert.Contains($"href=\"/ShowArticle.aspx?id={a}\"", parts[0]);
        Assert.Contains("href=\"http://127.0.0.1/outside\"", parts[0]);
        Assert.Contains("src=\"/Images/new-icon.gif\"", parts[0]);
        Assert.Contains($"<span style=\"color:red\">甲{s}</span>", parts[0]);
        // For Summary "2|3" the expected text is two &nbsp; followed by the first three characters
        // of the tag-stripped content "第一篇的正文内容", then "...".
        Assert.Contains("&nbsp;&nbsp;第一篇...", parts[0]);
        // A Summary that is not two numbers ("x|y") renders no summary block at all.
        Assert.DoesNotContain("summary_content", parts[1]);
        Assert.Contains("暂无文章", parts[2]);
    }

    [Fact]
    public async Task MessageCountShowsTheSignedInMembersMessages()
    {
        // Member returns a signed-in Site, an ID and the user name. Messages are addressed by
        // name, not ID.
        var (site, _, name) = SignedIn.Member();
        // Two rows to this member, so the count must read exactly 2.
        Db.Execute("insert into HL_Message(Sender,Receiver,Title) values('admin',@r,'一'),('admin',@r,'二')", ("r", name));
        using var host = new Browse.HostPage(Browse.Register("Info", "~/UserControls/StandInformation.ascx"), "<uc:Info ID=\"Info\" runat=\"server\" />");
        // The span's id is the control ID "Info" joined to its child ID, as the server renders
        // nested IDs.
        Assert.Contains("站内短信(<span id=\"Info_InformationCount\">2</span>)", (await site.GetAsync(host.Path)).Html);
    }

    [Fact]
    public async Task ProductBlocksShowTheClassesProductsPaddedToTheirCells()
    {
        string s = Browse.Stamp();
        int cls = Browse.RootClass("楼" + s);
        var (shop, _) = Browse.Shop("楼店" + s);
        // Two products in a new class. The updates below set them apart.
        int first = Browse.Product(shop, "一号" + s, cls), second = Browse.Product(shop, "二号" + s, cls);
        // Only the second product is bought five times and flagged IsPageElite.
        Db.Execute("update HLShop_Product set BuyTimes=5, IsPageElite=1 where ProductID=@p", ("p", second));
        // The first product is flagged HotShow and Sel and loses its small picture, which the
        // placeholder check below needs.
        Db.Execute("update HLShop_Product set HotShow=1, Sel=1, ProductSmallImageUrl='' where ProductID=@p", ("p", first));
        string regs = Browse.Register("C1", "~/UserControls/index_ctrl1.ascx") + Browse.Register("C12", "~/UserControls/index_ctrl12.ascx")
            + Browse.Register("C2", "~/UserControls/index_ctrl2.ascx") + Browse.Register("C3", "~/UserControls/index_ctrl3.ascx")
            + Browse.Register("Best", "~/controls/news/ShopTop.ascx");
        // As above, '|' separators split the rendered page into five parts, one for each control
        // in order.
        using var host = new Browse.HostPage(regs,
            $"<uc:C1 ID=\"C1\" runat=\"server\" classid=\"{cls}\" selectcount=\"1\" datacount=\"3\" />|"
            + $"<uc:C12 ID=\"C12\" runat=\"server\" classid=\"{cls}\" selectcount=\"1\" selectindex=\"1\" />|"
            + $"<uc:C2 ID=\"C2\" runat=\"server\" classid=\"{cls}\" />|"
            + $"<uc:C3 ID=\"C3\" runat=\"server\" classid=\"{cls}\" selectcount=\"2\" datacount=\"3\" isGetB=\"true\" />|"
            + "<uc:Best ID=\"Best\" runat=\"server\" />");
        var parts = (await new Site().GetAsync(host.Path)).Html.Split('|');
        // the elite, most bought product comes first; the block is padded to three cells
        Assert.Contains("二号" + s, parts[0]);
        Assert.DoesNotContain("一号" + s, parts[0]);
        // Only one product is selected for the first part, yet three <li> cells are expected, so
        // empty cells are added up to the data count.
        Assert.Equal(3, Regex.Matches(parts[0], "<li>").Count);
        Assert.Contains("一号" + s, parts[1]);
        // In parts[2] the second product's name must come before the first's.
        Assert.True(parts[2].IndexOf("二号" + s) < parts[2].IndexOf("一号" + s));
        // parts[3] has three pointer cells in total (datacount 3), and only one of them is marked
        // "on".
        Assert.Equal(3, Regex.Matches(parts[3], "class=\"(on )?pointer\"").Count);
        Assert.Single(Regex.Matches(parts[3], "class=\"on pointer\""));
        // the hot goods box: a product without a small picture gets the placeholder
        Assert.Matches("一号" + s, parts[4]);
        // The pattern accepts any mix of dots and slashes before UploadFile, so a relative path
        // such as "../" also matches.
        Assert.Matches(@"src=""[./]*UploadFile/nopic.jpg"" alt=""暂无图片""", parts[4]);
    }
}

/// <summary>
/// Drives Search_Shop.aspx by query string and by postback with name, owner and province filters,
/// and checks paging and the sidebar.
/// </summary>
public class ShopSearchTests
{
    [Fact]
    public async Task VisitorSearchesShopsByNameOwnerAndProvince()
    {
        string s = Browse.Stamp();
        // Both shops carry the stamp in their names, so searching by the stamp alone finds both.
        var zj = Browse.Shop("浙店" + s, province: "浙江省", address: "杭州", qq: "12345", ww: "旺" + s);
        var bj = Browse.Shop("京店" + s, province: "北京市");
        Browse.Product(zj.shop, "商品" + s);
        var site = new Site();
        var byName = await site.GetAsync("/Search_Shop.aspx?ShopName=" + s);
        Assert.Contains("浙店" + s, byName.Html);
        Assert.Contains("京店" + s, byName.Html);
        // One product was added to the Zhejiang shop, and a count of 1 is expected for it.
        Assert.Contains("<span class=\"count\">1</span>", byName.Html);
        // the shop's own QQ and Wangwang, not a fixed number
        Assert.Contains("Uin=12345&amp;", byName.Html);
        // The Wangwang id is URL-escaped in the link. Both sides are lower-cased because
        // percent-escapes may use either case of hex digit.
        Assert.Contains("uid=" + Uri.EscapeDataString("旺" + s).ToLowerInvariant() + "'", byName.Html.ToLowerInvariant());
        Assert.DoesNotContain("123456789", byName.Html);

        // Same name search, narrowed to the province 浙江省, which leaves out the Beijing shop.
        var inZj = await site.PostBackAsync(byName.Html, new() { ["SearchShopName"] = s, ["ProvinceCity"] = "浙江省" }, "SearchShopButton");
        Assert.Contains("浙店" + s, inZj.Html);
        Assert.DoesNotContain("京店" + s, inZj.Html);
        // The owner name is read back because Shop generated it from a stamp.
        string owner = Publish.Str("select ShopOwnerName from HLShop_Shop where ShopID=@s", ("s", bj.shop));
        // The name box is cleared and province "0" is chosen, so only the owner name narrows the
        // result.
        var byOwner = await site.PostBackAsync(inZj.Html, new() { ["SearchShopName"] = "", ["SearchSalerName"] = owner, ["ProvinceCity"] = "0" }, "SearchShopButton");
        Assert.Contains("京店" + s, byOwner.Html);
        Assert.DoesNotContain("浙店" + s, byOwner.Html);
        Assert.DoesNotContain("没有找到符合条件的店铺", byOwner.Html);
    }

    [Fact]
    public async Task ClassListPagesThirteenShopsAtATimeAndAnEmptyClassSaysSo()
    {
        string s = Browse.Stamp();
        // A child class is added so the sidebar can be checked; the empty root class is for the
        // no-result text.
        int cls = Browse.RootClass("搜类" + s), child = Browse.ChildClass("子类" + s, cls), empty = Browse.RootClass("空类" + s);
        // Fourteen shops with two-digit suffixes -00 to -13: one more than the 13 a page holds.
        for (int i = 0; i < 14; i++) Browse.Shop($"类店{s}-{i:00}", cls);
        var site = new Site();
        var page = await site.GetAsync("/Search_Shop.aspx?ClassID=" + cls);
        // The first page shows 13 of the 14.
        Assert.Equal(13, Regex.Matches(page.Html, "类店" + s).Count);
        // the sidebar: the root class lists shops here, its child class lists products
        Assert.Contains($"<a href='Search_Shop.aspx?ClassID={cls}'>搜类{s}</a>", page.Html);
        Assert.Contains($"<a href='ProductList.aspx?ClassID={child}'>子类{s}</a>", page.Html);
        Assert.Contains("<span>&nbsp;</span>搜类" + s, page.Html);
        // the shop pages of the site: its header and city link come from the master page
        Assert.Contains("<a href=\"/Shop/browse/index.aspx\">店铺街</a>", page.Html);
        Assert.Contains("/AllCity.aspx?doGet=", page.Html);

        // The pager postback with argument "2" asks for the second page.
        var second = await site.PostBackAsync(page.Html, null, "AspNetPager1", "2");
        Assert.Single(Regex.Matches(second.Html, "类店" + s));
        // The shop left for page 2 is -00, the first one created, so it is listed last.
        Assert.Contains($"类店{s}-00", second.Html);

        // A class without shops shows the not-found text instead of an empty list.
        var none = await site.GetAsync("/Search_Shop.aspx?ClassID=" + empty);
        Assert.Contains("没有找到符合条件的店铺", none.Html);
    }
}

/// <summary>
/// Opens Special/Specail.aspx for a special with its own template and skin, for a seeded one
/// without a template, and for missing or unknown IDs.
/// </summary>
public class SpecialPageTests
{
    [Fact]
    public async Task VisitorOpensASpecialWithItsOwnTemplateAndSkin()
    {
        string s = Browse.Stamp(), name = "sp_" + s + ".html";
        // The template file is written into Template/Default under the web root, and the finally
        // block deletes it.
        string file = Path.Combine(Publish.WebRoot, "Template", "Default", name);
        // {HL.Config.SiteName} is a placeholder. The assertion below expects it to be replaced by
        // SiteName from HL_Config.
        File.WriteAllText(file, "<div class=\"own\">自有模板" + s + " {HL.Config.SiteName}</div>");
        try
        {
            // ProjectName 'Default' and SkinPath '/Special/own.css' combine into the expected href
            // "/Skin/Default/Special/own.css".
            int skin = Browse.Int("insert into HL_Skin(SkinName,SkinType,ProjectName,SkinPath,IsDefault) values('专题'||@s,'Special','Default','/Special/own.css',0) returning SkinID", ("s", s));
            int id = Browse.Int("insert into HL_Special(SpecialName,SpecialDir,Template,SkinID) values(@n,@d,@t,@k) returning SpecialID",
                ("n", "专题" + s), ("d", "d" + s), ("t", name), ("k", skin));
            var page = await new Site().GetAsync("/Special/Specail.aspx?ID=" + id);
            Assert.Contains("自有模板" + s + " " + Publish.Str("select SiteName from HL_Config"), page.Html);
            Assert.Contains("href=\"/Skin/Default/Special/own.css\"", page.Html);
            Assert.Contains("name=\"keywords\" content=\"" + Publish.Str("select MetaKeywords from HL_Config") + "\"", page.Html);
            // The skin row is removed inside the try, so it stays in the database if an assertion
            // above fails.
            Db.Execute("delete from HL_Skin where SkinID=@k", ("k", skin));
        }
        finally { File.Delete(file); }
    }

    [Fact]
    public async Task SpecialWithoutTemplateShowsTheDefaultPageAndAMissingOneSaysSo()
    {
        // Relies on a special already in the database whose SpecialDir is 'spring' and which has
        // no template of its own.
        int id = Browse.Int("select SpecialID from HL_Special where SpecialDir='spring'");
        var site = new Site();
        var page = await site.GetAsync("/Special/Specail.aspx?ID=" + id);
        Assert.Contains("class=\"special-head\"", page.Html);
        Assert.Contains("href=\"/Skin/Default/Special/default.css\"", page.Html);
        Assert.Contains("href=\"/ShowArticle.aspx?id=", page.Html);
        // Without ID the page reports a missing parameter; with an unknown ID, 999999, it reports
        // no data.
        Assert.Contains("缺少参数", (await site.GetAsync("/Special/Specail.aspx")).Html);
        Assert.Contains("没有找到相关数据", (await site.GetAsync("/Special/Specail.aspx?ID=999999")).Html);
    }
}

/// <summary>
/// Lists a class's shops on Shop/browse/ShopList.aspx with filters for kind, place, sort and page
/// size.
/// </summary>
public class ShopListTests
{
    /// <summary>
    /// Captures the text of each element with class "shopname" that contains the stamp, in page
    /// order. The stamp is plain hex, so it needs no regex escaping.
    /// </summary>
    static List<string> Names(string html, string s) => Regex.Matches(html, @"class=""shopname""[^>]*>([^<]*" + s + "[^<]*)").Select(m => m.Groups[1].Value).ToList();

    [Fact]
    public async Task VisitorListsAClassesShopsByKindPlaceAndSort()
    {
        string s = Browse.Stamp();
        int cls = Browse.RootClass("街" + s);
        // Three shops in one class that differ in credit, brand, shop group and address.
        Browse.Shop("A" + s, cls, address: "杭州西湖", credit: 5);
        var b = Browse.Shop("B" + s, cls, brand: true, address: "北京海淀", credit: 9, qq: "54321");
        Browse.Shop("C" + s, cls, group: 2, address: "杭州滨江", credit: 1);
        var site = new Site();
        // the shop street's class links lead here (lower-case "browse" beside the street)
        var street = await site.GetAsync("/Shop/browse/index.aspx");
        Assert.Contains($"<a href='ShopList.aspx?ParentID={cls}' target='_blank'>街{s}/</a>", street.Html);
        var all = await site.GetAsync($"/Shop/browse/ShopList.aspx?ParentID={cls}");
        // The expected order is C, B, A. C has the lowest credit but is in group 2, so the senior
        // group comes ahead; B, with credit 9, then comes before A with credit 5.
        Assert.Equal(new[] { "C" + s, "B" + s, "A" + s }, Names(all.Html, s));
        // Only B is a verified brand shop, so exactly one brand icon is shown.
        Assert.Single(Regex.Matches(all.Html, "shop_identify.gif"));
        // B's QQ 54321 is placed in the icon's address with the p=1 and 4 parameters around it.
        Assert.Contains("src=\"http://wpa.qq.com/pa?p=1:54321:4\"", all.Html);
        // None of the shops has an image, so the no-picture image is shown.
        Assert.Contains("src=\"/Shop/Images/show_nopic.gif\"", all.Html);
        Assert.Contains($"<a href='ShopList.aspx?ParentID={cls}'>街{s}</a>", all.Html);

        // The place filter "杭州" matches the addresses of A and C and leaves out B, which is in
        // Beijing.
        var inHangzhou = await site.PostBackAsync(all.Html, new() { ["F_ProductPlace"] = "杭州" }, "F_ProductPlace", "");
        Assert.Equal(new[] { "A" + s, "C" + s }, Names(inHangzhou.Html, s));
        // othertype=band keeps only brand shops; othertype=high keeps only group 2 shops.
        Assert.Equal(new[] { "B" + s }, Names((await site.GetAsync($"/Shop/Browse/ShopList.aspx?othertype=band&ParentID={cls}")).Html, s));
        Assert.Equal(new[] { "C" + s }, Names((await site.GetAsync($"/Shop/Browse/ShopList.aspx?othertype=high&ParentID={cls}")).Html, s));
        // a class that is not a number is left out: every open shop's list
        Assert.Equal(200, (await site.GetAsync("/Shop/Browse/ShopList.aspx?ParentID=abc")).Status);
    }

    [Fact]
    public async Task VisitorPagesThroughTheListAndChangesThePageSize()
    {
        string s = Browse.Stamp();
        int cls = Browse.RootClass("页" + s);
        // 25 shops with credits 0 to 24.
        for (int i = 0; i < 25; i++) Browse.Shop($"页店{s}-{i:00}", cls, credit: i);
        var site = new Site();
        var first = await site.GetAsync($"/Shop/Browse/ShopList.aspx?ParentID={cls}");
        // The default page size is 20, so there are two pages and the pager reads "1/2".
        Assert.Equal(20, Names(first.Html, s).Count);
        Assert.Contains(">1/2</span>", first.Html);
        var second = await site.PostBackAsync(first.Html, null, "Next_Page", "");
        // The second page holds the remaining 5.
        Assert.Equal(5, Names(second.Html, s).Count);
        Assert.Contains(">2/2</span>", second.Html);
        // An empty GoPageNum leaves the visitor on page 2.
        Assert.Contains(">2/2</span>", (await site.PostBackAsync(second.Html, new() { ["GoPageNum"] = "" }, "GoPage")).Html);
        // sorted by credit, the five lowest come last
        var bySort = await site.PostBackAsync(second.Html, new() { ["Sort_Type"] = "10" }, "Sort_Type", "");
        // Sort type "10" puts the highest credit first, which is -24.
        Assert.Equal($"页店{s}-24", Names(bySort.Html, s)[0]);
        // With forty per page, all 25 fit on one page.
        var forty = await site.PostBackAsync(bySort.Html, null, "Page_40");
        Assert.Equal(25, Names(forty.Html, s).Count);
    }
}

/// <summary>
/// Searches from the shop street and checks where the search lands and how HLShop_HotKey counts its
/// keywords.
/// </summary>
public class ShopStreetTests
{
    [Fact]
    public async Task StreetSearchFindsShopsAndCountsTheKeyword()
    {
        string s = Browse.Stamp();
        int cls = Browse.RootClass("搜" + s);
        Browse.Shop("街店" + s, cls);
        var site = new Site();
        var street = await site.GetAsync("/Shop/browse/index.aspx");
        // A shop search from the street lands on Shop/Search/Search_Shop.aspx and records the
        // keyword.
        var found = await site.PostBackAsync(street.Html, new() { ["SearchType"] = "Shop", ["SearchText"] = "街店" + s, ["SearchClass"] = cls.ToString() }, "SearchButton");
        Assert.Equal("/Shop/Search/Search_Shop.aspx", found.Url.AbsolutePath);
        Assert.Contains("街店" + s, found.Html);
        // The first search of this keyword gives one HotKey row with hits 1.
        Assert.Equal(1, Browse.Int("select hits from HLShop_HotKey where KeyName=@k", ("k", "街店" + s)));
        // The stored search_url is unescaped before matching, because the keyword may be
        // percent-encoded in it.
        Assert.Contains("shopname=街店" + s, Uri.UnescapeDataString(Publish.Str("select search_url from HLShop_HotKey where KeyName=@k", ("k", "街店" + s))));
        // Posting straight to the street URL, without a class, counts the same keyword again, so
        // hits becomes 2.
        await site.PostBackAsync("/Shop/browse/index.aspx", new() { ["SearchType"] = "Shop", ["SearchText"] = "街店" + s }, "SearchButton");
        Assert.Equal(2, Browse.Int("select hits from HLShop_HotKey where KeyName=@k", ("k", "街店" + s)));
        // an empty search goes on to the list and leaves the keywords alone
        var none = await site.PostBackAsync("/Shop/browse/index.aspx", new() { ["SearchType"] = "Shop", ["SearchText"] = "" }, "SearchButton");
        Assert.Equal("/Shop/Search/Search_Shop.aspx", none.Url.AbsolutePath);
        // No HotKey row with an empty KeyName may exist after the empty search.
        Assert.Equal(0, Browse.Int("select count(*) from HLShop_HotKey where KeyName=''"));
    }

    [Fact]
    public async Task StreetShowsTheRootClassesTheRecommendedShopsAndTheSearchsChoices()
    {
        string s = Browse.Stamp();
        // A root with one child class. The child is passed as ParentID below.
        int root = Browse.RootClass("根" + s), child = Browse.ChildClass("枝" + s, root);
        var (shop, _) = Browse.Shop("荐店" + s);
        // RecommendShop=1 puts the shop into the recommended block.
        Db.Execute("update HLShop_Shop set RecommendShop=1 where ShopID=@s", ("s", shop));
        // type, title and ParentID in the query prefill the search type, the search text and the
        // class.
        var page = await new Site().GetAsync($"/Shop/browse/index.aspx?type=ShopOwner&title=店主{s}&ParentID={child}");
        Assert.Contains($"<div class=\"hp\">根{s}</div>", page.Html);
        // The recommended block is taken as the text between the 推荐店铺 and 新开店铺 headings.
        string recommended = page.Html[page.Html.IndexOf("推荐店铺")..page.Html.IndexOf("新开店铺")];
        Assert.Contains("荐店" + s, recommended);
        // The search type ShopOwner from the query is the selected option.
        Assert.Contains("<option selected=\"selected\" value=\"ShopOwner\">", page.Html);
        Assert.Contains($"value=\"店主{s}\"", page.Html);
        // a class below the roots is added to the search's classes with its path, and chosen
        Assert.Contains($"<option value=\"{root}\">根{s}</option>", page.Html);
        // The child class is added as an option of its own and selected, beside the option for its
        // root.
        Assert.Contains($"<option selected=\"selected\" value=\"{child}\">枝{s}</option>", page.Html);
    }
}

/// <summary>Choosing the visitor's city (the site's CityArea setting is switched on for these tests alone).</summary>
[Collection("SiteCityArea")]
public class AllCityTests
{
    /// <summary>
    /// Sets CityArea, runs the test, then always writes '0' back, whatever the value was before.
    /// The collection attribute keeps these tests from running at the same time as others in that
    /// collection.
    /// </summary>
    static async Task InCityArea(string value, Func<Task> test)
    {
        Db.Execute("update HL_Config set CityArea=@v", ("v", value));
        try { await test(); }
        finally { Db.Execute("update HL_Config set CityArea='0'"); }
    }

    /// <summary>
    /// The link's postback target is found in its `__doPostBack` call, where the quotes are
    /// rendered as &amp;#39;. The link text must follow directly after the opening tag. Returns an
    /// empty string when no link matches.
    /// </summary>
    static string Target(string html, string text) => Regex.Match(html, @"__doPostBack\(&#39;([^&]*)&#39;,&#39;&#39;\)"">" + text + "<").Groups[1].Value;

    [Fact]
    public Task VisitorPicksACityAndIsSentBackWithIt() => InCityArea("1", async () =>
    {
        var site = new Site();
        // doGet holds the escaped path to return to after a city is chosen.
        var page = await site.GetAsync("/AllCity.aspx?doGet=" + Uri.EscapeDataString("/Shop/browse/index.aspx"));
        Assert.Contains(">浙江省</a>", page.Html);
        // Clicks the 杭州市 link through its postback target.
        var back = await site.PostBackAsync(page.Html, null, Target(page.Html, "杭州市"), "");
        // The visitor is sent back to the doGet path.
        Assert.Equal("/Shop/browse/index.aspx", back.Url.AbsolutePath);
        Assert.Contains("杭州市 <a href=\"/AllCity.aspx?doGet=", back.Html);
        // The Melnenex_City cookie records that a city, not a province, was chosen.
        Assert.Contains("_Model=City", site.Cookies.GetCookies(new Uri(Site.Url))["Melnenex_City"].Value);

        // A province is picked by its fixed control path, ctl03 in the province repeater, without
        // first loading the page's HTML.
        var province = await site.PostBackAsync("/AllCity.aspx?doGet=/Search_Shop.aspx", null, "Repeater_Province$ctl03$lbProvince", "");
        Assert.Equal("/Search_Shop.aspx", province.Url.AbsolutePath);
        Assert.Contains("_Model=Province", site.Cookies.GetCookies(new Uri(Site.Url))["Melnenex_City"].Value);
    });

    [Fact]
    public Task AnAddressOffTheSiteLeadsHome() => InCityArea("1", async () =>
    {
        // An absolute address on another host, a protocol-relative one, and a path followed by
        // encoded CR and LF. Each of them must redirect to "/".
        foreach (var doGet in new[] { "http://example.com/x", "//example.com/x", "/Search_Shop.aspx%0d%0aX:1" })
        {
            var site = new Site();
            // Only '/' and ':' are percent-encoded. The %0d%0a in the third value is passed
            // through as written.
            var page = await site.GetAsync("/AllCity.aspx?doGet=" + doGet.Replace("/", "%2f").Replace(":", "%3a"));
            // The NoRedirect client lets the 302 and its Location header be read. The form is
            // rebuilt from the page's hidden inputs (HTML-decoded), with __EVENTTARGET replaced by
            // LinkButton1.
            var to = await site.NoRedirect.SendAsync(new HttpRequestMessage(HttpMethod.Post, "AllCity.aspx?doGet=" + doGet.Replace("/", "%2f").Replace(":", "%3a"))
            {
                Content = new FormUrlEncodedContent(Regex.Matches(page.Html, @"<input type=""hidden"" name=""([^""]+)"" id=""[^""]+"" value=""([^""]*)""")
                    .Select(m => new KeyValuePair<string, string>(m.Groups[1].Value, WebUtility.HtmlDecode(m.Groups[2].Value)))
                    .Where(kv => kv.Key != "__EVENTTARGET").Append(new("__EVENTTARGET", "LinkButton1")))
            });
            Assert.Equal(HttpStatusCode.Found, to.StatusCode);
            Assert.Equal("/", to.Headers.Location.OriginalString);
        }
    });

    /// <summary>
    /// With CityArea '0' the page shows its not-opened text.
    /// </summary>
    [Fact]
    public Task PageIsClosedWhileTheSiteWorksWithoutCities() => InCityArea("0", async () =>
        Assert.Contains("该网页尚未开启！", (await new Site().GetAsync("/AllCity.aspx")).Html));
}

/// <summary>
/// A visitor leaves a message through Message.aspx, and the list under SeltaRa/Mall_Message.aspx
/// shows, opens and deletes messages.
/// </summary>
public class MallMessageTests
{
    /// <summary>
    /// A full valid form. Tests override the title, contact or content to reach the length limits
    /// or the empty case.
    /// </summary>
    static Dictionary<string, string> Form(string title, string contact = "张三", string content = "想了解开店") => new()
    {
        ["titleBox"] = title, ["ContactMenBox"] = contact, ["RadioButtonList1"] = "1", ["CompanyNameBox"] = "某公司", ["AddressBox"] = "杭州",
        ["TelPhoneBox"] = "0571-1234", ["HomeTelBox"] = "", ["FacsimileBox"] = "", ["WebsiteBox"] = "http://127.0.0.1/", ["EmailBox"] = "a@localhost", ["ContentBox"] = content
    };

    /// <summary>
    /// Rows with the given title. The stamped titles make each count belong to one test.
    /// </summary>
    static int Count(string title) => Browse.Int("select count(*) from HLMall_Message where Title=@t", ("t", title));

    /// <summary>The repeater row (its name prefix) of the message.</summary>
    static string Row(string html, int id) => Regex.Match(html, @"name=""(Repeater1\$ctl\d+)\$HiddenID""[^>]*value=""" + id + @"""").Groups[1].Value;

    [Fact]
    public async Task VisitorLeavesAMessageThatTheMessageListShowsAndDeletes()
    {
        string title = "留言" + Browse.Stamp();
        // Button1 submits the form.
        var done = await new Site().PostBackAsync("/Message.aspx", Form(title), "Button1");
        Assert.Contains("alert('提交成功！')", done.Html);
        // The columns are joined by spaces so one string compares all of them. Sex is "1" from
        // RadioButtonList1.
        Assert.Equal("张三 1 某公司 杭州 想了解开店", Publish.Str("select ContactMen||' '||Sex||' '||CompanyName||' '||Address||' '||Content from HLMall_Message where Title=@t", ("t", title)));
        int id = Browse.Int("select MessageID from HLMall_Message where Title=@t", ("t", title));

        var admin = new Site();
        var list = await admin.GetAsync("/SeltaRa/Mall_Message.aspx");
        Assert.Contains(title, list.Html);
        // Row gives the repeater row prefix of this message, such as "Repeater1$ctl02". SeeContent
        // on that row fills the ContentBox textarea.
        var seen = await admin.PostBackAsync(list.Html, null, Row(list.Html, id) + "$SeeContent", "");
        Assert.Matches(@"<textarea[^>]*ContentBox[^>]*>\s*想了解开店</textarea>", seen.Html);
        // lbtDel on the same row deletes the message. The row prefix is looked up again because
        // the page changed.
        var deleted = await admin.PostBackAsync(seen.Html, null, Row(seen.Html, id) + "$lbtDel", "");
        Assert.DoesNotContain(title, deleted.Html);
        Assert.Equal(0, Count(title));
    }

    [Fact]
    public async Task ASecondMessageWithinHalfAMinuteAndOverlongFieldsAreRefused()
    {
        string s = Browse.Stamp();
        var site = new Site();
        // The first post is taken; a second one from the same Site within thirty seconds is
        // refused and not stored.
        await site.PostBackAsync("/Message.aspx", Form("一" + s), "Button1");
        var again = await site.PostBackAsync("/Message.aspx", Form("二" + s), "Button1");
        Assert.Contains("在30秒内不能重复提交！", again.Html);
        Assert.Equal(0, Count("二" + s));

        // 51 characters is one over the 50 allowed for the title.
        var longTitle = await new Site().PostBackAsync("/Message.aspx", Form(new string('长', 51)), "Button1");
        Assert.Contains("标题不能超50字！", longTitle.Html);
        // A seven-character contact name is one over the six allowed, so "三" is not stored.
        var longName = await new Site().PostBackAsync("/Message.aspx", Form("三" + s, contact: "七个字的联系人"), "Button1");
        Assert.Contains("联系人不能超6字！", longName.Html);
        Assert.Equal(0, Count("三" + s));
        // the fields are not required: an empty message is taken
        var empty = await new Site().PostBackAsync("/Message.aspx", Form("", "", ""), "Button1");
        // An empty title, contact and content are still accepted.
        Assert.Contains("alert('提交成功！')", empty.Html);
    }

    [Fact]
    public async Task TheTickedMessagesAreDeletedAndNoTickDeletesNothing()
    {
        string s = Browse.Stamp();
        // Three messages are seeded directly, with titles only.
        int a = Browse.Int("insert into HLMall_Message(Title) values(@t) returning MessageID", ("t", "甲" + s));
        int b = Browse.Int("insert into HLMall_Message(Title) values(@t) returning MessageID", ("t", "乙" + s));
        int c = Browse.Int("insert into HLMall_Message(Title) values(@t) returning MessageID", ("t", "丙" + s));
        var admin = new Site();
        var list = await admin.GetAsync("/SeltaRa/Mall_Message.aspx");
        // Butdel with nothing ticked deletes nothing.
        var none = await admin.PostBackAsync(list.Html, null, "Butdel");
        Assert.Contains("甲" + s, none.Html);
        var all = await admin.PostBackAsync(none.Html, null, "Allselect");
        // At least three ticks, not exactly three, because other tests' messages can be on the
        // list too.
        Assert.True(Regex.Matches(all.Html, "checked=\"checked\"").Count >= 3);
        var cleared = await admin.PostBackAsync(all.Html, null, "NotSelect");
        Assert.DoesNotContain("checked", cleared.Html);
        // Only a and c are ticked, through their row's CheckBox1, so b must survive.
        var ticked = await admin.PostBackAsync(cleared.Html, new() { [Row(cleared.Html, a) + "$CheckBox1"] = "on", [Row(cleared.Html, c) + "$CheckBox1"] = "on" }, "Butdel");
        Assert.Equal(0, Count("甲" + s) + Count("丙" + s));
        Assert.Equal(1, Count("乙" + s));
        Assert.Contains("乙" + s, ticked.Html);
        Assert.DoesNotContain("甲" + s, ticked.Html);
    }
}

public class ChannelListTests
{
    [Fact]
    public async Task VisitorOpensAChannelsArticleList()
    {
        string s = Browse.Stamp();
        // Two channels: articles of the second must not leak into the first one's list.
        int channel = Publish.NewChannel(), other = Publish.NewChannel();
        int a = Publish.NewArticle(channel, "列一" + s), b = Publish.NewArticle(channel, "列二" + s);
        Publish.NewArticle(other, "别的" + s);
        var site = new Site();
        var page = await site.GetAsync("/list.aspx?cid=" + channel);
        // The channel's title is expected both in the <title> and in the heading.
        string title = Publish.Str("select Title from HLShop_Module where id=@i", ("i", channel));
        Assert.Matches("<title>\\s*" + title, page.Html);
        Assert.Contains("<h3>" + title + "</h3>", page.Html);
        Assert.Contains($"<a href=\"/ShowArticle.aspx?id={a}\">列一{s}</a>", page.Html);
        Assert.Contains($"<a href=\"/ShowArticle.aspx?id={b}\">列二{s}</a>", page.Html);
        Assert.DoesNotContain("别的" + s, page.Html);
        // A missing cid and cid=0 both give the no-data text.
        Assert.Contains("没有找到相关数据！", (await site.GetAsync("/list.aspx")).Html);
        Assert.Contains("没有找到相关数据！", (await site.GetAsync("/list.aspx?cid=0")).Html);
    }
}

public class EliteAndChannelPageTests
{
    [Fact]
    public async Task AreaSearchAndMapRankTheEliteProductsAndSearchACity()
    {
        string s = Browse.Stamp();
        var (shop, _) = Browse.Shop("精店" + s);
        // Four products in one shop: two elite ones that will be on top, one plain product and one
        // elite product without a picture.
        int top = Browse.Product(shop, "置顶的精品商品名字很长" + s, elite: 1, image: "/UpLoadFile/e1.jpg");
        int second = Browse.Product(shop, "次<精品>" + s, elite: 1);
        int plain = Browse.Product(shop, "普通" + s);
        int noPicture = Browse.Product(shop, "无图精品" + s, elite: 1, image: "");
        // only these come first (no other test ranks products this way)
        Db.Execute("update HLShop_Product set OnTop=0, IsHot=0 where ShopID<>@s", ("s", shop));
        // The first product is both on top and hot, and the second is only on top; the expected
        // ranks are 1 and 2.
        Db.Execute("update HLShop_Product set OnTop=1, IsHot=1 where ProductID=@a", ("a", top));
        Db.Execute("update HLShop_Product set OnTop=1 where ProductID=@b", ("b", second));
        var site = new Site();
        // Both pages must show the same ranking and handle the city search the same way.
        foreach (var path in new[] { "/AreaSearch.aspx", "/Map.aspx" })
        {
            var page = await site.GetAsync(path);
            // The name is cut to its first ten characters followed by "...", so "置顶的精品商品名字很长" plus
            // the stamp becomes "置顶的精品商品名字很...".
            Assert.Contains($"<dt><a href='ShowProduct.aspx?ProductID={top}' target='_blank'><span>1</span><strong>置顶的精品商品名字很...</strong></a><img src='/UpLoadFile/e1.jpg'", page.Html);
            Assert.Matches($"<dd><span>2</span><a href='ShowProduct.aspx\\?ProductID={second}' target='_blank'>", page.Html);
            // The plain product is not elite, and the elite one without a picture is left out as
            // well.
            Assert.DoesNotContain("普通" + s, page.Html);
            Assert.DoesNotContain("无图精品" + s, page.Html);
            // the area page writes the names HTML-encoded, the map page as they are
            Assert.Contains(path == "/AreaSearch.aspx" ? "次&lt;精品&gt;" : "次<精品>", page.Html);

            // The post carries the hidden inputs plus the city box and its button. The spaces
            // around " Hangzhou " are trimmed in the redirect.
            var city = await site.NoRedirect.SendAsync(new HttpRequestMessage(HttpMethod.Post, path.TrimStart('/'))
            {
                Content = new FormUrlEncodedContent(Regex.Matches(page.Html, @"<input type=""hidden"" name=""([^""]+)"" id=""[^""]+"" value=""([^""]*)""")
                    .Select(m => new KeyValuePair<string, string>(m.Groups[1].Value, WebUtility.HtmlDecode(m.Groups[2].Value)))
                    .Append(new("txtSearchCity", " Hangzhou ")).Append(new("btnSeach_City", "搜索")))
            });
            Assert.Equal("/productlist.aspx?city=Hangzhou", city.Headers.Location.OriginalString);
        }
        Assert.Contains("Hangzhou", (await site.GetAsync("/productlist.aspx?city=Hangzhou")).Html);
    }

    [Fact]
    public async Task AgricultureShowsItsFloorsAndEachBoxsMostViewedProducts()
    {
        string s = Browse.Stamp();
        var (shop, _) = Browse.Shop("农店" + s);
        // The four products differ only in class. The first one has no image, so it should get the
        // placeholder.
        int first = Browse.Product(shop, "一楼" + s, 543, image: "");
        int second = Browse.Product(shop, "二楼" + s, 139);
        int hit131 = Browse.Product(shop, "金牛" + s, 131), hit502 = Browse.Product(shop, "数据" + s, 502);
        // The huge hit counts put these two at the top of the most-viewed boxes.
        Db.Execute("update HLShop_Product set Hits=999999 where ProductID in (@a,@b)", ("a", hit131), ("b", hit502));
        var page = (await new Site().GetAsync("/Agriculture.aspx")).Html;
        // Each floor is taken as the slice between one DataList's id and the next.
        string floor1 = page[page.IndexOf("id=\"dlProduct1F\"")..page.IndexOf("id=\"dlProduct2F\"")], floor2 = page[page.IndexOf("id=\"dlProduct2F\"")..page.IndexOf("id=\"dlProductHits1\"")];
        // The product with an empty image shows the noneimg placeholder on the first floor.
        Assert.Contains($"ProductID={first}\"><img src=\"Skin/CommStyle/images/noneimg.jpg\"", floor1);
        Assert.DoesNotContain("二楼" + s, floor1);
        Assert.Contains("二楼" + s, floor2);
        // each box keeps to its own class
        string box1 = page[page.IndexOf("<h4>金牛在线")..page.IndexOf("<h4>数据专区")], box2 = page[page.IndexOf("<h4>数据专区")..page.IndexOf("<h4>需求图鉴")];
        Assert.Contains("金牛" + s, box1);
        // The box also shows the product's shop name.
        Assert.Contains("农店" + s, box1);
        Assert.DoesNotContain("数据" + s, box1);
        Assert.Contains("数据" + s, box2);
        // The promote block, up to the "1F" heading, holds exactly three images.
        Assert.Equal(3, Regex.Matches(page[page.IndexOf("class=\"promote\"")..page.IndexOf("<h3>1F")], "<img ").Count);
    }
}

/// <summary>
/// Opens Store/ShopEdit.aspx, the decoration view of a member's own shop, and checks its modules,
/// ranking, elite list, saved cookies and owner check.
/// </summary>
public class ShopDecorationPageTests
{
    /// <summary>A signed-in member's shop with its ten module rows (as opening a shop makes them).</summary>
    static (Site site, int shop, int owner, string name) OwnShop(string shopName)
    {
        // The member signs in before the shop is made, and the shop is then tied to him through
        // HL_User.ShopID.
        var (site, owner, name) = SignedIn.Member();
        // A logo path and ShowType '1,' are set, which the view checks.
        int shop = Browse.Int("insert into HLShop_Shop(ShopName,ShopOwnerID,ShopOwnerName,logoPath,ShowType) values(@n,@u,@o,'/UpLoadFile/logo.gif','1,') returning ShopID",
            ("n", shopName), ("u", owner), ("o", name));
        Db.Execute("update HL_User set ShopID=@s where UserID=@u", ("s", shop), ("u", owner));
        // generate_series(1,10) inserts the ten module rows, ModuleID 1 to 10.
        Db.Execute("insert into HLMall_StoreModule(ShopID,ModuleID) select @s, g from generate_series(1,10) g", ("s", shop));
        return (site, shop, owner, name);
    }

    /// <summary>
    /// columns is an SQL expression, such as ModuleName||' '||ShowProductNum, so several values
    /// come back as one string to compare.
    /// </summary>
    static string Module(int shop, int module, string columns) =>
        Publish.Str($"select {columns} from HLMall_StoreModule where ShopID=@s and ModuleID=@m", ("s", shop), ("m", module));

    [Fact]
    public async Task OwnerSeesTheDecorationViewOfHisShop()
    {
        string s = Browse.Stamp();
        var (site, shop, _, name) = OwnShop("装修" + s);
        var friend = Browse.Shop("友店" + s);
        // A friend link from this shop to another, which must show as a link to that shop.
        Db.Execute("insert into HLShop_FriendLink(ShopID,ByShopID,FriendUserId) values(@s,@b,@u)", ("s", shop), ("b", friend.shop), ("u", friend.owner));
        int cheap = Browse.Product(shop, "便宜精品" + s, elite: 1), dear = Browse.Product(shop, "昂贵精品" + s, elite: 1);
        // The second product costs 450 against the default 90, so the price order and the price
        // range can be tested.
        Db.Execute("update HLShop_Product set StandPrice=500, CurrentPrice=450 where ProductID=@p", ("p", dear));
        // Module 1 becomes a ranking named 人气排行 by favourites, showing 5.
        Db.Execute("update HLMall_StoreModule set ModuleName='人气排行',ShowType='topCollect',ShowProductNum=5 where ShopID=@s and ModuleID=1", ("s", shop));
        // Module 5 sorts by lowest price and shows 6.
        Db.Execute("update HLMall_StoreModule set Sortingway='Lowprice',ShowProductNum=6 where ShopID=@s and ModuleID=5", ("s", shop));
        // Two favourite rows for the expensive product give "收藏 2 次".
        Db.Execute("insert into HLShop_MyFavourite(F_Type,F_ProductID) values(0,@p),(0,@p)", ("p", dear));

        // Without ShopID the view opens the signed-in member's own shop.
        var page = await site.GetAsync("/Store/ShopEdit.aspx");
        Assert.Contains($"id=\"shop{shop}\"", page.Html);
        Assert.Contains($"店铺装修：{name} 的店铺（风格 0）", page.Html);
        Assert.Contains($"Edit_module.aspx?ShopID={shop}&amp;Column=logo", page.Html);
        Assert.Contains("href=\"EditCSS/css0/style.css\"", page.Html);
        Assert.Contains("value=\"/UpLoadFile/logo.gif\"", page.Html);
        Assert.Contains($"<a href=\"ShopIndex.aspx?ShopID={friend.shop}\" target=\"_blank\">友店{s}</a>", page.Html);
        // the ranking by favourites: the favoured product first, its count shown
        Assert.Contains("人气排行", page.Html);
        // The ranking block runs from class "rank" to class "recommend".
        string rank = page.Html[page.Html.IndexOf("class=\"rank\"")..page.Html.IndexOf("class=\"recommend\"")];
        Assert.True(rank.IndexOf("昂贵精品") < rank.IndexOf("便宜精品"));
        Assert.Contains("收藏 2 次", rank);
        // ?RankTag picks the ranking: this month's sales of orders that are done
        int order = Browse.Int("insert into HLShop_Order(OrderFormNum,Status) values(@n,2) returning OrderFormID", ("n", "N" + s));
        // Three of the cheap product, so the best-seller ranking shows "已售出 3 件" for it alone.
        Db.Execute("insert into HLShop_OrderItem(OrderFormID,OrderFormNum,ProductID,Quantity) values(@o,@n,@p,3)", ("o", order), ("n", "N" + s), ("p", cheap));
        var selling = (await site.GetAsync($"/Store/ShopEdit.aspx?ShopID={shop}&RankTag=topSelling")).Html;
        string sold = selling[selling.IndexOf("class=\"rank\"")..selling.IndexOf("class=\"recommend\"")];
        Assert.Contains("便宜精品", sold);
        Assert.Contains("已售出 3 件", sold);
        Assert.DoesNotContain("昂贵精品", sold);
        // the elite products, cheapest first; a price range and a keyword narrow them
        string elite = page.Html[page.Html.IndexOf("class=\"recommend\"")..page.Html.IndexOf("class=\"links\"")];
        // Low-price sorting lists the cheap product first.
        Assert.True(elite.IndexOf("便宜精品") < elite.IndexOf("昂贵精品"));
        // The price range 200 to 600 keeps the product at 450 and drops the one at 90.
        var ranged = (await site.GetAsync($"/Store/ShopEdit.aspx?ShopID={shop}&KeyPrice1=200&KeyPrice2=600")).Html;
        Assert.DoesNotContain("便宜精品", ranged[ranged.IndexOf("class=\"recommend\"")..]);
        var keyed = (await site.GetAsync($"/Store/ShopEdit.aspx?ShopID={shop}&SearchKey=便宜")).Html;
        Assert.DoesNotContain("昂贵精品", keyed[keyed.IndexOf("class=\"recommend\"")..]);
        // another style set previewed
        Assert.Contains("href=\"EditCSS/css2/style.css\"", (await site.GetAsync($"/Store/ShopEdit.aspx?ShopID={shop}&tag=isSelect&cssID=2")).Html);
    }

    [Fact]
    public async Task OpeningTheViewSavesTheModulesTheEditorChanged()
    {
        string s = Browse.Stamp();
        var (site, shop, _, _) = OwnShop("存" + s);
        var uri = new Uri(Site.Url);
        // Values are URL-escaped before being stored in cookies on path "/".
        void Cookie(string n, string v) => site.Cookies.Add(uri, new Cookie(n, Uri.EscapeDataString(v), "/"));
        // Only modules 1, 5 and 7 are taken from the cookies.
        Cookie("ModuleID", "1,5,7");
        Cookie("RankModuleName", "热卖");
        Cookie("RankShowNum", "3");
        Cookie("EliteProNum", "x");
        Cookie("EliteOrderBy", "Hightprice");
        Cookie("PLModuleName", "全部商品");
        Cookie("PLitemNum", "12");
        // Opening the view is what writes the cookie values into the module rows.
        await site.GetAsync("/Store/ShopEdit.aspx");
        // a missing show type is this month's best sellers; a count that is not a number falls back to 6
        Assert.Equal("热卖 3 topSelling", Module(shop, 1, "ModuleName||' '||ShowProductNum||' '||ShowType"));
        Assert.Equal("6 Hightprice", Module(shop, 5, "ShowProductNum||' '||Sortingway"));
        // Module 7 gets its name and count from the cookies, and its Sortingway reads Humanspirit.
        Assert.Equal("全部商品 12 Humanspirit", Module(shop, 7, "ModuleName||' '||ShowProductNum||' '||Sortingway"));
        // Module 6 is not in the ModuleID list and reads 10.
        Assert.Equal("10", Module(shop, 6, "ShowPostsNum"));
    }

    [Fact]
    public async Task OnlyTheSignedInOwnerGetsTheView()
    {
        string s = Browse.Stamp();
        var (_, shop, _, _) = OwnShop("别人的" + s);
        // An anonymous visitor gets the sign-in prompt with a link to the login page.
        var visitor = await new Site().GetAsync($"/Store/ShopEdit.aspx?ShopID={shop}");
        Assert.Contains("请先登录！", visitor.Html);
        Assert.Contains("Passport/Login.aspx?ComeUrl=", visitor.Html);
        var (other, _, _) = SignedIn.Member();
        var notOwner = await other.GetAsync($"/Store/ShopEdit.aspx?ShopID={shop}");
        // Another member gets a normal page, but no decoration view and no field holding this
        // shop's ID.
        Assert.Equal(200, notOwner.Status);
        Assert.DoesNotContain("店铺装修：", notOwner.Html);
        Assert.DoesNotContain($"value=\"{shop}\"", notOwner.Html);
    }
}

public class ShopDecorationPopupTests
{
    /// <summary>
    /// A small GIF kept as base64. GifOf copies it and changes only the size it reports.
    /// </summary>
    static readonly byte[] Gif = Convert.FromBase64String("R0lGODlhAQABAIAAAP///wAAACwAAAAAAQABAAACAkQBADs=");

    /// <summary>The one-pixel GIF claiming the given size.</summary>
    static byte[] GifOf(int width, int height)
    {
        // The copy leaves the shared Gif array untouched between calls.
        var gif = (byte[])Gif.Clone();
        // In a GIF header, bytes 6 to 9 hold the width and then the height, low byte first. For
        // example, 300 is stored as 44 then 1, and 50 as 50 then 0.
        gif[6] = (byte)width; gif[7] = (byte)(width >> 8); gif[8] = (byte)height; gif[9] = (byte)(height >> 8);
        return gif;
    }

    /// <summary>
    /// The owner's member name is what the friend-link box takes.
    /// </summary>
    static string Owner(int shop) => Publish.Str("select u.UserName from HLShop_Shop s join HL_User u on u.UserID=s.ShopOwnerID where s.ShopID=@s", ("s", shop));

    [Fact]
    public async Task OwnerLinksAndUnlinksFriendShopsByMemberName()
    {
        string s = Browse.Stamp();
        var mine = Browse.Shop("我店" + s);
        var other = Browse.Shop("他店" + s);
        var friend = Browse.Shop("友店" + s);
        // Column=links opens the friend-link editor for the first shop.
        string path = $"/Store/Edit_module.aspx?ShopID={mine.shop}&Column=links";
        var site = new Site();
        var added = await site.PostBackAsync(path, new() { ["UserNameBox"] = Owner(friend.shop) }, "AddLinks");
        Assert.Contains("友店" + s, added.Html);
        // Exactly one link row with the friend's shop and user IDs.
        Assert.Equal(1, Browse.Int("select count(*) from HLShop_FriendLink where ShopID=@s and ByShopID=@b and FriendUserId=@u", ("s", mine.shop), ("b", friend.shop), ("u", friend.owner)));
        // another shop may link the same friend
        await site.PostBackAsync($"/Store/Edit_module.aspx?ShopID={other.shop}&Column=links", new() { ["UserNameBox"] = Owner(friend.shop) }, "AddLinks");
        // The same friend linked from a second shop makes two rows for that user.
        Assert.Equal(2, Browse.Int("select count(*) from HLShop_FriendLink where FriendUserId=@u", ("u", friend.owner)));

        async Task<string> Add(string name) => (await site.PostBackAsync(path, new() { ["UserNameBox"] = name }, "AddLinks")).Html;
        // An empty name, an unknown member, the shop's own owner and a repeat each give their own
        // message.
        Assert.Contains("添加链接不能为空！", await Add(""));
        Assert.Contains("该用户不存在或用户未开店！", await Add("无此人" + s));
        Assert.Contains($"店铺的名称为：我店{s}。是当前装修店铺。", await Add(Owner(mine.shop)));
        Assert.Contains("该用户链接已存在！", await Add(Owner(friend.shop)));

        var list = await site.GetAsync(path);
        // The postback target is that of the Dellbt command on the row showing the friend's name.
        var removed = await site.PostBackAsync(list.Html, null, Publish.RowCommand(list.Html, "友店" + s, "Dellbt"), "");
        Assert.DoesNotContain("友店" + s, removed.Html);
        Assert.Equal(0, Browse.Int("select count(*) from HLShop_FriendLink where ShopID=@s", ("s", mine.shop)));
        // Deleting from the first shop leaves the second shop's link alone.
        Assert.Equal(1, Browse.Int("select count(*) from HLShop_FriendLink where ShopID=@s", ("s", other.shop)));
    }

    [Fact]
    public async Task OwnerUploadsALogoThatFitsItsSize()
    {
        var (shop, _) = Browse.Shop("标" + Browse.Stamp());
        string path = $"/Store/Edit_module.aspx?ShopID={shop}&Column=logo";
        var site = new Site();
        // ButOK comes first; the upload is posted from the page it returns.
        var agreed = await site.PostBackAsync(path, null, "ButOK");
        async Task<PageResult> Upload(string name, byte[] data) => await site.PostMultipartAsync(agreed.Html, null, "UploadSave", new() { ["FileUpload1"] = (name, data) });
        // 300×50 is wider than the 230×70 allowed, even though its height fits.
        Assert.Contains("上传的图片不能大于230 * 70px！", (await Upload("big.gif", GifOf(300, 50))).Html);
        Assert.Contains("上传的图片格式错误！", (await Upload("logo.txt", new byte[] { 1, 2, 3 })).Html);
        // An empty file name with no data gives the empty-path message.
        Assert.Contains("文件路径不能为空！", (await Upload("", null)).Html);
        // None of the refused uploads changed logoPath.
        Assert.Equal("", Publish.Str("select logoPath from HLShop_Shop where ShopID=@s", ("s", shop)));

        // 200×60 fits within 230×70 and is saved.
        var saved = await Upload("logo.gif", GifOf(200, 60));
        Assert.Contains("SuccessColse=Yes", saved.Url.Query);
        Assert.Contains("保存成功！", saved.Html);
        string logo = Publish.Str("select logoPath from HLShop_Shop where ShopID=@s", ("s", shop));
        // The saved file is named after the shop, Shop_{ShopID}_1.gif, under UpLoadFile/ShopLogo.
        Assert.Equal($"/UpLoadFile/ShopLogo/Shop_{shop}_1.gif", logo);
        // The saved logo is deleted so the web root stays as before.
        File.Delete(Path.Combine(Publish.WebRoot, logo.TrimStart('/')));
    }

    [Fact]
    public async Task OwnerSetsTheBackgroundAndTheCustomBlocksAndSeesHisModulesPrefilled()
    {
        var (shop, _) = Browse.Shop("背" + Browse.Stamp());
        // Unlike OwnShop, this shop is made with Browse.Shop, so its module rows are added here.
        Db.Execute("insert into HLMall_StoreModule(ShopID,ModuleID) select @s, g from generate_series(1,10) g", ("s", shop));
        // Values for module 1 that the ShopRank editor should show prefilled.
        Db.Execute("update HLMall_StoreModule set ModuleName='排行榜',ShowProductNum=5,ShowType='topCollect',Pricerange1=10 where ShopID=@s and ModuleID=1", ("s", shop));
        var site = new Site();
        // With J_iShowDtitle ticked, ShowType becomes "2,"; without it, "3,".
        var background = await site.PostBackAsync($"/Store/Edit_module.aspx?ShopID={shop}&Column=Background", new() { ["J_iShowDtitle"] = "on" }, "ButBackground");
        Assert.Contains("保存成功！", background.Html);
        Assert.Equal("2,", Publish.Str("select ShowType from HLShop_Shop where ShopID=@s", ("s", shop)));
        await site.PostBackAsync($"/Store/Edit_module.aspx?ShopID={shop}&Column=Background", null, "ButBackground");
        Assert.Equal("3,", Publish.Str("select ShowType from HLShop_Shop where ShopID=@s", ("s", shop)));

        // The LeftCus block is saved into module 9 as a title and HTML content.
        var custom = await site.PostBackAsync($"/Store/Edit_module.aspx?ShopID={shop}&Column=LeftCus", new() { ["CusTitle"] = "公告", ["ProductDescripe"] = "<p>欢迎光临</p>" }, "ButCus");
        Assert.Contains("保存成功！", custom.Html);
        Assert.Equal("公告 <p>欢迎光临</p>", Publish.Str("select ModuleName||' '||CustomizeComment from HLMall_StoreModule where ShopID=@s and ModuleID=9", ("s", shop)));

        var rank = await site.GetAsync($"/Store/Edit_module.aspx?ShopID={shop}&Column=ShopRank");
        Assert.Contains("value=\"排行榜\"", rank.Html);
        // The selected attribute may come before or after value="5", so both orders match.
        Assert.Matches("<option (selected=\"selected\" )?value=\"5\"( selected=\"selected\")?>", rank.Html[rank.Html.IndexOf("displayCount")..]);
        // The price of 10 is shown with two decimals.
        Assert.Contains("value=\"10.00\"", rank.Html);
        // Without ShopID and Column the page shows an edit error.
        Assert.Contains("编辑出错，请联系管理员！", (await site.GetAsync("/Store/Edit_module.aspx")).Html);
    }
}

public class ShopStylePageTests
{
    [Fact]
    public async Task StylePreviewShowsTheOwnerAndTheStyleSet()
    {
        var (shop, owner) = Browse.Shop("风" + Browse.Stamp());
        string name = Publish.Str("select UserName from HL_User where UserID=@u", ("u", owner));
        var site = new Site();
        // cssID=2 picks the style sheet and the hidden field's value.
        var page = await site.GetAsync($"/Store/ShopTemplate.aspx?ShopID={shop}&cssID=2");
        Assert.Contains($"<span class=\"owner\">{name}</span>", page.Html);
        Assert.Contains("href=\"EditCSS/css2/style.css\"", page.Html);
        Assert.Contains("id=\"HiddenCSSID\" name=\"HiddenCSSID\" value=\"2\"", page.Html);
        // numbers that don't parse: no shop, the first style set
        var bad = await site.GetAsync("/Store/ShopTemplate.aspx?ShopID=x&cssID=y");
        Assert.Contains("<span class=\"owner\">未知</span>", bad.Html);
        Assert.Contains("value=\"1\"", bad.Html);
        // the pages whose content is their markup: the style sets to preview and to decorate with
        Assert.Contains($"href=\"ShopTemplate.aspx?ShopID={shop}&amp;cssID=1\"", (await site.GetAsync($"/Store/Superpageset.aspx?ShopID={shop}")).Html);
        Assert.Contains("href=\"../Store/ShopEdit.aspx?tag=isSelect&amp;cssID=2\"", (await site.GetAsync("/Member/TemplateEdit.aspx")).Html);
    }
}

/// <summary>
/// Tests in this collection do not run in parallel with others, because one of them switches
/// ShopShowShop off.
/// </summary>
[CollectionDefinition("ShopConfigShowShop", DisableParallelization = true)]
public class ShopConfigShowShopCollection { }

/// <summary>The search page's shop part follows the shop setting ShowShop (switched off for a moment here).</summary>
[Collection("ShopConfigShowShop")]
public class AdSearchTests
{
    [Fact]
    public async Task ShopPartShowsOnlyWhileShopsAreShown()
    {
        // While ShowShop is on, the shop search section and its province list are shown.
        var site = new Site();
        var shown = await site.GetAsync("/ad_Search.aspx");
        Assert.Contains("<h3>搜店铺</h3>", shown.Html);
        Assert.Contains("name=\"ProvinceCity1$Province\"", shown.Html);
        // the shop search button and the province list post the page back as it was
        Assert.Contains("<h3>搜店铺</h3>", (await site.PostBackAsync(shown.Html, new() { ["SearchShopName"] = "店" }, "SearchShopButton")).Html);
        Assert.Contains("<h3>搜店铺</h3>", (await site.PostBackAsync("/ad_Search.aspx", null, "ProvinceCity1$Province", "")).Html);
        // ShowShop is set to '0' for a moment, and the finally block writes '1' back whatever it
        // was before.
        Db.Execute("update HLShop_Config set ShowShop='0'");
        try
        {
            var hidden = await new Site().GetAsync("/ad_Search.aspx");
            Assert.DoesNotContain("搜店铺", hidden.Html);
            Assert.Contains("<h3>搜商品</h3>", hidden.Html);
        }
        finally { Db.Execute("update HLShop_Config set ShowShop='1'"); }
    }
}

public class BuyRequestListTests
{
    /// <summary>
    /// Each request is for five pieces at 12.5 and ends 30 days from now. The place and image are
    /// set by the caller.
    /// </summary>
    static int Request(int requester, string title, int cls, string place, string image = "") => Browse.Int(
        "insert into HLShop_Request(RequesterID,RequestTitle,RequestCategoryID,RequestPlace,UploadImageUrl,RequestNumber,Unit,Price,ValidDate,EndDate)"
        + " values(@u,@t,@c,@p,@i,5,'件',12.5,30,getdate()+interval '30 day') returning RequestID",
        ("u", requester), ("t", title), ("c", cls), ("p", place), ("i", image));

    [Fact]
    public async Task VisitorBrowsesBuyRequestsByClassPlaceAndTitle()
    {
        string s = Browse.Stamp();
        // The root class lists both its own requests and those of its child class.
        int root = Browse.RootClass("求" + s), child = Browse.ChildClass("购" + s, root);
        // The buyer's user ID is taken from Browse.Shop, so the requester has contact values.
        var (_, buyer) = Browse.Shop("买家" + s, qq: "777888", ww: "wang" + s);
        Request(buyer, "杭州求购" + s, child, "浙江省杭州市");
        Request(buyer, "北京求购" + s, root, "北京市");
        // Class 0 is outside the root, so this request must not be listed.
        Request(buyer, "别类求购" + s, 0, "北京市");
        var site = new Site();
        // ClassID, ClassName, RequestTitle and ProductPlace come in the query. An empty
        // ProductPlace places no limit.
        var page = await site.GetAsync($"/Shop/Browse/browse_offer.aspx?ClassID={root}&ClassName={Uri.EscapeDataString("求" + s)}&RequestTitle={s}&ProductPlace=");
        Assert.Contains("共2件求购商品", page.Html);
        Assert.Contains("杭州求购" + s, page.Html);
        Assert.Contains("北京求购" + s, page.Html);
        Assert.DoesNotContain("别类求购" + s, page.Html);
        // The class link keeps the title and place query values.
        Assert.Contains($"ClassID={root}&RequestTitle={s}&ProductPlace=\">求{s}</a>", page.Html);
        Assert.Contains("src=\"http://wpa.qq.com/pa?p=1:777888:4\"", page.Html);
        Assert.Contains($"uid=wang{s}&amp;s=2", page.Html);
        // The requests have no image, so the show_nopic placeholder is shown.
        Assert.Contains("src=\"Images/show_nopic.gif\"", page.Html);

        // Choosing the province 浙江省 leaves only the Hangzhou request.
        var inZhejiang = await site.PostBackAsync(page.Html, new() { ["F_ProductPlace"] = "浙江省" }, "F_ProductPlace", "");
        Assert.Contains("共1件求购商品", inZhejiang.Html);
        Assert.DoesNotContain("北京求购" + s, inZhejiang.Html);

        // the class tree narrows to the child class picked
        var childOnly = await site.PostBackAsync(page.Html, null, "TreeView1", "sel|0_0");
        // Picking the child class in the tree keeps only its own request, and the links carry the
        // child's ClassID.
        Assert.Contains("共1件求购商品", childOnly.Html);
        Assert.Contains("杭州求购" + s, childOnly.Html);
        Assert.Contains($"ClassID={child}&", childOnly.Html);
    }

    [Fact]
    public async Task EmptyQueryValuesListEveryRequest()
    {
        string s = Browse.Stamp();
        var (_, buyer) = Browse.Shop("全买" + s);
        Request(buyer, "全部求购" + s, 0, "上海市");
        // All four query values are present but empty, which lists every request.
        var page = await new Site().GetAsync("/Shop/Browse/browse_offer.aspx?ClassID=&ClassName=&RequestTitle=&ProductPlace=");
        Assert.Contains("全部求购" + s, page.Html);
        // The empty ClassID becomes 0 in TxtClassID.
        Assert.Contains("value=\"0\" name=\"TxtClassID\"", page.Html);
    }
}
