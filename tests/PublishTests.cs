/*
 * Exercises the site's publishing features end to end: administrators add, edit, list and delete
 * announcements, home-page articles, help topics, specials, regional ads and zone ads, and
 * visitors view them while read, hit, click and view counters change. Each test signs in through
 * SignedIn, drives pages with Site requests and postbacks, and then checks rows directly in the
 * database through the Publish helpers. Titles carry a Publish.Stamp suffix so repeated runs and
 * parallel tests do not collide. Tests that write files under the web folder or change shared
 * settings restore or delete them in finally blocks, and the promotion tests share one xUnit
 * collection.
 */
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Administrators publish announcements, home-page articles, help, specials and ads; visitors read and ads count.</summary>
public static class Publish
{
    /// <summary>
    /// Takes the first 8 of the 32 hex digits of a new Guid in "N" format, for example "3f2a9c1d",
    /// so each run's titles, keys and file names are distinct.
    /// </summary>
    public static string Stamp() => Guid.NewGuid().ToString("N")[..8];

    /// <summary>The site's folder on disk (tests run beside the site), for the files pages write that HTTP doesn't serve.</summary>
    public static readonly string WebRoot = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../web"));

    public static int Int(string sql, params (string, object)[] ps) => Convert.ToInt32(Db.Scalar(sql, ps));
    public static string Str(string sql, params (string, object)[] ps) => Convert.ToString(Db.Scalar(sql, ps));

    /// <summary>The postback name of the first link or button with that id after the text (a grid row's command).</summary>
    public static string RowCommand(string html, string after, string id)
        => Regex.Match(html[html.IndexOf(after)..], @"__doPostBack\(&#39;([^&]*\$" + id + @")&#39;").Groups[1].Value;

    /// <summary>
    /// Creates an active channel titled "频道" plus a stamp and returns its id; the fixed prefix is
    /// what the article page test later looks for.
    /// </summary>
    public static int NewChannel() => Int("insert into HLShop_Module(Title,IsActive,OrderID) values('频道'||@s,1,9) returning id", ("s", Stamp()));

    /// <summary>
    /// Inserts an article straight into the table with editor 'admin' and an empty long title;
    /// status 1 is approved and linkType 0 shows the content, while linkType 1 makes the page use
    /// linkUrl instead.
    /// </summary>
    public static int NewArticle(int channel, string title, int status = 1, int linkType = 0, string content = "<p>正文</p>", string linkUrl = "")
        => Int("insert into HLShop_IndexArticle(ChannelID,ShortTitle,LongTitle,ArticleContent,Status,LinkType,LinkUrl,Editor) values(@c,@t,'',@b,@s,@l,@u,'admin') returning ArticleID",
            ("c", channel), ("t", title), ("b", content), ("s", status), ("l", linkType), ("u", linkUrl));
}

public class AnnouncementTests
{
    [Fact]
    public async Task AdministratorAddsAnAnnouncementThatVisitorsRead()
    {
        string title = "公告" + Publish.Stamp();
        // Posts the add form through Button1 with an end date far in the future, so the
        // announcement is still current when the visitor reads it.
        var page = await SignedIn.Admin().PostBackAsync("/SeltaRa/Admin_AddAnnounce.aspx", new()
        {
            ["txtTitle"] = title, ["droptype"] = "1", ["dropImportant"] = "1", ["txtcontent"] = "<p>正文" + title + "</p>",
            ["txtBeginDate"] = "2020-01-01", ["txtEndDate"] = "2099-12-31"
        }, "Button1");

        // "添加成功" is the page's success message; the row is then found by its unique stamped title.
        Assert.Contains("添加成功", page.Html);
        int id = Publish.Int("select AnnounceID from HL_Announce where AnnounceTitle=@t", ("t", title));
        // Type, importance and end date come from the form, and the owner comes back as "admin",
        // the signed-in administrator; to_char fixes the date format so the string compare is
        // exact.
        Assert.Equal("admin 1 1 2099-12-31", Publish.Str("select AnnounceOwner||' '||AnnounceType||' '||AnnounceImportant||' '||to_char(AnnounceEnd,'YYYY-MM-DD') from HL_Announce where AnnounceID=@i", ("i", id)));

        var show = await new Site().GetAsync("/ShowAnnounce.aspx?id=" + id);
        Assert.Contains(title, show.Html);
        Assert.Contains("<p>正文" + title + "</p>", show.Html);
        // A new row starts at zero reads and the anonymous view above is the only one, so the
        // counter must read exactly 1.
        Assert.Equal(1, Publish.Int("select AnnounceReadCount from HL_Announce where AnnounceID=@i", ("i", id)));
    }

    [Fact]
    public async Task EditFormShowsTheStoredTypeAndImportanceAndSavesChanges()
    {
        string title = "改公告" + Publish.Stamp();
        // The row is seeded with type 2 and importance 1 so the edit form must preselect those
        // options instead of the first ones.
        int id = Publish.Int("insert into HL_Announce(AnnounceTitle,AnnounceContent,AnnounceType,AnnounceImportant,AnnounceEnd) values(@t,'x',2,1,'2099-01-01') returning AnnounceID", ("t", title));
        var admin = SignedIn.Admin();
        var form = await admin.GetAsync("/SeltaRa/Admin_AddAnnounce.aspx?AnnounceID=" + id);
        Assert.Matches("<option selected=\"selected\" value=\"2\">会员公告", form.Html);
        Assert.Matches("<option selected=\"selected\" value=\"1\">重要", form.Html);

        // Posts back from the loaded form, so fields not listed keep their shown values: only the
        // title and type change, and importance stays 1, giving "<title>新 0 1".
        var saved = await admin.PostBackAsync(form.Html, new() { ["txtTitle"] = title + "新", ["droptype"] = "0" }, "Button2");
        Assert.Contains("修改成功", saved.Html);
        Assert.Equal(title + "新 0 1", Publish.Str("select AnnounceTitle||' '||AnnounceType||' '||AnnounceImportant from HL_Announce where AnnounceID=@i", ("i", id)));

        // a date that can't be read is refused
        var bad = await admin.PostBackAsync("/SeltaRa/Admin_AddAnnounce.aspx?AnnounceID=" + id, new() { ["txtEndDate"] = "明天" }, "Button2");
        // An end date that cannot be parsed, here a word rather than a date, must produce the
        // date-format error message.
        Assert.Contains("日期格式不正确", bad.Html);
    }

