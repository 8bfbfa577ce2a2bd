using System.Net;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The home page, the web service it creates, and the pages the site shows for a missing page, an error, no access and a success.</summary>
public class HomeTests
{
    /// <summary>
    /// The last eight digits of the tick count make each run's rows unique, so text searches never
    /// match rows left by earlier runs.
    /// </summary>
    static readonly string Stamp = DateTime.Now.Ticks.ToString()[^8..];

    static async Task<string> CallService(string method, params (string, string)[] form)
    {
        using var http = new HttpClient();
        var resp = await http.PostAsync(Site.Url + "/WebService.asmx/" + method,
            new FormUrlEncodedContent(form.Select(f => new KeyValuePair<string, string>(f.Item1, f.Item2))));
        Assert.Equal(HttpStatusCode.OK, resp.StatusCode);
        // Decoding turns entities in the answer back into characters, so the Chinese names and
        // quotes can be compared as written.
        return WebUtility.HtmlDecode(await resp.Content.ReadAsStringAsync());
    }

    /// <summary>The value a web method answered: the text of its one XML element ("" when empty).</summary>
    static string Result(string xml) => Regex.Match(xml, @"<(int|string) [^>]*?(/>|>([^<]*)</)").Groups[3].Value;

    /// <summary>A class row under the given parent (0 = root), with the parent path the code keeps.</summary>
    static int AddClass(string name, int parentId) => Convert.ToInt32(Db.Scalar(
        "insert into HLShop_Class(ClassName,ParentID,RootID,ParentPath) values(@n,@p,1000,coalesce((select ParentPath||','||ClassID from HLShop_Class where ClassID=@p),'0')) returning ClassID",
        ("n", name), ("p", parentId)));

    [Fact]
    public async Task HomePageShowsSettingsAnnouncementsAndBothArticleLists()
    {
        Db.Execute("insert into HL_Announce(AnnounceTitle,AnnounceContent) values(@t,'x')", ("t", "公告" + Stamp));
        Db.Execute("insert into HLShop_IndexArticle(ChannelID,ShortTitle) values(19,@t)", ("t", "资讯" + Stamp));
        Db.Execute("insert into HLShop_IndexArticle(ChannelID,ShortTitle) values(20,@t)", ("t", "行业" + Stamp));
        // an announcement whose end date has passed stays off the page
        Db.Execute("insert into HL_Announce(AnnounceTitle,AnnounceEnd) values(@t,getdate()-interval '2 day')", ("t", "过期" + Stamp));
        // Settings are read from the config row rather than written in here, so the test follows
        // whatever the site holds.
        string siteName = (string)Db.Scalar("select SiteName from HL_Config");
        string keywords = (string)Db.Scalar("select MetaKeywords from HL_Config");

        var page = await new Site().GetAsync("/index.aspx");

        Assert.Equal(200, page.Status);
        Assert.Matches("<title>\\s*" + siteName, page.Html);
        Assert.Contains($"name=\"keywords\" content=\"{keywords}\"", page.Html);
        Assert.Contains("公告" + Stamp, page.Html);
        Assert.DoesNotContain("过期" + Stamp, page.Html);
        // IndexOf gives -1 when the text is missing, so news > 0 also checks that the first
        // article is there; trade > news checks the order of the two lists.
        int news = page.Html.IndexOf("资讯" + Stamp), trade = page.Html.IndexOf("行业" + Stamp);
        Assert.True(news > 0 && trade > news, "module 19's article comes in the first list, module 20's in the second");
    }

    [Fact]
    public async Task ServiceFindsTheClothesRootClass()
    {
        // Several root rows may share this name, so the lowest ClassID is the one expected.
        int id = Convert.ToInt32(Db.Scalar("select ClassID from HLShop_Class where ParentID=0 and ClassName='服装服饰' order by ClassID limit 1"));
        Assert.Equal(id.ToString(), Result(await CallService("GetClothesParentClassID")));
    }

    [Fact]
    public async Task ServiceListsEveryDescendantOfAClassAndNoneOfALeaf()
    {
        // Each row keeps its parent's path plus the parent's id, e.g. root 501 gets '0', child 502
        // gets '0,501', leaf 503 gets '0,501,502'.
        int root = AddClass("根" + Stamp, 0), child = AddClass("子" + Stamp, root), leaf = AddClass("孙" + Stamp, child);

        string all = Result(await CallService("GetChildrenClassIDByParentID", ("parentid", root.ToString())));
        // Sorted so the test doesn't depend on the order the service lists the ids in.
        Assert.Equal(new[] { child, leaf }, all.Split(',').Select(int.Parse).OrderBy(x => x));
        // A class with no children gives an empty element, which Result reads as "".
        Assert.Equal("", Result(await CallService("GetChildrenClassIDByParentID", ("parentid", leaf.ToString()))));
    }

    [Fact]
    public async Task ServiceSearchGivesEachFoundClassWithItsPath()
    {
        int root = AddClass("服" + Stamp, 0), child = AddClass("裙" + Stamp, root);
        string json = await CallService("GetProductClassBySearch", ("ClassName", "裙" + Stamp));
        // Lowercasing and dropping the 'classid' key leave "'id','classname':'parent > child'"
        // whatever the keys' case, with the path joined by " > ".
        Assert.Contains($"'{child}','classname':'服{Stamp} > 裙{Stamp}'", json.ToLowerInvariant().Replace("'classid':", ""));
        // A search with hits returns a table1 key; one with no hits must not.
        Assert.DoesNotContain("table1", await CallService("GetProductClassBySearch", ("ClassName", "没有这个" + Stamp)));
    }

    [Fact]
    public async Task MissingPageShowsTheNotFoundPage()
    {
        var page = await new Site().GetAsync("/no-such-page-" + Stamp + ".aspx");
        Assert.Equal(404, page.Status);
        Assert.Contains("您访问的页面不存在", page.Html);
    }

    [Fact]
    public async Task AFailingRequestShowsTheErrorPageWithTheError()
    {
        using var http = new HttpClient();
        // A view state that isn't base64 makes the page fail on postback, which must show the
        // error page with a 500 status.
        var resp = await http.PostAsync(Site.Url + "/index.aspx", new FormUrlEncodedContent(new Dictionary<string, string> { ["__VIEWSTATE"] = "not*base64" }));
        string html = await resp.Content.ReadAsStringAsync();
        Assert.Equal(HttpStatusCode.InternalServerError, resp.StatusCode);
        Assert.Contains("页面出错了", html);
        // The exception's type name must appear as text directly inside the errorinfo div.
        Assert.Matches("<div id=\"errorinfo\">[^<]*Exception", html);
    }

    [Theory]
    [InlineData("/Error/NotAccess.aspx", "您没有访问此页面的权限")]
    [InlineData("/Sucess.aspx?productID=3", "操作成功")]
    public async Task MessagePagesShowTheirText(string path, string text)
    {
        var page = await new Site().GetAsync(path);
        Assert.Equal(200, page.Status);
        Assert.Contains(text, page.Html);
    }
}
