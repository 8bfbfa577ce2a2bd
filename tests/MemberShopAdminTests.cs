using System.Net;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Issue 10: administrators manage members and their groups, shop groups, identity checks, cities and
/// areas, point cards, site messages, navigation links and hot keywords.</summary>
public static class M
{
    static readonly string Stamp = DateTime.Now.Ticks.ToString()[^7..];
    static int seq;
    public static string Name(string head) => head + Stamp + Interlocked.Increment(ref seq);

    public static int Int(string sql, params (string, object)[] ps) => Convert.ToInt32(Db.Scalar(sql, ps));
    public static string Str(string sql, params (string, object)[] ps) => Convert.ToString(Db.Scalar(sql, ps));

    /// <summary>The text of the message page (WriteErrMsg / WriteSuccessMsg).</summary>
    public static string Message(PageResult page) => Regex.Match(page.Html, "<p id=\"message\">(.*?)</p>", RegexOptions.Singleline).Groups[1].Value;

    /// <summary>A member of that group with an HL_UserInfo row; its id and name.</summary>
    public static (int id, string name) Member(int group = 1, string info = "")
    {
        string name = Name("m");
        int id = Int("insert into HL_User(UserName,Password,Email,GroupID) values(@n,@p,@e,@g) returning UserID",
            ("n", name), ("p", SignedIn.Md5("pass1234")), ("e", name + "@localhost"), ("g", group));
        Db.Execute("insert into HL_UserInfo(UserID,TrueName) values(@u,'张三')", ("u", id));
        return (id, name);
    }

    public static int Group(string name = null) => Int("insert into HL_Group(GroupName,GroupIntro,OrderID) values(@n,'测试组',900) returning GroupID", ("n", name ?? Name("组")));

    /// <summary>An administrator whose group has the rights 0-200 except those given.</summary>
    public static Site AdminWithout(params int[] rights)
    {
        string powers = string.Join(",", Enumerable.Range(0, 201).Except(rights));
        int group = Int("insert into HL_AdminGroup(GroupName,AdminPower) values(@n,@p) returning GroupID", ("n", Name("组")), ("p", powers));
        string pass = SignedIn.Md5("x");
        int id = Int("insert into HL_Admin(AdminName,Password,GroupIDs) values(@n,@p,@g) returning AdminID", ("n", Name("adm")), ("p", pass), ("g", group.ToString()));
        var site = new Site();
        site.Cookies.Add(new Uri(Site.Url), new Cookie("Melnenex_AdminID", id.ToString(), "/"));
        site.Cookies.Add(new Uri(Site.Url), new Cookie("Melnenex_AdminPassword", pass, "/"));
        return site;
    }

    /// <summary>The postback name of the first link with that id after the text (a grid row's command).</summary>
    public static string Row(string html, string after, string id) => Publish.RowCommand(html, after, id);
}

public class MemberAdminTests
{
    [Fact]
    public async Task AdministratorFindsAMemberByNameAndLocksIt()
    {
        var (id, name) = M.Member(2);
        var admin = SignedIn.Admin();
        var found = await admin.GetAsync("/SeltaRa/Admin_Passport.aspx?ByName=" + name);
        Assert.Matches($"<td>{id}</td><td>{name}</td><td>商家会员</td>", found.Html);
        Assert.Contains("共 1 位会员", found.Html);

        var locked = await admin.PostBackAsync(found.Html, new() { ["chkSelect"] = id.ToString() }, "BtnLock");
        Assert.Equal(1, M.Int("select IsLocked from HL_User where UserID=@i", ("i", id)));
        Assert.Contains("锁定", locked.Html);

        // a ticked list that is no list of numbers does nothing
        await admin.PostBackAsync(found.Html, new() { ["chkSelect"] = id + ";delete" }, "BtnUnLock");
        Assert.Equal(1, M.Int("select IsLocked from HL_User where UserID=@i", ("i", id)));
        await admin.PostBackAsync(found.Html, new() { ["chkSelect"] = id.ToString() }, "BtnUnLock");
        Assert.Equal(0, M.Int("select IsLocked from HL_User where UserID=@i", ("i", id)));
    }