    [Fact]
    public async Task ListShowsTypesInWordsWritesTheHomePageScriptAndDeletes()
    {
        string title = "首页公告" + Publish.Stamp();
        // Type 0 and importance 1 are chosen so the list must render them as the words 首页公告 and 重要
        // in adjacent cells.
        Db.Execute("insert into HL_Announce(AnnounceTitle,AnnounceContent,AnnounceType,AnnounceImportant,AnnounceEnd) values(@t,'<p>x</p>',0,1,'2099-01-01')", ("t", title));
        var admin = SignedIn.Admin();
        var list = await admin.GetAsync("/SeltaRa/Admin_Announce.aspx");
        Assert.Matches(title + "</td><td>首页公告</td><td>重要</td>", list.Html);
        // The list embeds the home-page announcement script, which the updateJs action
        // regenerates.
        Assert.Contains("src='/UploadFile/announce.js'", list.Html);

        var js = await admin.GetAsync("/SeltaRa/Admin_Announce.aspx?action=updateJs");
        Assert.Contains("操作成功", js.Html);
        byte[] script = await admin.Http.GetByteArrayAsync("/UploadFile/announce.js");
        // The script file is served as raw bytes in gb2312, so it is decoded with that encoding
        // before the title is searched for.
        Assert.Contains(title, Encoding.GetEncoding("gb2312").GetString(script));

        // Fires the delete link of the row that follows the title; the reply must no longer list
        // it and the row must be gone.
        var deleted = await admin.PostBackAsync(list.Html, null, Publish.RowCommand(list.Html, title, "DeleteButton"), "");
        Assert.DoesNotContain(title, deleted.Html);
        Assert.Equal(0, Publish.Int("select count(*) from HL_Announce where AnnounceTitle=@t", ("t", title)));
    }

    [Fact]
    public async Task VisitorsSeeExpiredAnnouncementsAsSuchAndNothingForUnknownOnes()
    {
        // The end date lies one day in the past, so the page must show the expiry notice and hide
        // the stored content.
        int id = Publish.Int("insert into HL_Announce(AnnounceTitle,AnnounceContent,AnnounceEnd) values('旧公告','秘密内容',getdate()-interval '1 day') returning AnnounceID");
        var page = await new Site().GetAsync("/ShowAnnounce.aspx?id=" + id);
        Assert.Contains("该公告已过期！", page.Html);
        Assert.DoesNotContain("秘密内容", page.Html);

        // An id with no row gives the not-found message rather than an error page.
        Assert.Contains("没有找到相关数据", (await new Site().GetAsync("/ShowAnnounce.aspx?id=999999")).Html);
    }
}

public class ArticleTests
{
    /// <summary>
    /// The bytes uploaded as pic.gif, which must come back unchanged from the stored path.
    /// </summary>
    static readonly byte[] Gif = Convert.FromBase64String("R0lGODlhAQABAIAAAP///wAAACwAAAAAAQABAAACAkQBADs=");

    [Fact]
    public async Task AdministratorAddsAnArticleWithAPictureThatVisitorsRead()
    {
        int channel = Publish.NewChannel();
        string title = "文章" + Publish.Stamp();
        var admin = SignedIn.Admin();
        // A multipart post of the add form with AddArticle as the button; the file field carries
        // the picture, and ModuleID picks the channel.
        var page = await admin.PostMultipartAsync("/SeltaRa/Admin_ShopIndexArticleAdd.aspx?ModuleID=" + channel, new()
        {
            ["Add_ShortTitle"] = title, ["Add_ArticleType"] = "IMG", ["Add_Hits"] = "5", ["Add_InputTime"] = "2024-05-01 10:00:00",
            ["txtContent"] = "<p>正文" + title + "</p>"
        }, "AddArticle", new() { ["Add_FileUpload"] = ("pic.gif", Gif) });

        Assert.Contains("添加成功", page.Html);
        int id = Publish.Int("select ArticleID from HLShop_IndexArticle where ShortTitle=@t", ("t", title));
        // Channel, type and hits come from the form; the editor, a Validay of 7 and a Status of 1
        // are filled by the page because the form does not send them.
        Assert.Equal($"{channel} IMG 5 admin 7 1", Publish.Str("select ChannelID||' '||ArticleType||' '||Hits||' '||Editor||' '||Validay||' '||Status from HLShop_IndexArticle where ArticleID=@i", ("i", id)));
        string pic = Publish.Str("select UploadPicUrl from HLShop_IndexArticle where ArticleID=@i", ("i", id));
        // The stored path is a numbered folder of 5 or 6 digits and a numeric file name that keeps
        // the .gif extension.
        Assert.Matches(@"^/Shop/UploadFile/IndexArticle/\d{5,6}/\d+\.gif$", pic);
        Assert.Equal(Gif, await admin.Http.GetByteArrayAsync(pic));

        var show = await new Site().GetAsync("/ShowArticle.aspx?id=" + id);
        Assert.Contains("<p>正文" + title + "</p>", show.Html);
        Assert.Contains("频道", show.Html);
        // The article was saved with 5 hits and one visitor view raises it to 6.
        Assert.Equal(6, Publish.Int("select Hits from HLShop_IndexArticle where ArticleID=@i", ("i", id)));
    }

    [Fact]
    public async Task UploadWithoutExtensionIsRefused()
    {
        string title = "无后缀" + Publish.Stamp();
        var page = await SignedIn.Admin().PostMultipartAsync("/SeltaRa/Admin_ShopIndexArticleAdd.aspx", new()
        {
            ["Add_ShortTitle"] = title, ["Add_Hits"] = "0", ["Add_InputTime"] = "2024-05-01"
        }, "AddArticle", new() { ["Add_FileUpload"] = ("picture", Gif) });
        // A file name without a dot has no extension to check, so the upload is refused and no
        // article row may be written.
        Assert.Contains("上传文件格式错误", page.Html);
        Assert.Equal(0, Publish.Int("select count(*) from HLShop_IndexArticle where ShortTitle=@t", ("t", title)));
    }

