/*
 * Runs the site's back office as a signed-in administrator, through the Site helper, to create,
 * edit, copy and delete labels, page labels, template files, template projects and skins. Each
 * result is checked in the returned html, in the HL_ tables through Db and Publish queries, and in
 * files under the web root through Shape.Web. Most tests chain post-backs, each posting the html
 * of the previous response, so form state carries from page to page. Files and rows a test makes
 * are removed in finally blocks. The last class signs in administrators with chosen rights and
 * checks that pages refuse them.
 */
using System.IO.Compression;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Administrators shape the site - labels, page labels, templates, template projects and skins.</summary>
public static class Shape
{
    /// <summary>
    /// Maps a site path such as "/Label/LabelOutPut/x.js" onto the web root. The leading slash is
    /// trimmed because Path.Combine would otherwise return the rooted second part and drop WebRoot.
    /// </summary>
    public static string Web(string path) => Path.Combine(Publish.WebRoot, path.TrimStart('/'));

    /// <summary>A label row as the wizard writes it (Define holds the data type, the query and the parms).</summary>
    public static int NewLabel(string name, string type = "测试", string dataType = "static", string template = "<b>x</b>", string sql = "",
        string parms = "", string outPutType = "activity", string staticOutPut = "", string labelType = "simple")
    {
        // Define is XML. The query goes through HtmlEncode, so a < or & in SQL keeps the XML well
        // formed. parms is inserted raw, so it must already be XML, such as the output of Parm; an
        // empty parms gives a label with no parameters.
        string define = $"<root><LabelDataType>{dataType}</LabelDataType><CacheTime>0</CacheTime><ConnStr /><SqlStr>{WebUtility.HtmlEncode(sql)}</SqlStr><PageSqlStr /><EnablePage />{parms}</root>";
        // The same labelType fills both LabelType and OutType, since @l is used twice. The raw sql
        // also goes to SqlStr beside its encoded copy in Define. The new row's ID comes back
        // through RETURNING as the return value.
        return Publish.Int("insert into HL_Label(Name,Type,LabelDataType,LabelType,OutType,Define,Template,SqlStr,OutPutType,StaticOutPut) values(@n,@t,@d,@l,@l,@f,@p,@s,@o,@so) returning ID",
            ("n", name), ("t", type), ("d", dataType), ("l", labelType), ("f", define), ("p", template), ("s", sql), ("o", outPutType), ("so", staticOutPut));
    }

    /// <summary>
    /// Builds one parameter element. Nothing is escaped, so name, def and intro must hold no XML
    /// markup. Several parameters are joined by concatenating calls, e.g. Parm("a","1","甲") +
    /// Parm("b","2","乙").
    /// </summary>
    public static string Parm(string name, string def, string intro) => $"<parms><name>{name}</name><default>{def}</default><intro>{intro}</intro></parms>";

    /// <summary>The text of the page's text box (textarea) with that id, decoded.</summary>
    public static string TextArea(string html, string id)
        => WebUtility.HtmlDecode(Regex.Match(html, "<textarea[^>]*id=\"" + id + "\"[^>]*>(.*?)</textarea>", RegexOptions.Singleline).Groups[1].Value).TrimStart('\r', '\n', '\t'); // Mono writes a tab before the text
}

/// <summary>
/// Drives the label wizard pages and the label list, checking each outcome both in the returned
/// html and in HL_Label.
/// </summary>
public class LabelTests
{
    /// <summary>
    /// Walks the three wizard steps in order: header, parameters, then static content. Each step
    /// posts the html returned by the one before, so that page's form is what goes back.
    /// </summary>
    [Fact]
    public async Task WizardAddsAStaticLabelWithAParameter()
    {
        string name = "标签" + Publish.Stamp();
        var admin = SignedIn.Admin();
        // The button name NextSetp is used as the page spells it. PostBackAsync resolves a name
        // only by exact match or by a full name ending in "$" plus the name, so the spelling must
        // match.
        var parms = await admin.PostBackAsync("/SeltaRa/Admin_AddLabel.aspx?action=add", new()
        {
            ["LabelName"] = name, ["LabelClass"] = "向导", ["LabelIntro"] = "说明", ["LabelDataSourceSet"] = "static", ["LabelCacheTime"] = "60"
        }, "NextSetp");
        // No label exists yet, so the redirect carries id=0 and the name in the query. EndsWith
        // can test the final URL because the Http client follows redirects and Url holds the last
        // request's address.
        Assert.EndsWith("Admin_LabelParms.aspx?action=add&id=0&name=" + name, parms.Url.ToString());

        // Adding a parameter posts back to the same page, which lists it as a table row. The next
        // step must therefore post this returned html, not the first one.
        parms = await admin.PostBackAsync(parms.Html, new() { ["AddName"] = "who", ["AddDefault"] = "世界", ["AddIntro"] = "称呼" }, "AddButton");
        Assert.Contains("<td>who</td><td>世界</td><td>称呼</td>", parms.Html);
        // Null fields post the form as rendered, only pressing the button.
        var content = await admin.PostBackAsync(parms.Html, null, "NextStepButton");
        Assert.Contains("Admin_LabelTemplateStatic.aspx?action=add", content.Url.ToString());
        // On the content step each parameter is shown as an input whose value is its name,
        // followed by its intro.
        Assert.Contains("dit(2)\" class=\"label_square\" value=\"who\">称呼", content.Html);

        // Finishing redirects to the label list. The query then joins Type, data type, label type,
        // cache time and template with spaces, so one Equal checks all five.
        var list = await admin.PostBackAsync(content.Html, new() { ["TemplateContent"] = "<b>你好，{$who}</b>" }, "FinishButton");
        Assert.EndsWith("/SeltaRa/Admin_Lable.aspx", list.Url.AbsolutePath);
        Assert.Contains(name, list.Html);
        Assert.Equal("向导 static simple 60 <b>你好，{$who}</b>", Publish.Str("select Type||' '||LabelDataType||' '||LabelType||' '||CacheTime||' '||Template from HL_Label where Name=@n", ("n", name)));
        // The parameter is kept in Define in the same element shape that Shape.Parm builds.
        Assert.Contains("<parms><name>who</name><default>世界</default><intro>称呼</intro></parms>", Publish.Str("select Define from HL_Label where Name=@n", ("n", name)));
    }

    /// <summary>
    /// With template type programe, the content step is the XSLT page. It fills TemplateContent
    /// with a skeleton that declares an xsl:param for each label parameter.
    /// </summary>
    [Fact]
    public async Task WizardAddsAnXsltLabelFromItsSkeleton()
    {
        string name = "程序" + Publish.Stamp();
        var admin = SignedIn.Admin();
        var parms = await admin.PostBackAsync("/SeltaRa/Admin_AddLabel.aspx?action=add", new()
        {
            ["LabelName"] = name, ["LabelClass"] = "向导", ["LabelTemplateType"] = "programe", ["LabelDataSourceSet"] = "static"
        }, "NextSetp");
        // AddDefault is not in fields, so whatever value the form rendered for it is sent.
        parms = await admin.PostBackAsync(parms.Html, new() { ["AddName"] = "n", ["AddIntro"] = "数量" }, "AddButton");
        var page = await admin.PostBackAsync(parms.Html, null, "NextStepButton");
        Assert.Contains("Admin_LabelTemplate.aspx?action=add", page.Url.ToString());
        // The skeleton is read back decoded from the textarea and posted unchanged, so the stored
        // template must equal it exactly.
        string skeleton = Shape.TextArea(page.Html, "TemplateContent");
        Assert.Contains("<xsl:param name=\"n\" />", skeleton);
        // Before saving, the create button renders disabled. PostAsync skips disabled inputs, so
        // it could not be pressed on this page.
        Assert.Contains("<input type=\"submit\" name=\"CreateLabelButton\" value=\"请先保存\" disabled=\"disabled\"", page.Html);

        var list = await admin.PostBackAsync(page.Html, new() { ["TemplateContent"] = skeleton }, "FinishButton");
        Assert.Contains("修改成功", list.Html);
        // For this template type both LabelType and OutType are stored as programe, followed by
        // the template.
        Assert.Equal("programe programe " + skeleton, Publish.Str("select LabelType||' '||OutType||' '||Template from HL_Label where Name=@n", ("n", name)));
    }

