using System.IO.Compression;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Issue 14: administrators shape the site - labels, page labels, templates, template projects and skins.</summary>
public static class Shape
{
    public static string Stamp() => Publish.Stamp();
    public static int Int(string sql, params (string, object)[] ps) => Publish.Int(sql, ps);
    public static string Str(string sql, params (string, object)[] ps) => Publish.Str(sql, ps);
    public static string Web(string path) => Path.Combine(Publish.WebRoot, path.TrimStart('/'));

    /// <summary>A label row as the wizard writes it (Define holds the data type, the query and the parms).</summary>
    public static int NewLabel(string name, string type = "测试", string dataType = "static", string template = "<b>x</b>", string sql = "",
        string parms = "", string outPutType = "activity", string staticOutPut = "", string labelType = "simple")
    {
        string define = $"<root><LabelDataType>{dataType}</LabelDataType><CacheTime>0</CacheTime><ConnStr /><SqlStr>{WebUtility.HtmlEncode(sql)}</SqlStr><PageSqlStr /><EnablePage />{parms}</root>";
        return Int("insert into HL_Label(Name,Type,LabelDataType,LabelType,OutType,Define,Template,SqlStr,OutPutType,StaticOutPut) values(@n,@t,@d,@l,@l,@f,@p,@s,@o,@so) returning ID",
            ("n", name), ("t", type), ("d", dataType), ("l", labelType), ("f", define), ("p", template), ("s", sql), ("o", outPutType), ("so", staticOutPut));
    }

    public static string Parm(string name, string def, string intro) => $"<parms><name>{name}</name><default>{def}</default><intro>{intro}</intro></parms>";

    /// <summary>The text of the page's text box (textarea) with that id, decoded.</summary>
    public static string TextArea(string html, string id)
        => WebUtility.HtmlDecode(Regex.Match(html, "<textarea[^>]*id=\"" + id + "\"[^>]*>(.*?)</textarea>", RegexOptions.Singleline).Groups[1].Value).TrimStart('\r', '\n', '\t'); // Mono writes a tab before the text
}

public class LabelTests
{
    [Fact]
    public async Task WizardAddsAStaticLabelWithAParameter()
    {
        string name = "标签" + Shape.Stamp();
        var admin = SignedIn.Admin();
        var parms = await admin.PostBackAsync("/SeltaRa/Admin_AddLabel.aspx?action=add", new()
        {
            ["LabelName"] = name, ["LabelClass"] = "向导", ["LabelIntro"] = "说明", ["LabelDataSourceSet"] = "static", ["LabelCacheTime"] = "60"
        }, "NextSetp");
        Assert.EndsWith("Admin_LabelParms.aspx?action=add&id=0&name=" + name, parms.Url.ToString());

        parms = await admin.PostBackAsync(parms.Html, new() { ["AddName"] = "who", ["AddDefault"] = "世界", ["AddIntro"] = "称呼" }, "AddButton");
        Assert.Contains("<td>who</td><td>世界</td><td>称呼</td>", parms.Html);
        var content = await admin.PostBackAsync(parms.Html, null, "NextStepButton");
        Assert.Contains("Admin_LabelTemplateStatic.aspx?action=add", content.Url.ToString());
        Assert.Contains("dit(2)\" class=\"label_square\" value=\"who\">称呼", content.Html);

        var list = await admin.PostBackAsync(content.Html, new() { ["TemplateContent"] = "<b>你好，{$who}</b>" }, "FinishButton");
        Assert.EndsWith("/SeltaRa/Admin_Lable.aspx", list.Url.AbsolutePath);
        Assert.Contains(name, list.Html);
        Assert.Equal("向导 static simple 60 <b>你好，{$who}</b>", Shape.Str("select Type||' '||LabelDataType||' '||LabelType||' '||CacheTime||' '||Template from HL_Label where Name=@n", ("n", name)));
        Assert.Contains("<parms><name>who</name><default>世界</default><intro>称呼</intro></parms>", Shape.Str("select Define from HL_Label where Name=@n", ("n", name)));
    }