    [Fact]
    public async Task EditSavesTheArticleAndTheArticleTemplateSetting()
    {
        int id = Publish.NewArticle(Publish.NewChannel(), "旧标题" + Publish.Stamp());
        // Saving an article's template also rewrites the site config file, so its text is kept
        // here and written back in finally whatever the asserts do.
        string config = Path.Combine(Publish.WebRoot, "App_Data", "SiteConfig.config");
        string before = File.ReadAllText(config);
        var admin = SignedIn.Admin();
        try
        {
            // Edit mode is chosen by Action=Edit and ArticleID; Edit_Status 0 takes the article
            // back to awaiting review.
            var page = await admin.PostMultipartAsync("/SeltaRa/Admin_ShopIndexArticleAdd.aspx?Action=Edit&ArticleID=" + id,
                new() { ["Edit_ShortTitle"] = "新标题", ["Edit_Status"] = "0", ["Edit_TemplatePath"] = "Article2.html" }, "EditArticle", new());
            Assert.Contains("修改成功", page.Html);
            Assert.Equal("新标题 0 Article2.html", Publish.Str("select ShortTitle||' '||Status||' '||TemplatePath from HLShop_IndexArticle where ArticleID=@i", ("i", id)));
            // Checks that the template setting reached the config file as an Article element, not
            // only the database row.
            Assert.Contains("<Article>Article2.html</Article>", File.ReadAllText(config));
        }
        finally
        {
            File.WriteAllText(config, before);
        }
        // Runs after the config has been restored; Edit without an ArticleID must answer with the
        // parameter error.
        Assert.Contains("参数错误", (await admin.GetAsync("/SeltaRa/Admin_ShopIndexArticleAdd.aspx?Action=Edit")).Html);
    }

    [Fact]
    public async Task ListFiltersByChannelAndRunsActionsOnTickedArticles()
    {
        int channel = Publish.NewChannel();
        string s = Publish.Stamp();
        // Both articles start unapproved (status 0) so the list shows them as awaiting review and
        // the approve button has work to do.
        int a = Publish.NewArticle(channel, "甲" + s, status: 0), b = Publish.NewArticle(channel, "乙" + s, status: 0);
        var admin = SignedIn.Admin();
        var list = await admin.GetAsync("/SeltaRa/Admin_ShopIndexArticle.aspx?QuickSearch=" + channel);
        Assert.Contains("甲" + s, list.Html);
        Assert.Contains("待审核", list.Html);
        // QuickSearch limits the list to the new channel, so a title from another channel must not
        // appear.
        Assert.DoesNotContain("商城春季促销活动开始", list.Html);
        Assert.Contains("/ShowArticle.aspx?id=" + a, list.Html);

        // chk_select carries the ticked ids comma-joined; each postback starts from the first list
        // page, so both actions use the same form state.
        await admin.PostBackAsync(list.Html, new() { ["chk_select"] = $"{a},{b}" }, "BtnPass");
        await admin.PostBackAsync(list.Html, new() { ["chk_select"] = a.ToString() }, "BtnOnTop");
        // a was approved and pinned, giving "1 1"; b was approved only, giving "1 0".
        Assert.Equal("1 1", Publish.Str("select Status||' '||OnTop from HLShop_IndexArticle where ArticleID=@i", ("i", a)));
        Assert.Equal("1 0", Publish.Str("select Status||' '||OnTop from HLShop_IndexArticle where ArticleID=@i", ("i", b)));

        // Att=ontop narrows the channel list to pinned articles, so only a appears.
        var top = await admin.GetAsync($"/SeltaRa/Admin_ShopIndexArticle.aspx?QuickSearch={channel}&Att=ontop");
        Assert.Contains("甲" + s, top.Html);
        Assert.DoesNotContain("乙" + s, top.Html);

        // nothing ticked: the list comes back unchanged
        var same = await admin.PostBackAsync(list.Html, null, "BtnDelete");
        Assert.Contains("乙" + s, same.Html);
        await admin.PostBackAsync(list.Html, new() { ["chk_select"] = b.ToString() }, "BtnDelete");
        // Only b was deleted, so exactly one of the two articles remains in the channel.
        Assert.Equal(1, Publish.Int("select count(*) from HLShop_IndexArticle where ChannelID=@c", ("c", channel)));
    }

    [Fact]
    public async Task VisitorsSeeUnapprovedNoticeFollowLinksAndNothingForMissingArticles()
    {
        int channel = Publish.NewChannel();
        // Status 0 means unapproved, so visitors get the notice and never the body text.
        int waiting = Publish.NewArticle(channel, "待审" + Publish.Stamp(), status: 0, content: "<p>未审正文</p>");
        var page = await new Site().GetAsync("/ShowArticle.aspx?id=" + waiting);
        Assert.Contains("该文章已过期或尚未通过审核！", page.Html);
        Assert.DoesNotContain("未审正文", page.Html);

        int next = Publish.NewArticle(channel, "下一篇文章" + Publish.Stamp());
        // After another article is added to the same channel, the unapproved article's page links
        // to it as the next article.
        Assert.Contains("ShowArticle.aspx?id=" + next, (await new Site().GetAsync("/ShowArticle.aspx?id=" + waiting)).Html);

        int link = Publish.NewArticle(channel, "外链", linkType: 1, content: "", linkUrl: "/index.aspx");
        // A link-type article answers with a redirect; the no-redirect request lets the test read
        // the Location header.
        var go = await new Site().GetNoRedirectAsync("/ShowArticle.aspx?id=" + link);
        Assert.Equal("/index.aspx", go.Location?.OriginalString);

        // Link type 1 with no link URL and no content has nothing to show, so it gives the same
        // not-found message as an unknown id.
        int empty = Publish.NewArticle(channel, "空外链", linkType: 1, content: "");
        Assert.Contains("没有找到相关数据", (await new Site().GetAsync("/ShowArticle.aspx?id=" + empty)).Html);
        Assert.Contains("没有找到相关数据", (await new Site().GetAsync("/ShowArticle.aspx?id=999999")).Html);
    }
}