    /// <summary>
    /// Each refusal GETs a fresh first step before posting, so the three checks do not depend on
    /// one another.
    /// </summary>
    [Fact]
    public async Task FirstStepRefusesAnEmptyNameAnEmptyClassAndATakenName()
    {
        string taken = "已有" + Publish.Stamp();
        // The taken name is inserted straight into HL_Label, so the duplicate check has a row to
        // hit without running the wizard.
        Shape.NewLabel(taken);
        var admin = SignedIn.Admin();
        Assert.Contains("请输入标签名称！", (await admin.PostBackAsync("/SeltaRa/Admin_AddLabel.aspx?action=add", new() { ["LabelClass"] = "类" }, "NextSetp")).Html);
        Assert.Contains("请输入标签分类", (await admin.PostBackAsync("/SeltaRa/Admin_AddLabel.aspx?action=add", new() { ["LabelName"] = "新" + taken }, "NextSetp")).Html);
        Assert.Contains("标签名称重复！", (await admin.PostBackAsync("/SeltaRa/Admin_AddLabel.aspx?action=add", new() { ["LabelName"] = taken, ["LabelClass"] = "类" }, "NextSetp")).Html);
    }

    /// <summary>
    /// Opening the first step with an id turns it into an edit form filled from the row, with links
    /// on to the other steps.
    /// </summary>
    [Fact]
    public async Task EditPageOffersTheOtherStepsAndSavesTheHeader()
    {
        string name = "改标签" + Publish.Stamp();
        int id = Shape.NewLabel(name, parms: Shape.Parm("p", "1", "页"));
        var admin = SignedIn.Admin();
        var form = await admin.GetAsync("/SeltaRa/Admin_AddLabel.aspx?id=" + id);
        Assert.Contains("value=\"" + name + "\"", form.Html);
        // The link's & is written as &amp; in the html, so the expected text carries it the same
        // way.
        Assert.Contains("Admin_LabelTemplateStatic.aspx?action=modify&amp;id=" + id, form.Html);

        // StaticLabelOutPutName is posted without an extension. The stored StaticOutPut checked
        // below shows that .js is added.
        var saved = await admin.PostBackAsync(form.Html, new() { ["LabelName"] = name + "新", ["LabelClass"] = "新类", ["LabelOutPutType"] = "static", ["StaticLabelOutPutName"] = "out" + id }, "SaveButton");
        Assert.Contains("修改成功", saved.Html);
        Assert.Equal(name + "新 新类 static out" + id + ".js", Publish.Str("select Name||' '||Type||' '||OutPutType||' '||StaticOutPut from HL_Label where ID=@i", ("i", id)));
        // Saving the header leaves the parameters already in Define in place.
        Assert.Contains("<name>p</name>", Publish.Str("select Define from HL_Label where ID=@i", ("i", id)));
    }

    /// <summary>
    /// A fourth label in another class checks that the class filter leaves it out.
    /// </summary>
    [Fact]
    public async Task ListFiltersCopiesAndDeletes()
    {
        string s = Publish.Stamp(), type = "类" + s;
        // Three labels share one class, so the list filter shows them together. a is used for copy
        // and delete by row; b and c are used for bulk delete.
        int a = Shape.NewLabel("甲" + s, type), b = Shape.NewLabel("乙" + s, type), c = Shape.NewLabel("丙" + s, type);
        Shape.NewLabel("丁" + s, "别类" + s);
        var admin = SignedIn.Admin();
        var list = await admin.GetAsync("/SeltaRa/Admin_Lable.aspx?type=" + Uri.EscapeDataString(type));
        Assert.Contains("甲" + s, list.Html);
        Assert.DoesNotContain("丁" + s, list.Html);
        // The current class is shown as a link followed by " | ".
        Assert.Contains(">" + type + "</a> | ", list.Html);

        // Sreach is the search button's name as the page spells it. The keyword should leave only
        // 乙's row.
        var found = await admin.PostBackAsync(list.Html, new() { ["Txtkeyword"] = "乙" + s }, "Sreach");
        Assert.Contains("乙" + s, found.Html);
        Assert.DoesNotContain("甲" + s, found.Html);

        // RowCommand's result is posted as __EVENTTARGET with an empty argument, the way a link
        // button in that row posts back. The copy gets the _复件 suffix.
        var copied = await admin.PostBackAsync(list.Html, null, Publish.RowCommand(list.Html, "甲" + s, "CopyButton"), "");
        Assert.Contains("甲" + s + "_复件", copied.Html);
        Assert.Equal(1, Publish.Int("select count(*) from HL_Label where Name=@n", ("n", "甲" + s + "_复件")));

        // The post starts again from the original list.Html and aims at 甲's row by its delete
        // command.
        var deleted = await admin.PostBackAsync(list.Html, null, Publish.RowCommand(list.Html, "甲" + s, "DeleteButton"), "");
        Assert.DoesNotContain(">甲" + s + "<", deleted.Html);
        Assert.Equal(0, Publish.Int("select count(*) from HL_Label where ID=@i", ("i", a)));

        // the ticked IDs must be a list of numbers
        await admin.PostBackAsync(list.Html, new() { ["IDs"] = b + ",x" }, "DeleteALL");
        // b survives the refused list, so the next post can still delete it together with c.
        Assert.Equal(1, Publish.Int("select count(*) from HL_Label where ID=@i", ("i", b)));
        // With only numbers in IDs, both ticked rows go.
        await admin.PostBackAsync(list.Html, new() { ["IDs"] = b + "," + c }, "DeleteALL");
        Assert.Equal(0, Publish.Int("select count(*) from HL_Label where ID in (@b,@c)", ("b", b), ("c", c)));
    }

    /// <summary>
    /// An XSLT template with an owner parameter that writes each Table row of a NewDataSet as an li
    /// holding its Title. The preview and script checks below rely on this ul/li shape.
    /// </summary>
    const string Xslt = "<?xml version=\"1.0\" encoding=\"utf-8\"?><xsl:transform version=\"1.0\" xmlns:xsl=\"http://www.w3.org/1999/XSL/Transform\">"
        + "<xsl:output method=\"html\" /><xsl:param name=\"owner\" /><xsl:template match=\"/NewDataSet\"><ul><xsl:for-each select=\"Table\"><li><xsl:value-of select=\"Title\" /></li></xsl:for-each></ul></xsl:template></xsl:transform>";