    [Fact]
    public async Task SingleAndTickedDeletesRemoveMembersAndTheirProfiles()
    {
        var (one, oneName) = M.Member();
        var (two, _) = M.Member();
        var admin = SignedIn.Admin();
        var list = await admin.GetAsync("/SeltaRa/Admin_Passport.aspx?ByName=" + oneName);
        var after = await admin.PostBackAsync(list.Html, null, M.Row(list.Html, oneName, "DeleteUser"), "");
        Assert.DoesNotContain($"<td>{oneName}</td>", after.Html);
        Assert.Equal(0, M.Int("select count(*) from HL_User where UserID=@i", ("i", one)));
        Assert.Equal(0, M.Int("select count(*) from HL_UserInfo where UserID=@i", ("i", one)));

        await admin.PostBackAsync("/SeltaRa/Admin_Passport.aspx", new() { ["chkSelect"] = two.ToString() }, "BtnDelete");
        Assert.Equal(0, M.Int("select count(*) from HL_User where UserID=@i", ("i", two)));
    }

    [Fact]
    public async Task GroupListShowsTheGroupsMembersFifteenAPage()
    {
        int group = M.Group();
        var names = Enumerable.Range(0, 16).Select(_ => M.Member(group).name).ToList();
        var admin = SignedIn.Admin();
        var page = await admin.PostBackAsync("/SeltaRa/Admin_Passport.aspx", new() { ["DDL_MemberTypeSearch"] = group.ToString() }, "DDL_MemberTypeSearch", "");
        Assert.Equal(15, names.Count(n => page.Html.Contains($"<td>{n}</td>")));
        Assert.Contains("共 16 个会员 页次 1/2", page.Html);

        var second = await admin.GetAsync($"/SeltaRa/Admin_Passport.aspx?selectGroup={group}&pageindex=2");
        Assert.Equal(1, names.Count(n => second.Html.Contains($"<td>{n}</td>")));
        Assert.Contains("共 16 个会员 页次 2/2", second.Html);
    }

    [Fact]
    public async Task AdministratorAddsAMember()
    {
        string name = M.Name("新会员");
        int before = M.Int("select max(UserID) from HL_User");
        var page = await SignedIn.Admin().PostBackAsync("/SeltaRa/Admin_AddPassport.aspx?Action=Add", new()
        {
            ["Add_UserName"] = name, ["Add_UserPassword"] = "secret1", ["Add_Email"] = name + "@example.com", ["Add_UserGroupName"] = "2",
            ["Add_Answer"] = "光明小学", ["Add_UserEP"] = "30", ["Add_Balance"] = "12.5", ["Add_Sex"] = "1"
        }, "Add_UserDetailButton");

        Assert.Contains("添加成功", M.Message(page));
        Assert.Equal($"{SignedIn.Md5("secret1")} {SignedIn.Md5("光明小学")} 2 30 12.50 1",
            M.Str("select Password||' '||Answer||' '||GroupID||' '||UserEP||' '||Balance||' '||Sex from HL_User where UserName=@n", ("n", name)));
        Assert.True(M.Int("select UserID from HL_User where UserName=@n", ("n", name)) > before);
    }

    [Fact]
    public async Task AddingRefusesATakenNameAndAnEmptyPassword()
    {
        var (_, taken) = M.Member();
        var admin = SignedIn.Admin();
        var page = await admin.PostBackAsync("/SeltaRa/Admin_AddPassport.aspx?Action=Add",
            new() { ["Add_UserName"] = taken, ["Add_UserPassword"] = "secret1", ["Add_Email"] = M.Name("e") + "@example.com" }, "Add_UserDetailButton");
        Assert.Contains("该用户名已经存在", M.Message(page));

        string name = M.Name("空密码");
        page = await admin.PostBackAsync("/SeltaRa/Admin_AddPassport.aspx?Action=Add",
            new() { ["Add_UserName"] = name, ["Add_UserPassword"] = "", ["Add_Email"] = name + "@example.com" }, "Add_UserDetailButton");
        Assert.Contains("密码空", M.Message(page));
        Assert.Equal(0, M.Int("select count(*) from HL_User where UserName=@n", ("n", name)));
    }

    [Fact]
    public async Task AdministratorEditsAMemberAndTheRaisedPointsAreRecorded()
    {
        var (id, name) = M.Member();
        var admin = SignedIn.Admin();
        var form = await admin.GetAsync($"/SeltaRa/Admin_AddPassport.aspx?Action=Modify&UserID={id}");
        Assert.Contains(name, form.Html);

        var saved = await admin.PostBackAsync(form.Html, new()
        {
            ["Edit_Email"] = name + "@new.example", ["Edit_UserGroupName"] = "2", ["Edit_UserEP"] = "50", ["Edit_Balance"] = "8", ["Edit_IsLocked"] = "1"
        }, "UserDetailButton");

        Assert.Contains("修改成功", M.Message(saved));
        // the password boxes were left empty: the password stays as it was
        Assert.Equal($"{name}@new.example 2 50 8.00 1 {SignedIn.Md5("pass1234")}",
            M.Str("select Email||' '||GroupID||' '||UserEP||' '||Balance||' '||IsLocked||' '||Password from HL_User where UserID=@i", ("i", id)));
        Assert.Equal("50 后台增加", M.Str("select UserEP||' '||Remark from HL_UserExpRecorde where UserID=@i and CType=15", ("i", id)));

        var show = await admin.GetAsync($"/SeltaRa/Admin_AddPassport.aspx?Action=Show&UserID={id}");
        Assert.Contains("商家会员", show.Html);
        Assert.Contains(name + "@new.example", show.Html);
    }