public class HelpTests
{
    [Fact]
    public async Task SuperAdministratorAddsEditsAndDeletesAHelpTopic()
    {
        // The help key is "t" plus a stamp, unique per run, and the later steps find the topic's
        // row by it.
        string key = "t" + Publish.Stamp();
        var admin = SignedIn.Admin();
        // action=add opens the add form; TxtSys is the topic's key, and the title and text carry
        // the key so they can be found in the list.
        var added = await admin.PostBackAsync("/SeltaRa/Admin_HelpManage.aspx?action=add",
            new() { ["TxtSys"] = key, ["TxtTitle"] = "标题" + key, ["TxtInfo"] = "内容" + key }, "BtnAdd");
        Assert.Contains("操作成功", added.Html);
        Assert.Contains("标题" + key, (await admin.GetAsync("/SeltaRa/Admin_HelpManage.aspx")).Html);

        // The key in the sys parameter picks the topic to edit; only the title changes.
        var saved = await admin.PostBackAsync("/SeltaRa/Admin_HelpManage.aspx?sys=" + key, new() { ["TxtTitle"] = "新标题" + key }, "BtnSave");
        Assert.Contains("操作成功", saved.Html);
        var list = await admin.GetAsync("/SeltaRa/Admin_HelpManage.aspx");
        Assert.Contains("新标题" + key, list.Html);

        // Deletes through the row command found after the key; afterwards the key must be absent
        // from the whole list page.
        await admin.PostBackAsync(list.Html, null, Publish.RowCommand(list.Html, key, "DelButton"), "");
        Assert.DoesNotContain(key, (await admin.GetAsync("/SeltaRa/Admin_HelpManage.aspx")).Html);
    }

    [Fact]
    public async Task AddingRefusesAnEmptyFieldAndAKeyInUse()
    {
        var admin = SignedIn.Admin();
        // An empty key and, in the next post, empty text each produce their own alert, checked
        // separately.
        var empty = await admin.PostBackAsync("/SeltaRa/Admin_HelpManage.aspx?action=add", new() { ["TxtSys"] = "", ["TxtTitle"] = "x", ["TxtInfo"] = "y" }, "BtnAdd");
        Assert.Contains("alert('系统标记不能为空！')", empty.Html);
        var noText = await admin.PostBackAsync("/SeltaRa/Admin_HelpManage.aspx?action=add", new() { ["TxtSys"] = "z", ["TxtTitle"] = "x", ["TxtInfo"] = "" }, "BtnAdd");
        Assert.Contains("alert('内容不能为空！')", noText.Html);
        // "buy" is a key the site already holds, so adding it again must be refused as a
        // duplicate.
        var twice = await admin.PostBackAsync("/SeltaRa/Admin_HelpManage.aspx?action=add", new() { ["TxtSys"] = "buy", ["TxtTitle"] = "x", ["TxtInfo"] = "y" }, "BtnAdd");
        Assert.Contains("系统标记重复！", twice.Html);
    }
}

public class SpecialTests
{
    [Fact]
    public async Task AdministratorAddsEditsAndDeletesASpecial()
    {
        string s = Publish.Stamp();
        var admin = SignedIn.Admin();
        // tag=add opens the add form; the checkbox value "on" marks the special as elite.
        var added = await admin.PostBackAsync("/SeltaRa/Admin_Special.aspx?tag=add", new()
        {
            ["SpecialName"] = "专题" + s, ["SpecialDir"] = "dir" + s, ["RBTOpenType"] = "1", ["MaxPerPage"] = "15", ["Tips"] = "提示", ["CBIsElite"] = "on"
        }, "Butadd");
        Assert.Contains("添加成功", added.Html);
        int id = Publish.Int("select SpecialID from HL_Special where SpecialDir=@d", ("d", "dir" + s));
        // OpenType, MaxPerPage and IsElite come from the form; IsVisible 1 and SkinID -1 are the
        // values the page stores when those fields are not posted.
        Assert.Equal("1 15 1 1 -1", Publish.Str("select OpenType||' '||MaxPerPage||' '||IsElite||' '||IsVisible||' '||SkinID from HL_Special where SpecialID=@i", ("i", id)));

        var form = await admin.GetAsync($"/SeltaRa/Admin_Special.aspx?tag=edit&SpecialID={id}");
        // The Replace puts the attributes in one order first, so the match works whichever order
        // the checkbox is rendered with.
        Assert.Matches("id=\"CBIsElite\" type=\"checkbox\" name=\"CBIsElite\" checked", form.Html.Replace("type=\"checkbox\" id=\"CBIsElite\"", "id=\"CBIsElite\" type=\"checkbox\""));
        // Posts from the loaded edit form so every other field keeps its stored value and only the
        // name changes.
        var saved = await admin.PostBackAsync(form.Html, new() { ["SpecialName"] = "改专题" + s }, "ButUpdate");
        Assert.Contains("修改成功", saved.Html);
        Assert.Equal("改专题" + s, Publish.Str("select SpecialName from HL_Special where SpecialID=@i", ("i", id)));

        var list = await admin.GetAsync("/SeltaRa/Admin_Special.aspx");
        await admin.PostBackAsync(list.Html, null, Publish.RowCommand(list.Html, "改专题" + s, "deleteBut"), "");
        Assert.Equal(0, Publish.Int("select count(*) from HL_Special where SpecialID=@i", ("i", id)));
    }

    [Fact]
    public async Task SavingRefusesAnEmptyOrTakenDirectoryAndATakenName()
    {
        var admin = SignedIn.Admin();
        // Posts the add form with only a name and directory so each call checks one validation
        // rule.
        async Task<string> Add(string name, string dir) => (await admin.PostBackAsync("/SeltaRa/Admin_Special.aspx?tag=add",
            new() { ["SpecialName"] = name, ["SpecialDir"] = dir }, "Butadd")).Html;
        Assert.Contains("专题目录不能为空！", await Add("名" + Publish.Stamp(), ""));
        // "spring" is a directory an existing special already uses, and the next call reuses an
        // existing special's name with a fresh directory.
        Assert.Contains("专题目录已经存在！", await Add("名" + Publish.Stamp(), "spring"));
        Assert.Contains("专题名称已经存在！", await Add("春季促销专题", "d" + Publish.Stamp()));
    }

    [Fact]
    public async Task StaticPageNeedsAnExistingSpecialAndSavesItsPublicPage()
    {
        var admin = SignedIn.Admin();
        // Without SpecialID the page names the missing parameter; with an unknown id it gives the
        // not-found message.
        Assert.Contains("缺少参数：SpecialID", (await admin.GetAsync("/SeltaRa/Admin_Special.aspx?CreateHtml=1")).Html);
        Assert.Contains("没有找到相关数据", (await admin.GetAsync("/SeltaRa/Admin_Special.aspx?CreateHtml=1&SpecialID=999999")).Html);
        // the special's public page (Specail.aspx under the SiteSpecialDir setting) is fetched over HTTP and saved as <SpecialDir>.html
        string file = Path.Combine(Publish.WebRoot, "spring.html");
        try
        {
            // Finds the special whose directory is spring and asks the page to write its static
            // copy, which must be deleted afterwards.
            var page = await admin.GetAsync("/SeltaRa/Admin_Special.aspx?CreateHtml=1&SpecialID=" + Publish.Int("select SpecialID from HL_Special where SpecialDir='spring'"));
            Assert.Contains("生成静态页成功：spring.html", page.Html);
            Assert.Contains("class=\"special-head\"", File.ReadAllText(file));
        }
        finally { File.Delete(file); }
    }
}