    [Fact]
    public async Task QueryLabelTemplateIsPreviewedSavedAndWrittenAsAScript()
    {
        string s = Publish.Stamp(), name = "查询" + s;
        // AnnounceOwner is set to the stamp s, the same value that the tag below passes as owner.
        Db.Execute("insert into HL_Announce(AnnounceTitle,AnnounceContent,AnnounceOwner,AnnounceEnd) values(@t,'x',@o,'2099-01-01')", ("t", "公告" + s), ("o", s));
        int id = Shape.NewLabel(name, dataType: "sql", template: Xslt, sql: "select top 5 AnnounceTitle as Title from HL_Announce where AnnounceOwner=@owner",
            parms: Shape.Parm("owner", "nobody", "发布人"), outPutType: "static", staticOutPut: "q" + s + ".js", labelType: "programe");
        var admin = SignedIn.Admin();
        // Both id and name go in the query. name is escaped because it holds non-ASCII text.
        string url = "/SeltaRa/Admin_LabelTemplate.aspx?action=modify&id=" + id + "&name=" + Uri.EscapeDataString(name);
        var page = await admin.GetAsync(url);
        Assert.Equal(Xslt, Shape.TextArea(page.Html, "TemplateContent"));
        // The owner parameter appears as an input whose value is its xsl:value-of, with the quotes
        // html-encoded, followed by its intro.
        Assert.Contains("value=\"<xsl:value-of select=&quot;$owner&quot; />\">发布人", page.Html);

        // The tag replaces the owner default "nobody" with s, so the query finds the inserted row.
        string tag = "{HL.Label ID=\"" + name + "\" owner=\"" + s + "\" }";
        var preview = await admin.PostBackAsync(page.Html, new() { ["LabelName"] = tag }, "ShowButton2");
        Assert.Matches(@"<ul>\s*<li>公告" + s + @"</li>\s*</ul>", preview.Html);

        // The output file is written under Label/LabelOutPut. finally removes it even when an
        // assertion fails.
        string file = Shape.Web("Label/LabelOutPut/q" + s + ".js");
        try
        {
            var created = await admin.PostBackAsync(page.Html, new() { ["LabelName"] = tag }, "CreateLabelButton");
            Assert.Contains("标签生成成功", created.Html);
            // The script is one document.write call around the rendered list; ^ and $ allow
            // nothing else in the file.
            Assert.Matches(@"^document.write\(""<ul>\s*<li>公告" + s + @"</li>\s*</ul>""\);$", File.ReadAllText(file));
        }
        finally { File.Delete(file); }

        // Swapping ul for ol gives a template that differs from the stored one, so the Equal
        // proves FinishButton stored the posted text.
        string changed = Xslt.Replace("<ul>", "<ol>").Replace("</ul>", "</ol>");
        var done = await admin.PostBackAsync(page.Html, new() { ["TemplateContent"] = changed }, "FinishButton");
        Assert.EndsWith("/SeltaRa/Admin_Lable.aspx", done.Url.AbsolutePath);
        Assert.Equal(changed, Publish.Str("select Template from HL_Label where ID=@i", ("i", id)));
    }

    /// <summary>
    /// A label row with an empty Define and ids with no label behind them each give their own error
    /// text on the two template pages.
    /// </summary>
    [Fact]
    public async Task TemplateStepsRefuseMissingOrBrokenLabels()
    {
        string broken = "坏" + Publish.Stamp();
        // Inserted directly with data type sql and an empty Define, so the template page cannot
        // read a definition.
        int id = Publish.Int("insert into HL_Label(Name,Type,LabelDataType,Define) values(@n,'测试','sql','') returning ID", ("n", broken));
        var admin = SignedIn.Admin();
        Assert.Contains("错误的标签！", (await admin.GetAsync("/SeltaRa/Admin_LabelTemplate.aspx?action=modify&id=" + id + "&name=" + Uri.EscapeDataString(broken))).Html);
        Assert.Contains("没有找到相关数据", (await admin.GetAsync("/SeltaRa/Admin_LabelTemplate.aspx?action=modify&id=0&name=nosuch" + broken)).Html);
        Assert.Contains("找不到标签！可能已被删除！", (await admin.GetAsync("/SeltaRa/Admin_LabelTemplateStatic.aspx?action=modify&id=999999&name=nosuch" + broken)).Html);
    }

    /// <summary>
    /// Checks that static content expands page labels and config tags in the preview, in the saved
    /// row and in the written file.
    /// </summary>
    [Fact]
    public async Task StaticLabelContentIsPreviewedWithPageLabelsSavedAndWritten()
    {
        string s = Publish.Stamp(), name = "静态" + s;
        // A page label is inserted so that {HL.PageLabel ID=...} in the content has a template to
        // expand to.
        Db.Execute("insert into HL_PageLabel(Name,Type,Template) values(@n,'测试','<i>页面片段</i>')", ("n", "片段" + s));
        int id = Shape.NewLabel(name, template: "<p>旧</p>", outPutType: "static", staticOutPut: "s" + s + ".html");
        var admin = SignedIn.Admin();
        // Filtering by keyword puts this label's row in the list, so RowCommand can find its
        // content button.
        var list = await admin.GetAsync("/SeltaRa/Admin_Lable.aspx?keyword=" + Uri.EscapeDataString(name));
        var page = await admin.PostBackAsync(list.Html, null, Publish.RowCommand(list.Html, name, "ContentButton"), "");
        Assert.Contains("/SeltaRa/Admin_LabelTemplateStatic.aspx?action=modify&id=" + id, page.Url.ToString());
        Assert.Equal("<p>旧</p>", Shape.TextArea(page.Html, "TemplateContent"));

        string content = "<p>{HL.PageLabel ID=\"片段" + s + "\" }{HL.Config.SiteName}</p>";
        var preview = await admin.PostBackAsync(page.Html, new() { ["TemplateContent"] = content }, "ShowButton2");
        // The preview expands the page label to its template and {HL.Config.SiteName} to the
        // configured site name.
        Assert.Contains("<p><i>页面片段</i>美乐商城</p>", preview.Html);
        // ShowButton3 is posted from the preview page and shows the same output html-encoded, as
        // source text.
        var source = await admin.PostBackAsync(preview.Html, null, "ShowButton3");
        Assert.Contains("&lt;p&gt;&lt;i&gt;页面片段&lt;/i&gt;美乐商城&lt;/p&gt;", source.Html);

        // CreateLabelButton below posts page.Html, whose textarea still holds the old text. The
        // file still gets the new content, which shows the output is built from the saved row.
        await admin.PostBackAsync(page.Html, new() { ["TemplateContent"] = content }, "FinishButton");
        Assert.Equal(content, Publish.Str("select Template from HL_Label where ID=@i", ("i", id)));
        string file = Shape.Web("Label/LabelOutPut/s" + s + ".html");
        try
        {
            Assert.Contains("标签生成成功", (await admin.PostBackAsync(page.Html, null, "CreateLabelButton")).Html);
            Assert.Equal("<p><i>页面片段</i>美乐商城</p>", File.ReadAllText(file));
            File.Delete(file);
            // The list's updateLabel action writes the output file again after it was deleted, as
            // the Exists check proves.
            await admin.GetAsync("/SeltaRa/Admin_Lable.aspx?action=updateLabel&id=" + id);
            Assert.True(File.Exists(file));
        }
        finally { File.Delete(file); }
    }

    [Fact]
    public async Task ParameterStepSavesTheParametersOfALabel()
    {
        string name = "参" + Publish.Stamp();
        // Two parameters are stored, so deleting the first row leaves b at the front.
        int id = Shape.NewLabel(name, parms: Shape.Parm("a", "1", "甲") + Shape.Parm("b", "2", "乙"));
        var admin = SignedIn.Admin();
        var page = await admin.GetAsync("/SeltaRa/Admin_LabelParms.aspx?action=modify&id=" + id + "&name=" + Uri.EscapeDataString(name));
        Assert.Contains("<td>a</td><td>1</td><td>甲</td>", page.Html);
        // GridView1 with the argument Delete$0 is the post-back of the first row's delete link,
        // here parameter a.
        page = await admin.PostBackAsync(page.Html, null, "GridView1", "Delete$0");
        Assert.DoesNotContain("<td>a</td>", page.Html);
        // a parameter without a name is called 参数
        page = await admin.PostBackAsync(page.Html, new() { ["AddDefault"] = "3", ["AddIntro"] = "丙" }, "AddButton");
        Assert.Contains("<td>参数</td><td>3</td><td>丙</td>", page.Html);

        // Nothing reaches HL_Label until UpdateButton is posted.
        Assert.Contains("修改成功", (await admin.PostBackAsync(page.Html, null, "UpdateButton")).Html);
        // Only the name values are taken from Define, in stored order, so the expected order is b
        // and then the added parameter.
        var parms = Regex.Matches(Publish.Str("select Define from HL_Label where ID=@i", ("i", id)), "<name>([^<]*)</name>").Select(m => m.Groups[1].Value);
        Assert.Equal(new[] { "b", "参数" }, parms);
    }
}