    [Fact]
    public async Task FirstStepRefusesAnEmptyNameAnEmptyClassAndATakenName()
    {
        string taken = "已有" + Shape.Stamp();
        Shape.NewLabel(taken);
        var admin = SignedIn.Admin();
        Assert.Contains("请输入标签名称！", (await admin.PostBackAsync("/SeltaRa/Admin_AddLabel.aspx?action=add", new() { ["LabelClass"] = "类" }, "NextSetp")).Html);
        Assert.Contains("请输入标签分类", (await admin.PostBackAsync("/SeltaRa/Admin_AddLabel.aspx?action=add", new() { ["LabelName"] = "新" + taken }, "NextSetp")).Html);
        Assert.Contains("标签名称重复！", (await admin.PostBackAsync("/SeltaRa/Admin_AddLabel.aspx?action=add", new() { ["LabelName"] = taken, ["LabelClass"] = "类" }, "NextSetp")).Html);
    }

    [Fact]
    public async Task EditPageOffersTheOtherStepsAndSavesTheHeader()
    {
        string name = "改标签" + Shape.Stamp();
        int id = Shape.NewLabel(name, parms: Shape.Parm("p", "1", "页"));
        var admin = SignedIn.Admin();
        var form = await admin.GetAsync("/SeltaRa/Admin_AddLabel.aspx?id=" + id);
        Assert.Contains("value=\"" + name + "\"", form.Html);
        Assert.Contains("Admin_LabelTemplateStatic.aspx?action=modify&amp;id=" + id, form.Html);

        var saved = await admin.PostBackAsync(form.Html, new() { ["LabelName"] = name + "新", ["LabelClass"] = "新类", ["LabelOutPutType"] = "static", ["StaticLabelOutPutName"] = "out" + id }, "SaveButton");
        Assert.Contains("修改成功", saved.Html);
        Assert.Equal(name + "新 新类 static out" + id + ".js", Shape.Str("select Name||' '||Type||' '||OutPutType||' '||StaticOutPut from HL_Label where ID=@i", ("i", id)));
        Assert.Contains("<name>p</name>", Shape.Str("select Define from HL_Label where ID=@i", ("i", id)));
    }

    [Fact]
    public async Task ListFiltersCopiesAndDeletes()
    {
        string s = Shape.Stamp(), type = "类" + s;
        int a = Shape.NewLabel("甲" + s, type), b = Shape.NewLabel("乙" + s, type), c = Shape.NewLabel("丙" + s, type);
        Shape.NewLabel("丁" + s, "别类" + s);
        var admin = SignedIn.Admin();
        var list = await admin.GetAsync("/SeltaRa/Admin_Lable.aspx?type=" + Uri.EscapeDataString(type));
        Assert.Contains("甲" + s, list.Html);
        Assert.DoesNotContain("丁" + s, list.Html);
        Assert.Contains(">" + type + "</a> | ", list.Html);

        var found = await admin.PostBackAsync(list.Html, new() { ["Txtkeyword"] = "乙" + s }, "Sreach");
        Assert.Contains("乙" + s, found.Html);
        Assert.DoesNotContain("甲" + s, found.Html);

        var copied = await admin.PostBackAsync(list.Html, null, Publish.RowCommand(list.Html, "甲" + s, "CopyButton"), "");
        Assert.Contains("甲" + s + "_复件", copied.Html);
        Assert.Equal(1, Shape.Int("select count(*) from HL_Label where Name=@n", ("n", "甲" + s + "_复件")));

        var deleted = await admin.PostBackAsync(list.Html, null, Publish.RowCommand(list.Html, "甲" + s, "DeleteButton"), "");
        Assert.DoesNotContain(">甲" + s + "<", deleted.Html);
        Assert.Equal(0, Shape.Int("select count(*) from HL_Label where ID=@i", ("i", a)));

        // the ticked IDs must be a list of numbers
        await admin.PostBackAsync(list.Html, new() { ["IDs"] = b + ",x" }, "DeleteALL");
        Assert.Equal(1, Shape.Int("select count(*) from HL_Label where ID=@i", ("i", b)));
        await admin.PostBackAsync(list.Html, new() { ["IDs"] = b + "," + c }, "DeleteALL");
        Assert.Equal(0, Shape.Int("select count(*) from HL_Label where ID in (@b,@c)", ("b", b), ("c", c)));
    }