public class RegionalAdTests
{
    [Fact]
    public async Task AdministratorAddsAProvinceAdAndFindsItInTheList()
    {
        string name = "地区广告" + Publish.Stamp();
        var admin = SignedIn.Admin();
        // act=add with a province but no level choice; the success page asks whether to add
        // another.
        var page = await admin.PostBackAsync("/SeltaRa/CM_Ad_Update.aspx?act=add", new()
        {
            ["txtAdName"] = name, ["ddlLocation"] = "首页右侧", ["ddlAddProvince"] = "广东省", ["txtBeginTime"] = "2024-01-01",
            ["TxtEndTime"] = "2099-01-01", ["ImgUrlAdd"] = "/AD/Images/banner.gif", ["txtIntroduce"] = "介绍"
        }, "ButAdd");
        Assert.Contains("是否继续添加？", page.Html);
        // City and Area are stored empty, so the joined string holds three spaces in a row: "广东省",
        // space, empty city, space, empty area, space, then Enabled 1.
        Assert.Equal("首页右侧 广东省   1 /AD/Images/banner.gif", Publish.Str(
            "select AdLocation||' '||Province||' '||City||' '||Area||' '||Enabled||' '||ImgPath from CM_Advertisement where AdName=@n", ("n", name)));

        // Searching by the unique name must find it and leave out an ad whose name does not match.
        var list = await admin.PostBackAsync("/SeltaRa/CM_Ad_Manage.aspx", new() { ["txtAdName"] = name }, "btnSearch");
        Assert.Contains(name, list.Html);
        Assert.DoesNotContain("北京地区推荐", list.Html);
    }

    [Fact]
    public async Task AddingChecksTheRegionForTheLevelAndTheName()
    {
        var admin = SignedIn.Admin();
        var form = await admin.GetAsync("/SeltaRa/CM_Ad_Update.aspx?act=add");
        // Level 2 in rblAddArea asks for a city, and none is chosen, so the page alerts and saves
        // nothing.
        var noCity = await admin.PostBackAsync(form.Html, new() { ["txtAdName"] = "无城市", ["rblAddArea"] = "2", ["ddlAddProvince"] = "广东省" }, "ButAdd");
        Assert.Contains("alert('请选择城市！')", noCity.Html);
        var noName = await admin.PostBackAsync(form.Html, new() { ["txtAdName"] = "", ["ddlAddProvince"] = "广东省" }, "ButAdd");
        Assert.Contains("请填写广告名称！", noName.Html);
        // Neither refused attempt may leave a row, checked for both names at once.
        Assert.Equal(0, Publish.Int("select count(*) from CM_Advertisement where AdName in ('无城市','')"));
    }

    [Fact]
    public async Task EditingBackToProvinceLevelDropsTheCityAndChecksTheDates()
    {
        string name = "城市广告" + Publish.Stamp();
        // The ad is seeded with a city so the edit form opens at level 2.
        int id = Publish.Int("insert into CM_Advertisement(AdName,AdLocation,Province,City,BeginTime,EndTime,ImgPath,Enabled) values(@n,'首页横幅','广东省','广州市','2024-01-01','2099-01-01','/a.gif',1) returning AdID", ("n", name));
        var admin = SignedIn.Admin();
        var form = await admin.GetAsync("/SeltaRa/CM_Ad_Update.aspx?adid=" + id);
        // The pattern accepts either attribute order for the checked level-2 option.
        Assert.Matches("checked=\"checked\" value=\"2\"|value=\"2\" checked=\"checked\"", form.Html);

        // A begin date later than the end date must be refused with an alert.
        var wrong = await admin.PostBackAsync(form.Html, new() { ["UtxtBeginDate"] = "2030-01-01", ["UtxtEndDate"] = "2029-01-01" }, "BtnUpdate");
        Assert.Contains("alert('开始时间不能大于结束时间！')", wrong.Html);

        // Switching back to level 1 (province) must clear the city, leaving "<name>改 广东省 " with a
        // trailing space where the empty city joins.
        var saved = await admin.PostBackAsync(form.Html, new() { ["rblUpdateArea"] = "1", ["UtxtAdName"] = name + "改" }, "BtnUpdate");
        Assert.Contains("是否继续修改？", saved.Html);
        Assert.Equal(name + "改 广东省 ", Publish.Str("select AdName||' '||Province||' '||City from CM_Advertisement where AdID=@i", ("i", id)));
    }

    [Fact]
    public async Task TickedAdsAreSwitchedOffOnAndDeleted()
    {
        string name = "勾选广告" + Publish.Stamp();
        int id = Publish.Int("insert into CM_Advertisement(AdName,AdLocation,Province,Enabled) values(@n,'首页横幅','浙江省',1) returning AdID", ("n", name));
        var admin = SignedIn.Admin();
        var list = await admin.GetAsync("/SeltaRa/CM_Ad_Manage.aspx");
        // Takes the first row checkbox name on the page, such as GridView1$ctl02$CheckBox1.
        string box = Regex.Match(list.Html, @"name=""(GridView1\$ctl\d+\$CheckBox1)""").Groups[1].Value;   // the newest ad comes first
        // Checks that the new ad's name is on the page no later than 600 characters after that
        // checkbox, so the box belongs to this ad; Substring throws if fewer than 600 characters
        // follow the box.
        Assert.Contains(name, list.Html[..list.Html.IndexOf(box)] + list.Html.Substring(list.Html.IndexOf(box), 600));

        // Button2 switches the ticked ads off and Button1 switches them on again, both posted from
        // the same list page.
        await admin.PostBackAsync(list.Html, new() { [box] = "on" }, "Button2");
        Assert.Equal(0, Publish.Int("select Enabled from CM_Advertisement where AdID=@i", ("i", id)));
        await admin.PostBackAsync(list.Html, new() { [box] = "on" }, "Button1");
        Assert.Equal(1, Publish.Int("select Enabled from CM_Advertisement where AdID=@i", ("i", id)));

        // Button3 with nothing ticked only alerts; the row itself is then removed through its
        // delete link.
        var none = await admin.PostBackAsync(list.Html, null, "Button3");
        Assert.Contains("alert('请选择删除的数据！')", none.Html);
        await admin.PostBackAsync(list.Html, null, Publish.RowCommand(list.Html, name, "DelButton"), "");
        Assert.Equal(0, Publish.Int("select count(*) from CM_Advertisement where AdID=@i", ("i", id)));
    }
}