/// <summary>
/// Page labels are added, refused, edited, copied and deleted through their own form and list, with
/// checks in HL_PageLabel.
/// </summary>
public class PageLabelTests
{
    [Fact]
    public async Task AdministratorAddsAPageLabelThatTheListShows()
    {
        string s = Publish.Stamp(), name = "页签" + s;
        var admin = SignedIn.Admin();
        // The add form's button is named submit.
        var added = await admin.PostBackAsync("/SeltaRa/Admin_AddPageLabel.aspx", new()
        {
            ["LabelName"] = name, ["LabelClass"] = "页类" + s, ["TemplateContent"] = "<div>{HL.Config.SiteName}</div>"
        }, "submit");
        Assert.Contains("添加成功", added.Html);
        // Type and Template are joined with a space, so one Equal checks both.
        Assert.Equal("页类" + s + " <div>{HL.Config.SiteName}</div>", Publish.Str("select Type||' '||Template from HL_PageLabel where Name=@n", ("n", name)));

        var list = await admin.GetAsync("/SeltaRa/Admin_PageLable.aspx?types=" + Uri.EscapeDataString("页类" + s));
        Assert.Contains("<td>" + name + "</td><td>页类" + s + "</td>", list.Html);
        // The class link is built with HttpUtility.UrlEncode, which writes lowercase hex, unlike
        // the uppercase of Uri.EscapeDataString used for the request, so the expected href is
        // built the same way as the page's.
        Assert.Contains("Admin_PageLable.aspx?types=" + System.Web.HttpUtility.UrlEncode("页类" + s) + "\">页类" + s + "</a>", list.Html);
    }

    [Fact]
    public async Task FormRefusesEmptyFieldsATakenNameAndAnUnknownLabel()
    {
        string taken = "占用" + Publish.Stamp();
        Db.Execute("insert into HL_PageLabel(Name,Type,Template) values(@n,'类','x')", ("n", taken));
        var admin = SignedIn.Admin();
        Assert.Contains("请输入标签名称！", (await admin.PostBackAsync("/SeltaRa/Admin_AddPageLabel.aspx", new() { ["LabelClass"] = "类", ["TemplateContent"] = "x" }, "submit")).Html);
        Assert.Contains("请输入标签分类", (await admin.PostBackAsync("/SeltaRa/Admin_AddPageLabel.aspx", new() { ["LabelName"] = "新" + taken, ["TemplateContent"] = "x" }, "submit")).Html);
        // An empty TemplateContent is posted explicitly, since the form may render a textarea with
        // text in it.
        Assert.Contains("请输入标签的内容！", (await admin.PostBackAsync("/SeltaRa/Admin_AddPageLabel.aspx", new() { ["LabelName"] = "新" + taken, ["LabelClass"] = "类", ["TemplateContent"] = "" }, "submit")).Html);
        Assert.Contains("输入的标签重复！", (await admin.PostBackAsync("/SeltaRa/Admin_AddPageLabel.aspx", new() { ["LabelName"] = taken, ["LabelClass"] = "类", ["TemplateContent"] = "x" }, "submit")).Html);
        // None of the refused posts may leave a row under the new name.
        Assert.Equal(0, Publish.Int("select count(*) from HL_PageLabel where Name=@n", ("n", "新" + taken)));
        // A modify request for an id with no row shows the not-found message instead of a form.
        Assert.Contains("没有找到相关数据", (await admin.GetAsync("/SeltaRa/Admin_AddPageLabel.aspx?action=modify&id=999999")).Html);
    }

    [Fact]
    public async Task PageLabelIsEditedCopiedAndDeleted()
    {
        string s = Publish.Stamp(), type = "编类" + s;
        // Inserted directly, with its ID returned, so the edit form can be opened by id.
        int id = Publish.Int("insert into HL_PageLabel(Name,Type,Template) values(@n,@t,'<p>旧</p>') returning ID", ("n", "编" + s), ("t", type));
        var admin = SignedIn.Admin();
        var form = await admin.GetAsync("/SeltaRa/Admin_AddPageLabel.aspx?action=modify&id=" + id);
        Assert.Equal("<p>旧</p>", Shape.TextArea(form.Html, "TemplateContent"));
        Assert.Contains("修改成功", (await admin.PostBackAsync(form.Html, new() { ["TemplateContent"] = "<p>新</p>" }, "submit")).Html);
        Assert.Equal("<p>新</p>", Publish.Str("select Template from HL_PageLabel where ID=@i", ("i", id)));

        var list = await admin.GetAsync("/SeltaRa/Admin_PageLable.aspx?types=" + Uri.EscapeDataString(type));
        // The copy must carry the edited template, not the one first inserted.
        var copied = await admin.PostBackAsync(list.Html, null, Publish.RowCommand(list.Html, "编" + s, "CopyButton"), "");
        Assert.Contains("<td>编" + s + "_复件</td>", copied.Html);
        Assert.Equal("<p>新</p>", Publish.Str("select Template from HL_PageLabel where Name=@n", ("n", "编" + s + "_复件")));

        // Posts from copied.Html, where both the original and its copy are listed. The text
        // includes <td> and </td>, so it matches only the original's cell, because the copy's name
        // ends with a suffix.
        var deleted = await admin.PostBackAsync(copied.Html, null, Publish.RowCommand(copied.Html, "<td>编" + s + "</td>", "DeleteButton"), "");
        Assert.DoesNotContain("<td>编" + s + "</td>", deleted.Html);
        Assert.Equal(0, Publish.Int("select count(*) from HL_PageLabel where ID=@i", ("i", id)));
    }
}

/// <summary>
/// Template files in the default project's folder are written, read, listed and removed on disk
/// through the back-office pages.
/// </summary>
public class TemplateTests
{
    /// <summary>
    /// The default project's template folder on disk. The pages address it as Dir=/ and give file
    /// paths relative to it.
    /// </summary>
    static readonly string Dir = Shape.Web("Template/Default");

    [Fact]
    public async Task AdministratorWritesANewTemplateAndEditsIt()
    {
        // The file is deleted in finally, so a failed assertion leaves no template behind.
        string name = "t" + Publish.Stamp(), file = Path.Combine(Dir, name + ".html");
        var admin = SignedIn.Admin();
        try
        {
            var saved = await admin.PostBackAsync("/SeltaRa/Admin_Template.aspx?action=add&Dir=/", new()
            {
                ["TemplateName"] = name, ["TemplateContent"] = "<p>{HL.Config.SiteName}</p>"
            }, "SaveTemplateButton");
            Assert.Contains("模板保存成功", saved.Html);
            // After saving, the page links back to the folder view with the slash escaped as %2f.
            Assert.Contains("Admin_ManageTemplate.aspx?Dir=%2f", saved.Html);
            Assert.Equal("<p>{HL.Config.SiteName}</p>", File.ReadAllText(file));

            // In modify mode, Dir names the file relative to the template folder.
            var form = await admin.GetAsync("/SeltaRa/Admin_Template.aspx?action=modify&Dir=/" + name + ".html");
            Assert.Equal("<p>{HL.Config.SiteName}</p>", Shape.TextArea(form.Html, "TemplateContent"));
            Assert.Contains("Admin_TemplateView.aspx?Dir=%2f" + name + ".html", form.Html);
            Assert.Contains("模板保存成功", (await admin.PostBackAsync(form.Html, new() { ["TemplateContent"] = "<p>新</p>" }, "SaveTemplateButton")).Html);
            Assert.Equal("<p>新</p>", File.ReadAllText(file));
        }
        finally { File.Delete(file); }
    }

    /// <summary>
    /// Missing query parameters, an empty file name, and Dir values that climb out with .. are each
    /// refused with their own message.
    /// </summary>
    [Fact]
    public async Task EditorRefusesMissingParametersAnEmptyNameAndPathsOutsideTheTemplates()
    {
        var admin = SignedIn.Admin();
        Assert.Contains("缺少参数：action", (await admin.GetAsync("/SeltaRa/Admin_Template.aspx?Dir=/")).Html);
        Assert.Contains("缺少参数：Dir", (await admin.GetAsync("/SeltaRa/Admin_Template.aspx?action=add")).Html);
        Assert.Contains("请输入模板文件名！", (await admin.PostBackAsync("/SeltaRa/Admin_Template.aspx?action=add&Dir=/", new() { ["TemplateName"] = "" }, "SaveTemplateButton")).Html);
        // A Dir that walks up to web.config must give the read error, not the file's text.
        Assert.Contains("读取模板出错", (await admin.GetAsync("/SeltaRa/Admin_Template.aspx?action=modify&Dir=/../../web.config")).Html);
        var outside = await admin.PostBackAsync("/SeltaRa/Admin_Template.aspx?action=add&Dir=/../..", new() { ["TemplateName"] = "out" }, "SaveTemplateButton");
        Assert.Contains("保存模板出错", outside.Html);
        // The refused save must not have written out.html at the web root.
        Assert.False(File.Exists(Shape.Web("out.html")));
    }