    const string Xslt = "<?xml version=\"1.0\" encoding=\"utf-8\"?><xsl:transform version=\"1.0\" xmlns:xsl=\"http://www.w3.org/1999/XSL/Transform\">"
        + "<xsl:output method=\"html\" /><xsl:param name=\"owner\" /><xsl:template match=\"/NewDataSet\"><ul><xsl:for-each select=\"Table\"><li><xsl:value-of select=\"title\" /></li></xsl:for-each></ul></xsl:template></xsl:transform>";

    [Fact]
    public async Task QueryLabelTemplateIsPreviewedSavedAndWrittenAsAScript()
    {
        string s = Shape.Stamp(), name = "查询" + s;
        Db.Execute("insert into HL_Announce(AnnounceTitle,AnnounceContent,AnnounceOwner,AnnounceEnd) values(@t,'x',@o,'2099-01-01')", ("t", "公告" + s), ("o", s));
        int id = Shape.NewLabel(name, dataType: "sql", template: Xslt, sql: "select top 5 AnnounceTitle as Title from HL_Announce where AnnounceOwner=@owner",
            parms: Shape.Parm("owner", "nobody", "发布人"), outPutType: "static", staticOutPut: "q" + s + ".js", labelType: "programe");
        var admin = SignedIn.Admin();
        string url = "/SeltaRa/Admin_LabelTemplate.aspx?action=modify&id=" + id + "&name=" + Uri.EscapeDataString(name);
        var page = await admin.GetAsync(url);
        Assert.Equal(Xslt, Shape.TextArea(page.Html, "TemplateContent"));
        Assert.Contains("value=\"<xsl:value-of select=&quot;$owner&quot; />\">发布人", page.Html);

        string tag = "{HL.Label ID=\"" + name + "\" owner=\"" + s + "\" }";
        var preview = await admin.PostBackAsync(page.Html, new() { ["LabelName"] = tag }, "ShowButton2");
        Assert.Matches(@"<ul>\s*<li>公告" + s + @"</li>\s*</ul>", preview.Html);

        string file = Shape.Web("Label/LabelOutPut/q" + s + ".js");
        try
        {
            var created = await admin.PostBackAsync(page.Html, new() { ["LabelName"] = tag }, "CreateLabelButton");
            Assert.Contains("标签生成成功", created.Html);
            Assert.Matches(@"^document.write\(""<ul>\s*<li>公告" + s + @"</li>\s*</ul>""\);$", File.ReadAllText(file));
        }
        finally { File.Delete(file); }

        string changed = Xslt.Replace("<ul>", "<ol>").Replace("</ul>", "</ol>");
        var done = await admin.PostBackAsync(page.Html, new() { ["TemplateContent"] = changed }, "FinishButton");
        Assert.EndsWith("/SeltaRa/Admin_Lable.aspx", done.Url.AbsolutePath);
        Assert.Equal(changed, Shape.Str("select Template from HL_Label where ID=@i", ("i", id)));
    }

    [Fact]
    public async Task TemplateStepsRefuseMissingOrBrokenLabels()
    {
        string broken = "坏" + Shape.Stamp();
        int id = Shape.Int("insert into HL_Label(Name,Type,LabelDataType,Define) values(@n,'测试','sql','') returning ID", ("n", broken));
        var admin = SignedIn.Admin();
        Assert.Contains("错误的标签！", (await admin.GetAsync("/SeltaRa/Admin_LabelTemplate.aspx?action=modify&id=" + id + "&name=" + Uri.EscapeDataString(broken))).Html);
        Assert.Contains("没有找到相关数据", (await admin.GetAsync("/SeltaRa/Admin_LabelTemplate.aspx?action=modify&id=0&name=nosuch" + broken)).Html);
        Assert.Contains("找不到标签！可能已被删除！", (await admin.GetAsync("/SeltaRa/Admin_LabelTemplateStatic.aspx?action=modify&id=999999&name=nosuch" + broken)).Html);
    }