    [Fact]
    public async Task TheMemberFormNeedsAnActionAndAMemberThatExists()
    {
        var admin = SignedIn.Admin();
        Assert.Contains("缺少参数：Action", M.Message(await admin.GetAsync("/SeltaRa/Admin_AddPassport.aspx")));
        Assert.Contains("没有找到相关数据", M.Message(await admin.GetAsync("/SeltaRa/Admin_AddPassport.aspx?Action=Show&UserID=999999")));
        Assert.Contains("缺少参数：UserID", M.Message(await admin.GetAsync("/SeltaRa/Admin_AddPassport.aspx?Action=Modify")));
    }
}

public class GroupAdminTests
{
    [Fact]
    public async Task AdministratorAddsAMemberGroupWithItsPowers()
    {
        string name = M.Name("金牌会员");
        var page = await SignedIn.Admin().PostBackAsync("/SeltaRa/Admin_GroupEdit.aspx?Action=AddGroup", new()
        {
            ["GroupName"] = name, ["GroupIntro"] = "高级会员", ["GroupPower$0"] = "showbuy", ["GroupPower$2"] = "allowopenshop", ["IsShow"] = "0", ["Locked"] = "0"
        }, "InsertButton");

        Assert.Contains("添加成功", M.Message(page));
        int id = M.Int("select GroupID from HL_Group where GroupName=@n", ("n", name));
        Assert.Equal("高级会员 showbuy,allowopenshop 0 0", M.Str("select GroupIntro||' '||GroupPower||' '||IsShow||' '||Locked from HL_Group where GroupID=@i", ("i", id)));
        Assert.Equal(1, M.Int("select count(*) from HL_Log where Module='UserGroup' and Action='AddNew' and Content=@c", ("c", "对象ID：" + id)));
    }

    [Fact]
    public async Task TheEditFormShowsTheGroupsPowersAndSavesChanges()
    {
        int id = M.Group();
        Db.Execute("update HL_Group set GroupPower='showbuy,stockmanage', Locked=1 where GroupID=@i", ("i", id));
        var admin = SignedIn.Admin();
        var form = await admin.GetAsync("/SeltaRa/Admin_GroupEdit.aspx?GroupID=" + id);
        Assert.Matches("checked=\"checked\"[^>]*value=\"showbuy\"|value=\"showbuy\"[^>]*checked", form.Html);
        Assert.Matches("checked=\"checked\"[^>]*value=\"stockmanage\"|value=\"stockmanage\"[^>]*checked", form.Html);

        var saved = await admin.PostBackAsync(form.Html, new() { ["GroupName"] = "改名" + id, ["GroupPower$0"] = null, ["Locked"] = "0" }, "UpdateButton");
        Assert.Contains("修改成功", M.Message(saved));
        Assert.Equal($"改名{id} stockmanage 0", M.Str("select GroupName||' '||GroupPower||' '||Locked from HL_Group where GroupID=@i", ("i", id)));

        // a group needs its name
        var empty = await admin.PostBackAsync("/SeltaRa/Admin_GroupEdit.aspx?GroupID=" + id, new() { ["GroupName"] = "" }, "UpdateButton");
        Assert.Contains("缺少参数：GroupName", M.Message(empty));
        Assert.Contains("缺少参数：Action或GroupID", M.Message(await admin.GetAsync("/SeltaRa/Admin_GroupEdit.aspx?GroupID=999999")));
    }

    [Fact]
    public async Task AGroupIsDeletedOnlyWithoutMembers()
    {
        int empty = M.Group(), full = M.Group();
        M.Member(full);
        var admin = SignedIn.Admin();
        var list = await admin.GetAsync("/SeltaRa/Admin_Group.aspx");
        var refused = await admin.PostBackAsync(list.Html, null, M.Row(list.Html, $"<td>{full}</td>", "DeleteGroup"), "");
        Assert.Contains("该会员组还有1位会员", M.Message(refused));
        Assert.Equal(1, M.Int("select count(*) from HL_Group where GroupID=@i", ("i", full)));

        var after = await admin.PostBackAsync(list.Html, null, M.Row(list.Html, $"<td>{empty}</td>", "DeleteGroup"), "");
        Assert.DoesNotContain($"<td>{empty}</td>", after.Html);
        Assert.Equal(0, M.Int("select count(*) from HL_Group where GroupID=@i", ("i", empty)));
    }
}