    /// <summary>
    /// The view page wraps each config tag's value in a pair of comments and turns a label tag into
    /// an edit icon, leaving other braces, such as the CSS rule, alone.
    /// </summary>
    [Fact]
    public async Task ViewShowsSystemLabelValuesAndLabelIcons()
    {
        string name = "v" + Publish.Stamp() + ".html", file = Path.Combine(Dir, name);
        // Holds two config tags, one label tag, and a CSS rule whose braces must not be taken for
        // a tag.
        File.WriteAllText(file, "<h1>{HL.Config.SiteName}</h1><p>{HL.Config.WebMaster}</p>{HL.Label ID=\"热卖\" }<style>p{color:red}</style>");
        try
        {
            var admin = SignedIn.Admin();
            string view = Shape.TextArea((await admin.GetAsync("/SeltaRa/Admin_TemplateView.aspx?Dir=/" + name)).Html, "TemplateContent");
            // Compared exactly as the page writes it, including the uppercase IMG, the unquoted
            // attributes and the doubled space before the tag's end.
            Assert.Equal("<h1><!--{HL.Config.SiteName}-->美乐商城<!--{HL.Config.SiteName/}--></h1><p><!--{HL.Config.WebMaster}-->站长<!--{HL.Config.WebMaster/}--></p>"
                + "<IMG src=ButtonImage/standard/modeeditbtn.gif alt={HL.Label ID=\"热卖\"  /><style>p{color:red}</style>", view);
            // A file that does not exist gives the read error.
            Assert.Contains("读取模板出错", (await admin.GetAsync("/SeltaRa/Admin_TemplateView.aspx?Dir=/nosuch" + name)).Html);
        }
        finally { File.Delete(file); }
    }

    /// <summary>
    /// One folder per run, removed with everything in it in finally. Each post uses the html of the
    /// previous response, so the listing is always current.
    /// </summary>
    [Fact]
    public async Task FolderViewCreatesCopiesRenamesUploadsAndDeletes()
    {
        // url escapes the slash as %2f, as the page's own links do.
        string folder = "d" + Publish.Stamp(), path = Path.Combine(Dir, folder), url = "/SeltaRa/Admin_ManageTemplate.aspx?Dir=%2f" + folder;
        Directory.CreateDirectory(path);
        File.WriteAllText(Path.Combine(path, "a.html"), "<p>a</p>");
        var admin = SignedIn.Admin();
        try
        {
            var root = await admin.GetAsync("/SeltaRa/Admin_ManageTemplate.aspx");
            // The root listing links subfolders back to this page and links files to the editor.
            Assert.Contains("href=\"?Dir=%2f" + folder + "\">" + folder + "</a>", root.Html);
            Assert.Contains("href=\"Admin_Template.aspx?action=modify&amp;Dir=%2fMemberIndex.html\">MemberIndex.html</a>", root.Html);

            var page = await admin.GetAsync(url);
            Assert.Contains("href=\"Admin_Template.aspx?action=modify&amp;Dir=%2f" + folder + "%2fa.html\">a.html</a>", page.Html);
            page = await admin.PostBackAsync(page.Html, new() { ["AddFolder"] = "sub" }, "AddFolder_Button");
            Assert.True(Directory.Exists(Path.Combine(path, "sub")));
            // ">a.html<" picks the row whose link text is exactly a.html. Its copy is saved with
            // the 复件 prefix and a space.
            page = await admin.PostBackAsync(page.Html, null, Publish.RowCommand(page.Html, ">a.html<", "CopyButton"), "");
            Assert.Equal("<p>a</p>", File.ReadAllText(Path.Combine(path, "复件 a.html")));
            // Renaming posts the current name in old_name and the new one in ReNameText.
            page = await admin.PostBackAsync(page.Html, new() { ["old_name"] = "a.html", ["ReNameText"] = "b.html" }, "ReNameButton");
            Assert.True(File.Exists(Path.Combine(path, "b.html")) && !File.Exists(Path.Combine(path, "a.html")));

            // Upload goes multipart to UploadTemplate. The u8 literal gives UTF-8 bytes, so
            // ReadAllText reads the same text back.
            page = await admin.PostMultipartAsync(page.Html, null, "UploadTemButton", new() { ["UploadTemplate"] = ("up.html", "<p>上传</p>"u8.ToArray()) });
            Assert.Equal("<p>上传</p>", File.ReadAllText(Path.Combine(path, "up.html")));
            // A file with an .exe name is refused and never written to the folder.
            var refused = await admin.PostMultipartAsync(page.Html, null, "UploadTemButton", new() { ["UploadTemplate"] = ("run.exe", new byte[] { 1 }) });
            Assert.Contains("上传模板出错", refused.Html);
            Assert.False(File.Exists(Path.Combine(path, "run.exe")));

            // chkSelect carries a comma list of site paths, so two files are deleted in one post.
            page = await admin.PostBackAsync(page.Html, new() { ["chkSelect"] = $"/Template/Default/{folder}/b.html,/Template/Default/{folder}/up.html" }, "DeleteButton");
            Assert.False(File.Exists(Path.Combine(path, "b.html")) || File.Exists(Path.Combine(path, "up.html")));
            // ">sub<" finds the subfolder's row for its delete button.
            page = await admin.PostBackAsync(page.Html, null, Publish.RowCommand(page.Html, ">sub<", "DelButton"), "");
            Assert.False(Directory.Exists(Path.Combine(path, "sub")));

            // A Dir that leaves the templates, given in the query, gets the parameter error.
            Assert.Contains("参数错误", (await admin.GetAsync("/SeltaRa/Admin_ManageTemplate.aspx?Dir=%2f..%2f..")).Html);
            // url has no '<', so PostBackAsync GETs it first and posts that fresh form. A path
            // outside the templates in chkSelect is refused, and web.config stays.
            Assert.Contains("参数错误", (await admin.PostBackAsync(url, new() { ["chkSelect"] = "/web.config" }, "DeleteButton")).Html);
            Assert.True(File.Exists(Shape.Web("web.config")));
        }
        finally { Directory.Delete(path, true); }
    }
}

/// <summary>These change the site's template project, its settings file and copy its folders, so they run alone.</summary>
[CollectionDefinition("SiteProject", DisableParallelization = true)]
public class SiteProjectCollection { }

/// <summary>
/// Runs in the SiteProject collection declared above, with no other test of that collection at the
/// same time.
/// </summary>
[Collection("SiteProject")]
public class TemplateProjectTests
{
    const string Page = "/SeltaRa/Admin_ManageTemProject.aspx";

    /// <summary>
    /// Copies Default's project row under a new name. coalesce keeps Default's Content when content
    /// is null, while "" replaces it with empty text. Two Shop skins are added for the project,
    /// neither one default, and the new project's ID is returned.
    /// </summary>
    static int CopyOfDefault(string name, string content = null)
    {
        int id = Publish.Int("insert into HL_TemplateProject(TemplateProjectName,Intro,Content,SkinDir,IsDefault) select @n,'测试方案',coalesce(@c,Content),@n,0 from HL_TemplateProject where TemplateProjectName='Default' returning TemplateProjectID",
            ("n", name), ("c", content));
        Db.Execute("insert into HL_Skin(SkinName,SkinType,ProjectName,SkinPath,IsDefault) values('风格','Shop',@n,'/Shop/a.css',0),('风格','Shop',@n,'/Shop/b.css',0)", ("n", name));
        return id;
    }

    /// <summary>
    /// Removes a project row and its skins by name. It is called from finally blocks, so it runs
    /// whether or not the test reached its end.
    /// </summary>
    static void Forget(string name)
    {
        Db.Execute("delete from HL_TemplateProject where TemplateProjectName=@n", ("n", name));
        Db.Execute("delete from HL_Skin where ProjectName=@n", ("n", name));
    }