public class AdTests
{
    /// <summary>A zone with its own script AD/test_*.js on disk, and an ad in it; removed again by the caller.</summary>
    static (int zone, int ad, string file) NewZoneAndAd(string name, int clicks = 0, int views = 0)
    {
        string js = "test_" + Publish.Stamp() + ".js";
        int zone = Publish.Int("insert into HL_ADZone(ZoneName,ZoneJsName) values('测试版位',@j) returning ZoneID", ("j", js));
        File.WriteAllText(Path.Combine(Publish.WebRoot, "AD", js), $"var ZoneAD_{zone} = new ZoneAD({zone});\r\nZoneAD_{zone}.Show();\r\n");
        int ad = Publish.Int("insert into HL_AD(ZoneID,ADType,ADName,ImgUrl,LinkUrl,Clicks,Views,EndTime) values(@z,1,@n,'/AD/Images/banner.gif','/index.aspx',@c,@v,'2099-01-01') returning ADID",
            ("z", zone.ToString()), ("n", name), ("c", clicks), ("v", views));
        return (zone, ad, Path.Combine(Publish.WebRoot, "AD", js));
    }

    /// <summary>
    /// Finds the row whose hidden hfId field holds the ad's id and turns its prefix into that row's
    /// checkbox name: GridView1$ctl03$hfId with the ad's id gives GridView1$ctl03$CheckBox1. If no
    /// row matches, only "$CheckBox1" is returned.
    /// </summary>
    static string Box(string html, int ad) => Regex.Match(html, @"name=""(GridView1\$ctl\d+)\$hfId"" value=""" + ad + "\"").Groups[1].Value + "$CheckBox1";

    [Fact]
    public async Task ApprovingWritesTheAdIntoItsZoneScriptAndWithdrawingRemovesIt()
    {
        // The name contains a double quote so the script line must show it escaped as a backslash
        // and quote.
        string name = "审核\"广告" + Publish.Stamp();
        var (zone, ad, file) = NewZoneAndAd(name, clicks: 3, views: 8);
        // a second ad in the zone, whose name starts with the first one's
        int longer = Publish.Int("insert into HL_AD(ZoneID,ADType,ADName,ImgUrl,LinkUrl,EndTime) values(@z,1,@n,'/AD/Images/banner.gif','/index.aspx','2099-01-01') returning ADID",
            ("z", zone.ToString()), ("n", name + "乙"));
        // Builds the exact script line expected for a name, escaping quotes the same way.
        string Line(string n) => "objAD.ADName         = \"" + n.Replace("\"", "\\\"") + "\";";
        try
        {
            var admin = SignedIn.Admin();
            var list = await admin.GetAsync("/SeltaRa/Admin_ManageAd.aspx");
            // The ad was seeded with 3 clicks and 8 views, and 3 / 8 = 0.375 appears in the list
            // as 37.5%.
            Assert.Contains("37.5%", list.Html);
            Assert.Contains($"Admin_UpdateAdzone.aspx?UpdateZoneID={zone}\">测试版位</a>", list.Html);

            // The longer-named ad is approved first so its block is already in the script when the
            // first ad is added and later withdrawn.
            await admin.PostBackAsync(list.Html, new() { [Box(list.Html, longer)] = "on" }, "Button1");
            var passed = await admin.PostBackAsync(list.Html, new() { [Box(list.Html, ad)] = "on" }, "Button1");
            // Exactly one success message must appear for the one ticked ad.
            Assert.Single(Regex.Matches(passed.Html, "审核成功"));
            Assert.Equal(1, Publish.Int("select Passed from HL_AD where ADID=@a", ("a", ad)));
            string script = Encoding.GetEncoding("gb2312").GetString(await admin.Http.GetByteArrayAsync("/AD/" + Path.GetFileName(file)));
            Assert.Contains(Line(name), script);
            // The approved ad's block is placed before the Show call, which stays the last
            // statement of the script.
            Assert.EndsWith($"ZoneAD_{zone}.Show();", script.TrimEnd());

            await admin.PostBackAsync(list.Html, new() { [Box(list.Html, ad)] = "on" }, "Button2");
            Assert.Equal(0, Publish.Int("select Passed from HL_AD where ADID=@a", ("a", ad)));
            // After withdrawal the script is read from disk; the first ad's line must be gone
            // while the ad whose name starts with the same text keeps its line.
            script = Encoding.GetEncoding("gb2312").GetString(File.ReadAllBytes(file));
            Assert.DoesNotContain(Line(name), script);
            Assert.Contains(Line(name + "乙"), script);
        }
        finally
        {
            File.Delete(file);
        }
    }

    [Fact]
    public async Task DeletingRemovesTickedAdsAndASingleAd()
    {
        string s = Publish.Stamp();
        var one = NewZoneAndAd("删甲" + s);
        var two = NewZoneAndAd("删乙" + s);
        try
        {
            // the first ad's block in its zone script lost its end marker: the script keeps the rest
            File.AppendAllText(one.file, "//-----------------------开始删甲" + s + "\r\n", Encoding.GetEncoding("gb2312"));
            var admin = SignedIn.Admin();
            var list = await admin.GetAsync("/SeltaRa/Admin_ManageAd.aspx");
            // Button3 deletes the ticked ads; the second ad is then removed through its own row
            // link on a freshly loaded list.
            var done = await admin.PostBackAsync(list.Html, new() { [Box(list.Html, one.ad)] = "on" }, "Button3");
            Assert.Contains("删除成功", done.Html);
            Assert.Equal(0, Publish.Int("select count(*) from HL_AD where ADID=@a", ("a", one.ad)));
            Assert.Contains($"ZoneAD_{one.zone}.Show();", Encoding.GetEncoding("gb2312").GetString(File.ReadAllBytes(one.file)));

            list = await admin.GetAsync("/SeltaRa/Admin_ManageAd.aspx");
            await admin.PostBackAsync(list.Html, null, Publish.RowCommand(list.Html, "删乙" + s, "DelButton"), "");
            Assert.Equal(0, Publish.Int("select count(*) from HL_AD where ADID=@a", ("a", two.ad)));
        }
        finally
        {
            File.Delete(one.file);
            File.Delete(two.file);
        }
    }