    [Fact]
    public async Task StaticLabelContentIsPreviewedWithPageLabelsSavedAndWritten()
    {
        string s = Shape.Stamp(), name = "静态" + s;
        Db.Execute("insert into HL_PageLabel(Name,Type,Template) values(@n,'测试','<i>页面片段</i>')", ("n", "片段" + s));
        int id = Shape.NewLabel(name, template: "<p>旧</p>", outPutType: "static", staticOutPut: "s" + s + ".html");
        var admin = SignedIn.Admin();
        var list = await admin.GetAsync("/SeltaRa/Admin_Lable.aspx?keyword=" + Uri.EscapeDataString(name));
        var page = await admin.PostBackAsync(list.Html, null, Publish.RowCommand(list.Html, name, "ContentButton"), "");
        Assert.Contains("/SeltaRa/Admin_LabelTemplateStatic.aspx?action=modify&id=" + id, page.Url.ToString());
        Assert.Equal("<p>旧</p>", Shape.TextArea(page.Html, "TemplateContent"));

        string content = "<p>{HL.PageLabel ID=\"片段" + s + "\" }{HL.Config.SiteName}</p>";
        var preview = await admin.PostBackAsync(page.Html, new() { ["TemplateContent"] = content }, "ShowButton2");
        Assert.Contains("<p><i>页面片段</i>美乐商城</p>", preview.Html);
        var source = await admin.PostBackAsync(preview.Html, null, "ShowButton3");
        Assert.Contains("&lt;p&gt;&lt;i&gt;页面片段&lt;/i&gt;美乐商城&lt;/p&gt;", source.Html);

        await admin.PostBackAsync(page.Html, new() { ["TemplateContent"] = content }, "FinishButton");
        Assert.Equal(content, Shape.Str("select Template from HL_Label where ID=@i", ("i", id)));
        string file = Shape.Web("Label/LabelOutPut/s" + s + ".html");
        try
        {
            Assert.Contains("标签生成成功", (await admin.PostBackAsync(page.Html, null, "CreateLabelButton")).Html);
            Assert.Equal("<p><i>页面片段</i>美乐商城</p>", File.ReadAllText(file));
            File.Delete(file);
            await admin.GetAsync("/SeltaRa/Admin_Lable.aspx?action=updateLabel&id=" + id);
            Assert.True(File.Exists(file));
        }
        finally { File.Delete(file); }
    }

    [Fact]
    public async Task ParameterStepSavesTheParametersOfALabel()
    {
        string name = "参" + Shape.Stamp();
        int id = Shape.NewLabel(name, parms: Shape.Parm("a", "1", "甲") + Shape.Parm("b", "2", "乙"));
        var admin = SignedIn.Admin();
        var page = await admin.GetAsync("/SeltaRa/Admin_LabelParms.aspx?action=modify&id=" + id + "&name=" + Uri.EscapeDataString(name));
        Assert.Contains("<td>a</td><td>1</td><td>甲</td>", page.Html);
        page = await admin.PostBackAsync(page.Html, null, "GridView1", "Delete$0");
        Assert.DoesNotContain("<td>a</td>", page.Html);
        // a parameter without a name is called 参数
        page = await admin.PostBackAsync(page.Html, new() { ["AddDefault"] = "3", ["AddIntro"] = "丙" }, "AddButton");
        Assert.Contains("<td>参数</td><td>3</td><td>丙</td>", page.Html);

        Assert.Contains("修改成功", (await admin.PostBackAsync(page.Html, null, "UpdateButton")).Html);
        var parms = Regex.Matches(Shape.Str("select Define from HL_Label where ID=@i", ("i", id)), "<name>([^<]*)</name>").Select(m => m.Groups[1].Value);
        Assert.Equal(new[] { "b", "参数" }, parms);
    }
}