    [Fact]
    public async Task AnotherProjectBecomesTheSitesAndItsSettingsAreApplied()
    {
        // The settings file is read before anything changes, so finally can write it back.
        string s = Publish.Stamp(), name = "p" + s, config = Shape.Web("App_Data/SiteConfig.config"), before = File.ReadAllText(config);
        // empty has Content "" rather than null, so that copy has no settings at all.
        int id = CopyOfDefault(name), empty = CopyOfDefault("e" + s, "");
        var admin = SignedIn.Admin();
        try
        {
            var list = await admin.GetAsync(Page);
            // Default is the site's project before the switch; the copy is listed as not default.
            Assert.Matches("<td>Default</td><td>是</td>", list.Html);
            Assert.Matches("<td>" + name + "</td><td>否</td>", list.Html);
            // A project without settings is refused before anything changes.
            Assert.Contains("该方案没有模板设置", (await admin.PostBackAsync(list.Html, null, Publish.RowCommand(list.Html, "<td>e" + s + "<", "SetDefaultButton"), "")).Html);

            var after = await admin.PostBackAsync(list.Html, null, Publish.RowCommand(list.Html, "<td>" + name + "<", "SetDefaultButton"), "");
            Assert.Matches("<td>" + name + "</td><td>是</td>", after.Html);
            // string_agg over the rows with IsDefault=1 equals name only when exactly one project
            // is default.
            Assert.Equal(name, Publish.Str("select string_agg(TemplateProjectName,',') from HL_TemplateProject where IsDefault=1"));
            // Of the two skins, /Shop/a.css, inserted first, becomes the project's default.
            Assert.Equal("/Shop/a.css", Publish.Str("select SkinPath from HL_Skin where ProjectName=@n and IsDefault=1", ("n", name)));
            string set = File.ReadAllText(config);
            // The copy's Content came from Default, so the settings written to the file still name
            // /Template/Default/.
            Assert.Contains("<TemplateDir>/Template/Default/</TemplateDir>", set);
            Assert.Contains("<MemberSuccess>MemberSuccess.html</MemberSuccess>", set);

            // Switching back through the page shows Default as the site's project again.
            var back = await admin.PostBackAsync(after.Html, null, Publish.RowCommand(after.Html, "<td>Default<", "SetDefaultButton"), "");
            Assert.Matches("<td>Default</td><td>是</td>", back.Html);
        }
        finally
        {
            // finally sets the default flags directly, in case the test stopped before switching
            // back. It then restores the settings file and removes both projects.
            Db.Execute("update HL_TemplateProject set IsDefault=case when TemplateProjectName='Default' then 1 else 0 end");
            File.WriteAllText(config, before);
            Forget(name);
            Forget("e" + s);
        }
    }

    [Fact]
    public async Task ProjectIsUninstalledWithItsSkins()
    {
        // CopyOfDefault also adds two skins, so the uninstall must remove rows from both tables.
        string name = "u" + Publish.Stamp();
        CopyOfDefault(name);
        var admin = SignedIn.Admin();
        var list = await admin.GetAsync(Page);
        var after = await admin.PostBackAsync(list.Html, null, Publish.RowCommand(list.Html, "<td>" + name + "<", "UnInstallProButton"), "");
        Assert.DoesNotContain("<td>" + name + "</td>", after.Html);
        Assert.Equal(0, Publish.Int("select count(*) from HL_TemplateProject where TemplateProjectName=@n", ("n", name)));
        Assert.Equal(0, Publish.Int("select count(*) from HL_Skin where ProjectName=@n", ("n", name)));
    }

    [Fact]
    public async Task ProjectIsCopiedWithItsTemplatesAndSkins()
    {
        // Copying creates folders under Skin and Template named after the project. finally removes
        // both folders and the rows.
        string name = "c" + Publish.Stamp(), skin = Shape.Web("Skin/" + name), templates = Shape.Web("Template/" + name);
        var admin = SignedIn.Admin();
        try
        {
            var list = await admin.GetAsync(Page);
            // The copy command on Default's row opens a form naming the source project.
            var form = await admin.PostBackAsync(list.Html, null, Publish.RowCommand(list.Html, "<td>Default<", "CopyProButton"), "");
            Assert.Contains("复制方案：Default", form.Html);
            // Button1 submits the copy form with the new project name and skin folder.
            var done = await admin.PostBackAsync(form.Html, new() { ["TemplateProjectName"] = name, ["SkinDir"] = name }, "Button1");
            Assert.Contains("<td>" + name + "</td><td>否</td><td>" + name + "</td>", done.Html);
            // The copy's Content starts with a template folder of its own name.
            Assert.StartsWith("<TemplateDir>/Template/" + name + "/</TemplateDir>", Publish.Str("select Content from HL_TemplateProject where TemplateProjectName=@n", ("n", name)));
            // The copy gets as many skins as Default has.
            Assert.Equal(Publish.Int("select count(*) from HL_Skin where ProjectName='Default'"), Publish.Int("select count(*) from HL_Skin where ProjectName=@n", ("n", name)));
            Assert.True(File.Exists(Path.Combine(skin, "Shop", "default.css")));
            Assert.True(File.Exists(Path.Combine(templates, "MemberIndex.html")));
            // The project's settings file is renamed after the new project.
            Assert.True(File.Exists(Path.Combine(templates, name + ".config")) && !File.Exists(Path.Combine(templates, "Default.config")));

            // Refused posts the copy form with each bad pair, blocking on the post's result.
            string Refused(string project, string dir) => admin.PostBackAsync(form.Html, new() { ["TemplateProjectName"] = project, ["SkinDir"] = dir }, "Button1").Result.Html;
            Assert.Contains("方案已存在！", Refused("Default", "x" + name));
            Assert.Contains("风格目录不能为空！", Refused("x" + name, ""));
            Assert.Contains("风格目录已经存在！", Refused("x" + name, "Default"));
            // A skin folder that climbs out with ../ is refused.
            Assert.Contains("风格目录无效！", Refused("x" + name, "../x" + name));
            Assert.Contains("方案名称无效！", Refused("", "x" + name));
            // The refused copies must not have made their skin folder.
            Assert.False(Directory.Exists(Shape.Web("Skin/x" + name)));
        }
        finally
        {
            if (Directory.Exists(skin)) Directory.Delete(skin, true);
            if (Directory.Exists(templates)) Directory.Delete(templates, true);
            Forget(name);
        }
    }

    /// <summary>
    /// OutPutBtn sends the archive back in the response and leaves it at Template/Default.rar,
    /// which finally deletes.
    /// </summary>
    [Fact]
    public async Task DefaultProjectIsExportedAsAnArchive()
    {
        var admin = SignedIn.Admin();
        string archive = Shape.Web("Template/Default.rar");
        try
        {
            var download = await admin.PostBackAsync(Page, null, "OutPutBtn");
            // Zip archives begin with the bytes PK, so the body is the archive and not an html
            // page.
            Assert.StartsWith("PK", download.Html);
            Assert.DoesNotContain("<html", download.Html);
            using var zip = ZipFile.OpenRead(archive);
            // Entries are sorted ordinally, so the comparison does not depend on the order they
            // were written.
            Assert.Equal(new[] { "Skin/Default/Member/default.css", "Skin/Default/Shop/default.css", "Skin/Default/Special/default.css", "Template/Default/Default.config" },
                zip.Entries.Select(e => e.FullName).OrderBy(n => n, StringComparer.Ordinal));
            using var config = new StreamReader(zip.GetEntry("Template/Default/Default.config").Open());
            string text = config.ReadToEnd();
            // The exported settings carry the project's intro, skin folder and template settings,
            // then each skin as an item with its default flag.
            Assert.Contains("<Intro>默认方案</Intro><SkinDir>Default</SkinDir><TemplateSetList>", text);
            Assert.Contains("<SkinPath>/Shop/default.css</SkinPath><SkinType>Shop</SkinType><SkinPreviewImg></SkinPreviewImg><IsDefault>1</IsDefault>", text);
        }
        finally { File.Delete(archive); }
    }
}