    [Fact]
    public async Task ZoneScriptsAreListedEditedAndKeptInsideTheAdFolder()
    {
        var (_, _, file) = NewZoneAndAd("脚本" + Publish.Stamp());
        try
        {
            var admin = SignedIn.Admin();
            var list = await admin.GetAsync("/SeltaRa/Admin_ManageJs.aspx");
            // The list shows each template with a number and a link whose ZoneType names the file
            // under ADTemplate.
            Assert.Matches(@"横幅</td><td>\d+</td><td><a href=""Admin_ManageJs.aspx\?ZoneType=ADTemplate/Template_Banner.js"">", list.Html);

            var form = await admin.GetAsync("/SeltaRa/Admin_ManageJs.aspx?ZoneType=" + Path.GetFileName(file));
            Assert.Contains("new ZoneAD(", form.Html);
            // Saving replaces the whole script with the posted code and returns to the template
            // list.
            var saved = await admin.PostBackAsync(form.Html, new() { ["TxtCode"] = "document.write('<b>新代码</b>');" }, "Button2");
            Assert.Contains("广告版位模板", saved.Html);
            // The file must hold exactly the posted code once surrounding whitespace is trimmed.
            Assert.Equal("document.write('<b>新代码</b>');", Encoding.GetEncoding("gb2312").GetString(File.ReadAllBytes(file)).Trim());

            // A ZoneType that climbs out of the AD folder must not open the editor; the page shows
            // the template list instead.
            var outside = await admin.GetAsync("/SeltaRa/Admin_ManageJs.aspx?ZoneType=../web.config");
            Assert.DoesNotContain("TxtCode", outside.Html);
            Assert.Contains("广告版位模板", outside.Html);
        }
        finally
        {
            File.Delete(file);
        }
    }

    [Fact]
    public async Task VisitorsClicksAndViewsAreCounted()
    {
        var (_, ad, file) = NewZoneAndAd("计数" + Publish.Stamp());
        // The zone script is not needed for counting, so it is removed at once.
        File.Delete(file);
        var visitor = new Site();
        // A click redirects to the ad's link URL and adds one click; the two view requests add two
        // views, giving "1 2" from the zero counts the helper seeded.
        var click = await visitor.GetNoRedirectAsync($"/IMS/ad/ADCount.aspx?Action=Click&ADID={ad}");
        Assert.Equal("/index.aspx", click.Location?.OriginalString);
        await visitor.GetAsync($"/IMS/ad/ADCount.aspx?Action=View&ADID={ad}");
        await visitor.GetAsync($"/IMS/ad/ADCount.aspx?Action=View&ADID={ad}");
        Assert.Equal("1 2", Publish.Str("select Clicks||' '||Views from HL_AD where ADID=@a", ("a", ad)));

        Db.Execute("update HL_AD set LinkUrl='' where ADID=@a", ("a", ad));
        // With the link URL emptied, a click has nowhere to go and shows a message instead of
        // redirecting.
        Assert.Contains("没有连接地址", (await visitor.GetAsync($"/IMS/ad/ADCount.aspx?Action=Click&ADID={ad}")).Html);
    }

    [Fact]
    public async Task AdsAreShownByTypeAndZonesPreviewed()
    {
        var (_, ad, file) = NewZoneAndAd("展示" + Publish.Stamp());
        File.Delete(file);
        var visitor = new Site();
        // ADType 1 renders an img tag named and id'd after the ad; type 4 returns the stored code
        // as it is, type 5 an iframe, and an unknown id an empty page.
        Assert.Contains($"<img name='AD_{ad}' id='AD_{ad}' src='/AD/Images/banner.gif'", (await visitor.GetAsync("/IMS/ad/ADShow.aspx?ADID=" + ad)).Html);
        Db.Execute("update HL_AD set ADType=4, ADIntro='<b>代码广告</b>' where ADID=@a", ("a", ad));
        Assert.Equal("<b>代码广告</b>", (await visitor.GetAsync("/IMS/ad/ADShow.aspx?ADID=" + ad)).Html.Trim());
        Db.Execute("update HL_AD set ADType=5, ADIntro='/index.aspx' where ADID=@a", ("a", ad));
        Assert.Contains("<iframe id='AD_" + ad + "'", (await visitor.GetAsync("/IMS/ad/ADShow.aspx?ADID=" + ad)).Html);
        Assert.Equal("", (await visitor.GetAsync("/IMS/ad/ADShow.aspx?ADID=999999")).Html.Trim());

        var preview = await visitor.GetAsync("/IMS/ad/ADPrevrew.aspx?JS=Zone_Banner.js");
        Assert.Matches(@"src='http://127\.0\.0\.1(:\d+)?/AD/Zone_Banner\.js'", preview.Html);
    }

    [Fact]
    public async Task EditorPageNeedsTheFieldToEdit()
    {
        var admin = SignedIn.Admin();
        // The ID parameter becomes the field name in the editor's script; without it the page
        // answers with the not-found message.
        Assert.Contains("var fieldId = 'Content';", (await admin.GetAsync("/Admin/Editor/Editor.aspx?ID=Content")).Html);
        Assert.Contains("没有找到相关数据", (await admin.GetAsync("/Admin/Editor/Editor.aspx")).Html);
    }
}