/// <summary>The closing dates go to web/App_Data/CloseDate.xml; each test puts the file back as it was.</summary>
public class ShopGroupAdminTests : IDisposable
{
    static readonly string CloseDateFile = Path.Combine(Publish.WebRoot, "App_Data/CloseDate.xml");
    readonly string kept = File.ReadAllText(CloseDateFile);
    public void Dispose() => File.WriteAllText(CloseDateFile, kept);
    static string CloseDateXml => File.ReadAllText(CloseDateFile);

    [Fact]
    public async Task AdministratorAddsAShopGroupWithItsClosingDate()
    {
        string name = M.Name("旗舰店");
        var page = await SignedIn.Admin().PostBackAsync("/SeltaRa/Admin_ShopGroup.aspx?Action=add", new()
        {
            ["GroupName"] = name, ["GroupIntro"] = "大店", ["GroupPower$1"] = "changeskin", ["chk_IsUseSecUrl"] = "on", ["CloseDate"] = "2030-06-30"
        }, "InsertButton");

        Assert.Contains("添加成功", M.Message(page));
        int id = M.Int("select ID from HL_ShopGroup where GroupName=@n", ("n", name));
        Assert.Equal("大店 changeskin 1", M.Str("select GroupIntro||' '||Power||' '||IsUseSecUrl from HL_ShopGroup where ID=@i", ("i", id)));
        Assert.Contains($"<s{id}>2030-06-30</s{id}>", CloseDateXml);
        Assert.Contains(name, (await SignedIn.Admin().GetAsync("/SeltaRa/Admin_ShopGroup.aspx")).Html);
    }

    [Fact]
    public async Task TheEditFormShowsTheGroupAndSavesChanges()
    {
        int id = M.Int("insert into HL_ShopGroup(GroupName,Power,IsUseSecUrl) values(@n,'needcheck,showShopInfo',1) returning ID", ("n", M.Name("店组")));
        var admin = SignedIn.Admin();
        var form = await admin.GetAsync("/SeltaRa/Admin_ShopGroup.aspx?ID=" + id);
        Assert.Matches("checked=\"checked\"[^>]*value=\"needcheck\"|value=\"needcheck\"[^>]*checked", form.Html);
        Assert.DoesNotMatch("checked=\"checked\"[^>]*value=\"changeskin\"|value=\"changeskin\"[^>]*checked", form.Html);

        var saved = await admin.PostBackAsync(form.Html, new() { ["GroupPower$0"] = null, ["chk_IsUseSecUrl"] = null, ["CloseDate"] = "2031-01-01" }, "UpdateButton");
        Assert.Contains("修改成功", M.Message(saved));
        Assert.Equal("showShopInfo 0", M.Str("select Power||' '||IsUseSecUrl from HL_ShopGroup where ID=@i", ("i", id)));
        Assert.Contains($"<s{id}>2031-01-01</s{id}>", CloseDateXml);
        Assert.Contains("value=\"2031-01-01\"", (await admin.GetAsync("/SeltaRa/Admin_ShopGroup.aspx?ID=" + id)).Html);
    }

    [Fact]
    public async Task AShopGroupIsDeletedOnlyWithoutShops()
    {
        int used = M.Int("insert into HL_ShopGroup(GroupName) values(@n) returning ID", ("n", M.Name("有店")));
        int unused = M.Int("insert into HL_ShopGroup(GroupName) values(@n) returning ID", ("n", M.Name("无店")));
        Db.Execute("insert into HLShop_Shop(ShopName,ShopGroupID) values(@n,@g)", ("n", M.Name("店")), ("g", used));
        var admin = SignedIn.Admin();
        var list = await admin.GetAsync("/SeltaRa/Admin_ShopGroup.aspx");
        Assert.Contains("该分组还有店铺", M.Message(await admin.PostBackAsync(list.Html, null, M.Row(list.Html, $"<td>{used}</td>", "DeleteButton"), "")));
        Assert.Contains("删除成功", M.Message(await admin.PostBackAsync(list.Html, null, M.Row(list.Html, $"<td>{unused}</td>", "DeleteButton"), "")));
        Assert.Equal("1 0", M.Str("select (select count(*) from HL_ShopGroup where ID=@a)||' '||(select count(*) from HL_ShopGroup where ID=@b)", ("a", used), ("b", unused)));
    }
}