/// <summary>
/// Installs a template project from its settings file, found by browsing the Template folder on the
/// install page.
/// </summary>
public class ProjectInstallTests
{
    const string Page = "/SeltaRa/Admin_TemProjectInstall.aspx";

    [Fact]
    public async Task AdministratorBrowsesToAProjectFileAndInstallsIt()
    {
        string name = "i" + Publish.Stamp(), folder = Shape.Web("Template/" + name);
        Directory.CreateDirectory(folder);
        // The settings file is named after its folder and holds two Shop skins, the first one
        // marked default.
        File.WriteAllText(Path.Combine(folder, name + ".config"), "<?xml version=\"1.0\" encoding=\"utf-8\"?><root><Intro>安装的方案</Intro><SkinDir>" + name
            + "</SkinDir><TemplateSetList><Index>Index.html</Index></TemplateSetList><Skin>"
            + "<Item><SkinName>蓝</SkinName><SkinPath>/Shop/blue.css</SkinPath><SkinType>Shop</SkinType><SkinPreviewImg></SkinPreviewImg><IsDefault>1</IsDefault></Item>"
            + "<Item><SkinName>红</SkinName><SkinPath>/Shop/red.css</SkinPath><SkinType>Shop</SkinType><SkinPreviewImg></SkinPreviewImg><IsDefault>0</IsDefault></Item></Skin></root>");
        var admin = SignedIn.Admin();
        try
        {
            // %5c is an escaped backslash. path is the folder under the web root to list.
            var top = await admin.GetAsync(Page + "?obj=x&style=1&path=%5cTemplate");
            Assert.Contains("return infiler('%5cTemplate%5c" + name + "')\">" + name + "</a>", top.Html);
            // At the top of the Template folder no parent-folder entry is shown.
            Assert.DoesNotContain(">上一级</div>", top.Html);
            var inFolder = await admin.GetAsync(Page + "?obj=x&path=%5cTemplate%5c" + name);
            Assert.Contains("Clickfile('" + name + ".config')\" >" + name + "</a>", inFolder.Html);
            // The folder page puts the current path into a script string, with each backslash
            // escaped.
            Assert.Contains("\"\\\\Template\\\\" + name + "\\\\\" + name", inFolder.Html);

            // filename names the settings file by its site path, with backslashes.
            var done = await admin.PostBackAsync(inFolder.Html, new() { ["filename"] = "\\Template\\" + name + "\\" + name + ".config" }, "OK");
            Assert.Contains("方案安装成功", done.Html);
            Assert.Equal("安装的方案 " + name, Publish.Str("select Intro||' '||SkinDir from HL_TemplateProject where TemplateProjectName=@n", ("n", name)));
            // Content begins with a template folder built from the project name, followed by the
            // file's own elements.
            Assert.StartsWith("<TemplateDir>/Template/" + name + "/</TemplateDir><Intro>安装的方案</Intro>", Publish.Str("select Content from HL_TemplateProject where TemplateProjectName=@n", ("n", name)));
            // Skins keep the file's order (by SkinID) and their default flags.
            Assert.Equal("/Shop/blue.css 1,/Shop/red.css 0", Publish.Str("select string_agg(SkinPath||' '||IsDefault,',' order by SkinID) from HL_Skin where ProjectName=@n", ("n", name)));

            // Installing the same file again is refused because the project already exists.
            Assert.Contains("方案已存在！", (await admin.PostBackAsync(inFolder.Html, new() { ["filename"] = "\\Template\\" + name + "\\" + name + ".config" }, "OK")).Html);
        }
        finally
        {
            Directory.Delete(folder, true);
            Db.Execute("delete from HL_TemplateProject where TemplateProjectName=@n", ("n", name));
            Db.Execute("delete from HL_Skin where ProjectName=@n", ("n", name));
        }
    }

    /// <summary>
    /// A path outside the site, an empty file name and unreadable XML each give their own error.
    /// </summary>
    [Fact]
    public async Task InstallRefusesAnEmptyNameABrokenFileAndPathsOutsideTheSite()
    {
        var admin = SignedIn.Admin();
        Assert.Contains("路径错误！", (await admin.GetAsync(Page + "?path=%5c..%5c..")).Html);
        Assert.Contains("文件名空！", (await admin.PostBackAsync(Page, new() { ["filename"] = "" }, "OK")).Html);
        string broken = Shape.Web("Template/b" + Publish.Stamp() + ".config");
        // The root element is never closed, so the file cannot be read as XML.
        File.WriteAllText(broken, "<root><Intro>");
        try
        {
            Assert.Contains("安装方案失败", (await admin.PostBackAsync(Page, new() { ["filename"] = "\\Template\\" + Path.GetFileName(broken) }, "OK")).Html);
        }
        finally { File.Delete(broken); }
    }
}

/// <summary>
/// Skins are added and edited through the skin form, with checks in HL_Skin and on the css and
/// preview files written to disk.
/// </summary>
public class SkinTests
{
    /// <summary>
    /// Image bytes uploaded as pic.gif and compared byte for byte with the stored preview.
    /// </summary>
    static readonly byte[] Gif = Convert.FromBase64String("R0lGODlhAQABAIAAAP///wAAACwAAAAAAQABAAACAkQBADs=");

    /// <summary>
    /// The skin pages are opened with the skin list as Referer. It is set on Http's default
    /// headers, so every request of this Site sends it; NoRedirect is a separate client and is not
    /// changed.
    /// </summary>
    static Site FromSkinList()
    {
        var admin = SignedIn.Admin();
        admin.Http.DefaultRequestHeaders.Referrer = new Uri(Site.Url + "/SeltaRa/Admin_SkinManage.aspx");
        return admin;
    }

    [Fact]
    public async Task AdministratorAddsASkinToTheSitesProject()
    {
        string name = "s" + Publish.Stamp(), css = Shape.Web("Skin/Default/Basic/" + name + ".css");
        var admin = FromSkinList();
        try
        {
            var form = await admin.GetAsync("/SeltaRa/Admin_AddSkin.aspx?Action=Add&SkinType=Basic");
            // SkinType=Basic in the query preselects Basic, so the posted form carries it.
            Assert.Contains("<option selected=\"selected\" value=\"Basic\">", form.Html);
            // Multipart is used because the form has a file input. Skin_css is written as the
            // style sheet's text.
            var added = await admin.PostMultipartAsync(form.Html, new() { ["SkinName"] = "风格" + name, ["Skin_ProjectName"] = name, ["Skin_css"] = "p { color: red; }" },
                "AddSkinButton", new() { ["FileUpload1"] = ("pic.gif", Gif) });
            Assert.Contains("添加成功，需要继续添加吗？", added.Html);
            Assert.Contains("window.location.href='Admin_SkinManage.aspx?t='", added.Html);
            // ProjectName comes out as Default even though Skin_ProjectName was posted as name.
            // \d+ accepts whatever number the preview file name carries.
            Assert.Matches("^Basic Default /Basic/" + name + @"\.css /UploadFile/Preview/Basic_preview__Basic_\d+\.gif 0$",
                Publish.Str("select SkinType||' '||ProjectName||' '||SkinPath||' '||SkinPreviewImg||' '||IsDefault from HL_Skin where SkinName=@n", ("n", "风格" + name)));
            Assert.Equal("p { color: red; }", File.ReadAllText(css));
        }
        finally
        {
            File.Delete(css);
            // coalesce(max(...),'x') gives 'x' when no row exists, so File.Delete gets a path that
            // names no file instead of null, which it would reject.
            File.Delete(Shape.Web(Publish.Str("select coalesce(max(SkinPreviewImg),'x') from HL_Skin where SkinName=@n", ("n", "风格" + name))));
            Db.Execute("delete from HL_Skin where SkinName=@n", ("n", "风格" + name));
        }
    }