/// <summary>
/// Both promotion tests share this collection so xUnit runs them one after the other, as they
/// change the shared PromotionScope setting and click records.
/// </summary>
[Collection("promotion")]
public class PromotionTests
{
    [Fact]
    public async Task APromotionLinkGivesTheMemberPointsOncePerVisitorADay()
    {
        var (_, uid, _) = SignedIn.Member();
        // Removes earlier click records from this address, since one from a previous run would
        // block points within its 24 hours.
        Db.Execute("delete from HL_AdsClickRecorde where ComeIP='127.0.0.1'");
        // PromotionScope is set to 5 so one visit is worth 5 points; finally puts it back to 0.
        Db.Execute("update HL_Config set PromotionScope='5'");
        try
        {
            var visitor = new Site();
            var click = await visitor.GetAsync("/Click.aspx?uid=" + uid);
            // The click page sends the browser on by script; the Go link with its Sign is taken
            // from that script.
            string go = Regex.Match(click.Html, @"top\.location\.href='(/Go\.aspx\?[^']*)'").Groups[1].Value;
            Assert.StartsWith("/Go.aspx?uid=" + uid + "&Sign=", go);
            // Text appended to the end of the Go link still lands on the home page and awards the
            // points.
            var landed = await visitor.GetAsync(go + "from-test");
            Assert.Contains("top.location.href='/'", landed.Html);
            // The member's points, the click record's points and the experience record all show
            // the same 5.
            Assert.Equal("5 5 5", Publish.Str("select u.UserEP||' '||r.AddPoint||' '||e.UserEP from HL_User u join HL_AdsClickRecorde r on r.UserID=u.UserID join HL_UserExpRecorde e on e.UserID=u.UserID where u.UserID=@u", ("u", uid)));

            // the same visitor again within 24 hours: no more points
            await visitor.GetAsync(go);
            // The same visitor following the link again within 24 hours adds nothing, so the total
            // stays 5.
            Assert.Equal(5, Publish.Int("select UserEP from HL_User where UserID=@u", ("u", uid)));
        }
        finally
        {
            Db.Execute("update HL_Config set PromotionScope='0'");
        }
    }

    [Fact]
    public async Task AHandOffWithoutItsSignOrCookieOrToALockedMemberGivesNothing()
    {
        var (_, uid, _) = SignedIn.Member();
        var visitor = new Site();
        // The genuine link is taken from one visitor's click page, whose cookie the later checks
        // rely on.
        string go = Regex.Match((await visitor.GetAsync("/Click.aspx?uid=" + uid)).Html, @"top\.location\.href='(/Go\.aspx\?[^']*)'").Groups[1].Value;
        // Each failure has its own code: 2 for a bad Sign, 3 for a visitor without the click
        // cookie, 4 for a wrong itnet cookie, 5 for a locked member, and a plain "/" for uid 0.
        Assert.Equal("/?err=2", (await visitor.GetNoRedirectAsync($"/Go.aspx?uid={uid}&Sign=bad")).Location?.OriginalString);
        Assert.Equal("/?err=3", (await new Site().GetNoRedirectAsync(go)).Location?.OriginalString);
        var otherCookie = new Site();
        otherCookie.Cookies.Add(new Uri(Site.Url), new Cookie("itnet", "bad", "/"));
        Assert.Equal("/?err=4", (await otherCookie.GetNoRedirectAsync(go)).Location?.OriginalString);
        Db.Execute("update HL_User set IsLocked=1 where UserID=@u", ("u", uid));
        Assert.Equal("/?err=5", (await visitor.GetNoRedirectAsync(go)).Location?.OriginalString);
        Assert.Equal("/", (await visitor.GetNoRedirectAsync("/Go.aspx?uid=0")).Location?.OriginalString);
        // None of these hand-offs may give the member any points.
        Assert.Equal(0, Publish.Int("select UserEP from HL_User where UserID=@u", ("u", uid)));
    }
}

public class PublishingRightsTests
{
    /// <summary>An administrator (not super) whose group holds only the given rights, signed in on a new Site.</summary>
    static Site Admin(string powers)
    {
        // The password is stored and sent as its Md5, and the admin id and hash go straight into
        // the cookies, so no sign-in page is involved.
        string name = "a" + Publish.Stamp(), pass = SignedIn.Md5("pass1234");
        // The group holds only the listed rights, and the administrator is neither super nor
        // locked, so only those rights apply.
        int group = Publish.Int("insert into HL_AdminGroup(GroupName,AdminPower) values(@n,@p) returning GroupID", ("n", name), ("p", SignedIn.Powers(powers)));
        int id = Publish.Int("insert into HL_Admin(AdminName,Password,GroupIDs,IsSuperAdmin,IsLocked) values(@n,@p,@g,0,0) returning AdminID", ("n", name), ("p", pass), ("g", group.ToString()));
        var site = new Site();
        site.Cookies.Add(new Uri(Site.Url), new Cookie("Melnenex_AdminID", id.ToString(), "/"));
        site.Cookies.Add(new Uri(Site.Url), new Cookie("Melnenex_AdminPassword", pass, "/"));
        return site;
    }

    [Theory]
    [InlineData("/SeltaRa/Admin_Announce.aspx")]
    [InlineData("/SeltaRa/Admin_AddAnnounce.aspx")]
    [InlineData("/SeltaRa/Admin_ShopIndexArticle.aspx")]
    [InlineData("/SeltaRa/Admin_ShopIndexArticleAdd.aspx")]
    [InlineData("/SeltaRa/Admin_HelpManage.aspx")]
    [InlineData("/SeltaRa/Admin_Special.aspx")]
    [InlineData("/SeltaRa/Admin_ManageAd.aspx")]
    [InlineData("/SeltaRa/Admin_ManageJs.aspx")]
    public async Task AnAdministratorWithoutTheRightIsRefused(string path)
    {
        // Right 1 alone opens none of these pages, so each must show the no-permission message.
        var page = await Admin("1").GetAsync(path);
        Assert.Contains("您没有此操作的权限", page.Html);
    }

    [Fact]
    public async Task RightsAreCheckedOneByOne()
    {
        // the ad list needs 12 to be seen and 15 to approve; help is for super administrators only
        var viewer = Admin("12");
        // With right 12 the ad list opens, but approving through Button1 needs right 15 and is
        // refused with an alert.
        var list = await viewer.GetAsync("/SeltaRa/Admin_ManageAd.aspx");
        Assert.Contains("广告管理", list.Html);
        var refused = await viewer.PostBackAsync(list.Html, null, "Button1");
        Assert.Contains("alert('对不起，你没有相应的权限,请跟系统超级管理员联系!')", refused.Html);
        // Rights 0 to 20 together still cannot open help, which is kept for super administrators.
        Assert.Contains("您没有此操作的权限", (await Admin("0,1,2,3,4,5,6,7,8,9,10,11,12,13,14,15,16,17,18,19,20").GetAsync("/SeltaRa/Admin_HelpManage.aspx")).Html);

        // regional ads: the list is open, its buttons need right 3
        var cm = Admin("1");
        // With right 1 the regional ad list opens, but its Button3 is refused without right 3.
        var ads = await cm.GetAsync("/SeltaRa/CM_Ad_Manage.aspx");
        Assert.Contains("地区广告管理", ads.Html);
        Assert.Contains("alert('对不起，你没有相应的权限", (await cm.PostBackAsync(ads.Html, null, "Button3")).Html);
    }
}