    /// <summary>
    /// Two uploads of the same type must get different preview files, each holding its own bytes.
    /// </summary>
    [Fact]
    public async Task TwoSkinsOfOneTypeKeepTheirOwnPreviews()
    {
        string name = "t" + Publish.Stamp();
        // A second, different image, so the two previews can be told apart by their content.
        byte[] other = Convert.FromBase64String("R0lGODlhAQABAIAAAAAAAP///yH5BAEAAAAALAAAAAABAAEAAAIBRAA7");
        var admin = FromSkinList();
        try
        {
            // Each skin posts a freshly fetched add form.
            foreach (var (n, pic) in new[] { ("甲", Gif), ("乙", other) })
                await admin.PostMultipartAsync((await admin.GetAsync("/SeltaRa/Admin_AddSkin.aspx?Action=Add&SkinType=Shop")).Html,
                    new() { ["SkinName"] = n + name, ["Skin_ProjectName"] = n + name }, "AddSkinButton", new() { ["FileUpload1"] = ("pic.gif", pic) });
            string first = Publish.Str("select SkinPreviewImg from HL_Skin where SkinName=@n", ("n", "甲" + name));
            string second = Publish.Str("select SkinPreviewImg from HL_Skin where SkinName=@n", ("n", "乙" + name));
            Assert.NotEqual(first, second);
            Assert.Equal(Gif, File.ReadAllBytes(Shape.Web(first)));
            Assert.Equal(other, File.ReadAllBytes(Shape.Web(second)));
        }
        finally
        {
            foreach (string n in new[] { "甲", "乙" })
            {
                // Cleanup runs for both skins whether or not the uploads succeeded.
                File.Delete(Shape.Web("Skin/Default/Shop/" + n + name + ".css"));
                File.Delete(Shape.Web(Publish.Str("select coalesce(max(SkinPreviewImg),'x') from HL_Skin where SkinName=@n", ("n", n + name))));
                Db.Execute("delete from HL_Skin where SkinName=@n", ("n", n + name));
            }
        }
    }

    [Fact]
    public async Task AdministratorEditsASkinAndItsStyleSheet()
    {
        string name = "e" + Publish.Stamp(), css = Shape.Web("Skin/Default/Basic/" + name + ".css");
        // The css path points at a file that does not exist yet.
        int id = Publish.Int("insert into HL_Skin(SkinName,SkinType,ProjectName,SkinPath) values(@n,'Basic','Default',@p) returning SkinID", ("n", name), ("p", "/Basic/" + name + ".css"));
        var admin = FromSkinList();
        try
        {
            // a skin whose style sheet is missing says so in the text box
            Assert.Contains("请清空风格内容后并修改风格路径保存后再进行修改!", (await admin.GetAsync("/SeltaRa/Admin_AddSkin.aspx?SkinID=" + id)).Html);
            // The Basic folder is created first, in case it is absent.
            Directory.CreateDirectory(Path.GetDirectoryName(css));
            File.WriteAllText(css, "h1 { margin: 0; }");
            var form = await admin.GetAsync("/SeltaRa/Admin_AddSkin.aspx?SkinID=" + id);
            // The textarea's id is FormView1_Skin_css. The post below sends Skin_css, which
            // PostAsync resolves to the full name ending in $Skin_css.
            Assert.Equal("h1 { margin: 0; }", Shape.TextArea(form.Html, "FormView1_Skin_css"));
            Assert.Contains("value=\"" + name + "\"", form.Html);

            // IsDefault "on" ticks the checkbox, as a browser sends it.
            var saved = await admin.PostBackAsync(form.Html, new() { ["SkinName"] = name + "新", ["Skin_css"] = "h1 { margin: 1px; }", ["IsDefault"] = "on" }, "UpdateSkinButton");
            Assert.Contains("修改成功！", saved.Html);
            // The new name and the default flag are joined with a space.
            Assert.Equal(name + "新 1", Publish.Str("select SkinName||' '||IsDefault from HL_Skin where SkinID=@i", ("i", id)));
            Assert.Equal("h1 { margin: 1px; }", File.ReadAllText(css));
        }
        finally
        {
            File.Delete(css);
            Db.Execute("delete from HL_Skin where SkinID=@i", ("i", id));
        }
    }
}

/// <summary>
/// Signs in administrators whose group holds only chosen rights and checks that the pages refuse
/// them or render their action buttons disabled.
/// </summary>
public class SiteShapeRightsTests
{
    /// <summary>An administrator (not a super one) whose group holds only these rights, signed in on a new Site.</summary>
    static Site AdminWith(string powers)
    {
        // A new administrator name, with the password stored as the lowercase MD5 hex of a fixed
        // word, as in the sign-in cookie.
        string name = "a" + Publish.Stamp(), pass = SignedIn.Md5("pass1234");
        // Powers turns the comma list into 201 flags joined by '|'. "" sets none, and "44" sets
        // only flag 44.
        int group = Publish.Int("insert into HL_AdminGroup(GroupName,AdminPower) values(@n,@p) returning GroupID", ("n", "组" + name), ("p", SignedIn.Powers(powers)));
        // GroupIDs takes the group id as text.
        int id = Publish.Int("insert into HL_Admin(AdminName,Password,GroupIDs) values(@n,@p,@g) returning AdminID", ("n", name), ("p", pass), ("g", group.ToString()));
        var site = new Site();
        site.Cookies.Add(new Uri(Site.Url), new Cookie("Melnenex_AdminID", id.ToString(), "/"));
        site.Cookies.Add(new Uri(Site.Url), new Cookie("Melnenex_AdminPassword", pass, "/"));
        // Every request of this Site carries the back-office main page as Referer.
        site.Http.DefaultRequestHeaders.Referrer = new Uri(Site.Url + "/SeltaRa/Admin_Main.aspx");
        return site;
    }

    [Fact]
    public async Task PagesAskForTheirRights()
    {
        // Right 44 alone opens none of these pages.
        var viewer = AdminWith("44");
        foreach (string page in new[] { "Admin_Lable.aspx", "Admin_AddLabel.aspx?action=add", "Admin_PageLable.aspx", "Admin_AddPageLabel.aspx", "Admin_TemProjectInstall.aspx", "Admin_AddSkin.aspx?Action=Add" })
            Assert.Contains("您没有此操作的权限", (await viewer.GetAsync("/SeltaRa/" + page)).Html);
        // With no rights at all, even the project list is shut.
        Assert.Contains("您没有此操作的权限", (await AdminWith("").GetAsync("/SeltaRa/Admin_ManageTemProject.aspx")).Html);

        // right 44 shows templates and projects; changing them asks for 45 and 46
        var templates = await viewer.GetAsync("/SeltaRa/Admin_ManageTemplate.aspx");
        // [^>]* keeps the match inside one tag, where name comes before disabled.
        Assert.Matches("name=\"DeleteButton\"[^>]*disabled=\"disabled\"", templates.Html);
        Assert.Matches("name=\"CreateTemplateButton\"[^>]*disabled=\"disabled\"", templates.Html);
        string name = "r" + Publish.Stamp();
        // A project row the viewer can see, so its row commands can be tried.
        Db.Execute("insert into HL_TemplateProject(TemplateProjectName,Content,SkinDir) values(@n,'<TemplateDir>/x/</TemplateDir>',@n)", ("n", name));
        try
        {
            var projects = await viewer.GetAsync("/SeltaRa/Admin_ManageTemProject.aspx");
            Assert.Contains("您没有此操作的权限", (await viewer.PostBackAsync(projects.Html, null, Publish.RowCommand(projects.Html, "<td>" + name + "<", "SetDefaultButton"), "")).Html);
            Assert.Contains("您没有此操作的权限", (await viewer.PostBackAsync(projects.Html, null, Publish.RowCommand(projects.Html, "<td>" + name + "<", "UnInstallProButton"), "")).Html);
            // IsDefault is still 0, so the refused set-default changed nothing.
            Assert.Equal("0", Publish.Str("select IsDefault from HL_TemplateProject where TemplateProjectName=@n", ("n", name)));
        }
        finally { Db.Execute("delete from HL_TemplateProject where TemplateProjectName=@n", ("n", name)); }
    }
}
