/*
 * Integration tests drive the back-office pages over HTTP as an administrator, seed rows straight
 * into the database, and then check both the returned HTML and the stored rows. The static helper
 * M is shared by every test class here: it builds unique names, runs scalar queries, reads the
 * message-page text, and creates members, member groups and administrators with chosen rights.
 * Tests avoid clashing by giving each of their rows a unique name. Classes that touch shared state
 * (the closing-date file, a province's city rows, navigation links) restore or delete it in
 * Dispose. The member-adding test runs outside the parallel collections because the add form picks
 * the new UserID itself.
 */
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Administrators manage members and their groups, shop groups, identity checks, cities and
/// areas, point cards, site messages, navigation links and hot keywords.</summary>
public static class M
{
    /// <summary>
    /// Fixed once per test run: the last seven digits of the tick count at start-up, so names made
    /// in different runs differ.
    /// </summary>
    static readonly string Stamp = DateTime.Now.Ticks.ToString()[^7..];
    static int seq;
    /// <summary>
    /// Interlocked keeps the suffix unique when test classes run in parallel; with a stamp of
    /// 1234567, Name("m") gives "m12345671" and the next call gives "m12345672".
    /// </summary>
    public static string Name(string head) => head + Stamp + Interlocked.Increment(ref seq);

    /// <summary>
    /// Convert.ToInt32 turns whatever numeric type the query returns (count(*) yields a bigint, for
    /// example) into an int.
    /// </summary>
    public static int Int(string sql, params (string, object)[] ps) => Convert.ToInt32(Db.Scalar(sql, ps));
    /// <summary>
    /// Convert.ToString gives an empty string for a null or DBNull result, so a string_agg over no
    /// rows reads as "".
    /// </summary>
    public static string Str(string sql, params (string, object)[] ps) => Convert.ToString(Db.Scalar(sql, ps));

    /// <summary>The text of the message page (WriteErrMsg / WriteSuccessMsg).</summary>
    public static string Message(PageResult page) => Regex.Match(page.Html, "<p id=\"message\">(.*?)</p>", RegexOptions.Singleline).Groups[1].Value;

    /// <summary>A member of that group with an HL_UserInfo row; its id and name.</summary>
    public static (int id, string name) Member(int group = 1)
    {
        // The name carries the run stamp and a counter, so the e-mail address built from it is
        // unique as well.
        string name = Name("m");
        // registration gives its member max(UserID)+1 itself: when it took the serial's next number just now, take the one after
        int id;
        // The filter matches only PostgreSQL's unique-violation code 23505 and retries exactly
        // once; any other error, or a second collision, ends the test.
        try { id = NewUser(name, group); }
        catch (Npgsql.PostgresException e) when (e.SqlState == "23505") { id = NewUser(name, group); }
        // The profile row is what the identity-check tests update and what the delete test expects
        // to see removed along with the member.
        Db.Execute("insert into HL_UserInfo(UserID,TrueName) values(@u,'张三')", ("u", id));
        return (id, name);
    }

    /// <summary>
    /// Every seeded member gets the MD5 of "pass1234", which the edit test later compares to show
    /// that empty password boxes leave the password alone.
    /// </summary>
    static int NewUser(string name, int group) => Int("insert into HL_User(UserName,Password,Email,GroupID) values(@n,@p,@e,@g) returning UserID",
        ("n", name), ("p", SignedIn.Md5("pass1234")), ("e", name + "@localhost"), ("g", group));

    /// <summary>
    /// An OrderID of 900 is fixed for these groups; without a name, a unique one is generated so
    /// parallel tests never share a group.
    /// </summary>
    public static int Group(string name = null) => Int("insert into HL_Group(GroupName,GroupIntro,OrderID) values(@n,'测试组',900) returning GroupID", ("n", name ?? Name("组")));

    /// <summary>An administrator whose group has the rights 0-200 except those given.</summary>
    public static Site AdminWithout(params int[] rights)
    {
        // Range(0, 201) yields 0 through 200 inclusive, and Except drops the listed numbers;
        // AdminWithout(106, 107) therefore grants 199 rights.
        string powers = SignedIn.Powers(Enumerable.Range(0, 201).Except(rights));
        // Each call makes a new admin group, so the rights of one restricted administrator never
        // affect another.
        int group = Int("insert into HL_AdminGroup(GroupName,AdminPower) values(@n,@p) returning GroupID", ("n", Name("组")), ("p", powers));
        // The same hash is stored as the password and sent as the password cookie, so both must
        // come from this one value.
        string pass = SignedIn.Md5("x");
        // GroupIDs is written as text holding the single group id.
        int id = Int("insert into HL_Admin(AdminName,Password,GroupIDs) values(@n,@p,@g) returning AdminID", ("n", Name("adm")), ("p", pass), ("g", group.ToString()));
        var site = new Site();
        // Both cookies are set on the site root with path "/", so every request from this Site is
        // made as the new administrator without visiting a sign-in page.
        site.Cookies.Add(new Uri(Site.Url), new Cookie("Melnenex_AdminID", id.ToString(), "/"));
        site.Cookies.Add(new Uri(Site.Url), new Cookie("Melnenex_AdminPassword", pass, "/"));
        return site;
    }

    /// <summary>The postback name of the first link with that id after the text (a grid row's command).</summary>
    public static string Row(string html, string after, string id) => Publish.RowCommand(html, after, id);
}

/// <summary>
/// Member list, lock, delete, paging, add-refusal and edit flows on the passport pages, each on
/// freshly created members.
/// </summary>
public class MemberAdminTests
{
    /// <summary>
    /// Group 2 is the one the list shows as 商家会员; searching by the unique name must give exactly
    /// one row.
    /// </summary>
    [Fact]
    public async Task AdministratorFindsAMemberByNameAndLocksIt()
    {
        var (id, name) = M.Member(2);
        var admin = SignedIn.Admin();
        var found = await admin.GetAsync("/SeltaRa/Admin_Passport.aspx?ByName=" + name);
        Assert.Matches($"<td>{id}</td><td>{name}</td><td>商家会员</td>", found.Html);
        Assert.Contains("共 1 位会员", found.Html);

        // Ticking the checkbox means posting the member's id as chkSelect while pressing BtnLock
        // on the page just fetched.
        var locked = await admin.PostBackAsync(found.Html, new() { ["chkSelect"] = id.ToString() }, "BtnLock");
        Assert.Equal(1, M.Int("select IsLocked from HL_User where UserID=@i", ("i", id)));
        Assert.Contains("锁定", locked.Html);

        // a ticked list that is no list of numbers does nothing
        await admin.PostBackAsync(found.Html, new() { ["chkSelect"] = id + ";delete" }, "BtnUnLock");
        Assert.Equal(1, M.Int("select IsLocked from HL_User where UserID=@i", ("i", id)));
        // The flag returns to 0 only when a well-formed id is posted, which shows the previous
        // post was turned away rather than unlock having no effect.
        await admin.PostBackAsync(found.Html, new() { ["chkSelect"] = id.ToString() }, "BtnUnLock");
        Assert.Equal(0, M.Int("select IsLocked from HL_User where UserID=@i", ("i", id)));
    }

    /// <summary>
    /// One member is removed through its row's delete link and the other through the ticked-delete
    /// button, and both paths are expected to remove the HL_User row.
    /// </summary>
    [Fact]
    public async Task SingleAndTickedDeletesRemoveMembersAndTheirProfiles()
    {
        var (one, oneName) = M.Member();
        var (two, _) = M.Member();
        var admin = SignedIn.Admin();
        var list = await admin.GetAsync("/SeltaRa/Admin_Passport.aspx?ByName=" + oneName);
        // M.Row finds the DeleteUser command that comes after the member's name, so the click
        // belongs to that member's row.
        var after = await admin.PostBackAsync(list.Html, null, M.Row(list.Html, oneName, "DeleteUser"), "");
        Assert.DoesNotContain($"<td>{oneName}</td>", after.Html);
        Assert.Equal(0, M.Int("select count(*) from HL_User where UserID=@i", ("i", one)));
        // The profile row inserted by M.Member must be removed with the member.
        Assert.Equal(0, M.Int("select count(*) from HL_UserInfo where UserID=@i", ("i", one)));

        // The ticked delete is posted to the page URL rather than to the earlier HTML, so it does
        // not depend on the grid shown after the first delete.
        await admin.PostBackAsync("/SeltaRa/Admin_Passport.aspx", new() { ["chkSelect"] = two.ToString() }, "BtnDelete");
        Assert.Equal(0, M.Int("select count(*) from HL_User where UserID=@i", ("i", two)));
    }

    /// <summary>
    /// Sixteen members in one new group fill a first page of 15 and a second page of 1, and the two
    /// counts together account for every name.
    /// </summary>
    [Fact]
    public async Task GroupListShowsTheGroupsMembersFifteenAPage()
    {
        int group = M.Group();
        var names = Enumerable.Range(0, 16).Select(_ => M.Member(group).name).ToList();
        var admin = SignedIn.Admin();
        // Choosing a group in the dropdown posts back with the dropdown itself as the target and
        // an empty argument.
        var page = await admin.PostBackAsync("/SeltaRa/Admin_Passport.aspx", new() { ["DDL_MemberTypeSearch"] = group.ToString() }, "DDL_MemberTypeSearch", "");
        Assert.Equal(15, names.Count(n => page.Html.Contains($"<td>{n}</td>")));
        Assert.Contains("共 16 个会员 页次 1/2", page.Html);

        // The second page is reached through the query string, with the group and the page index
        // carried there instead of in the form.
        var second = await admin.GetAsync($"/SeltaRa/Admin_Passport.aspx?selectGroup={group}&pageindex=2");
        Assert.Equal(1, names.Count(n => second.Html.Contains($"<td>{n}</td>")));
        Assert.Contains("共 16 个会员 页次 2/2", second.Html);
    }

    /// <summary>
    /// Both refusals are checked through the message page; the empty-password case also confirms
    /// that no row was written under that name.
    /// </summary>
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

    /// <summary>
    /// The edit form is filled in with a new e-mail, group 2, 50 points, a balance of 8 and the
    /// locked flag, then the stored row and the point log are checked.
    /// </summary>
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
        // Setting the points to 50 from this form is expected to add one record of type 15 holding
        // 50 and the remark for a back-office increase.
        Assert.Equal("50 后台增加", M.Str("select UserEP||' '||Remark from HL_UserExpRecorde where UserID=@i and CType=15", ("i", id)));

        // The Show view must reflect the saved group and the new e-mail address.
        var show = await admin.GetAsync($"/SeltaRa/Admin_AddPassport.aspx?Action=Show&UserID={id}");
        Assert.Contains("商家会员", show.Html);
        Assert.Contains(name + "@new.example", show.Html);
    }

    /// <summary>
    /// Without Action the page reports that parameter missing; Show with an unknown id finds no
    /// data; and Modify without UserID reports that parameter missing.
    /// </summary>
    [Fact]
    public async Task TheMemberFormNeedsAnActionAndAMemberThatExists()
    {
        var admin = SignedIn.Admin();
        Assert.Contains("缺少参数：Action", M.Message(await admin.GetAsync("/SeltaRa/Admin_AddPassport.aspx")));
        Assert.Contains("没有找到相关数据", M.Message(await admin.GetAsync("/SeltaRa/Admin_AddPassport.aspx?Action=Show&UserID=999999")));
        Assert.Contains("缺少参数：UserID", M.Message(await admin.GetAsync("/SeltaRa/Admin_AddPassport.aspx?Action=Modify")));
    }
}

/// <summary>
/// With parallelization disabled, xUnit runs this collection by itself after the parallel
/// collections, so no other test inserts members while it runs.
/// </summary>
[CollectionDefinition("MemberIDs", DisableParallelization = true)]
public class MemberIDsCollection { }

/// <summary>The member form gives a new member the UserID max+1 itself: it runs alone, so that no row added at the same
/// time through the serial takes that UserID first.</summary>
[Collection("MemberIDs")]
public class MemberAddTests
{
    /// <summary>
    /// The new member's id must exceed the highest id read before the post, which shows the form
    /// assigned an id above all existing ones.
    /// </summary>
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
        // The password and the security answer are both stored as MD5 hashes, and the balance of
        // 12.5 comes back as 12.50.
        Assert.Equal($"{SignedIn.Md5("secret1")} {SignedIn.Md5("光明小学")} 2 30 12.50 1",
            M.Str("select Password||' '||Answer||' '||GroupID||' '||UserEP||' '||Balance||' '||Sex from HL_User where UserName=@n", ("n", name)));
        Assert.True(M.Int("select UserID from HL_User where UserName=@n", ("n", name)) > before);
    }
}

public class GroupAdminTests
{
    /// <summary>
    /// Checkbox items $0 and $2 are ticked, and the stored powers are expected as their values
    /// joined by a comma, in list order.
    /// </summary>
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
        // Adding a group must write exactly one log row whose content names the new group id.
        Assert.Equal(1, M.Int("select count(*) from HL_Log where Module='UserGroup' and Action='AddNew' and Content=@c", ("c", "对象ID：" + id)));
    }

    /// <summary>
    /// The seeded powers must appear ticked on the form; unticking showbuy and clearing Locked must
    /// leave only stockmanage and an unlocked group.
    /// </summary>
    [Fact]
    public async Task TheEditFormShowsTheGroupsPowersAndSavesChanges()
    {
        int id = M.Group();
        Db.Execute("update HL_Group set GroupPower='showbuy,stockmanage', Locked=1 where GroupID=@i", ("i", id));
        var admin = SignedIn.Admin();
        var form = await admin.GetAsync("/SeltaRa/Admin_GroupEdit.aspx?GroupID=" + id);
        // Either attribute order is accepted, since the checked attribute may come before or after
        // the value.
        Assert.Matches("checked=\"checked\"[^>]*value=\"showbuy\"|value=\"showbuy\"[^>]*checked", form.Html);
        Assert.Matches("checked=\"checked\"[^>]*value=\"stockmanage\"|value=\"stockmanage\"[^>]*checked", form.Html);

        // The null value for GroupPower$0 unticks its box (showbuy), so stockmanage is the only
        // power left to post.
        var saved = await admin.PostBackAsync(form.Html, new() { ["GroupName"] = "改名" + id, ["GroupPower$0"] = null, ["Locked"] = "0" }, "UpdateButton");
        Assert.Contains("修改成功", M.Message(saved));
        Assert.Equal($"改名{id} stockmanage 0", M.Str("select GroupName||' '||GroupPower||' '||Locked from HL_Group where GroupID=@i", ("i", id)));

        // a group needs its name
        var empty = await admin.PostBackAsync("/SeltaRa/Admin_GroupEdit.aspx?GroupID=" + id, new() { ["GroupName"] = "" }, "UpdateButton");
        Assert.Contains("缺少参数：GroupName", M.Message(empty));
        // A GroupID with no Action is not enough to open the form, even for a group id that does
        // not exist.
        Assert.Contains("缺少参数：Action或GroupID", M.Message(await admin.GetAsync("/SeltaRa/Admin_GroupEdit.aspx?GroupID=999999")));
    }

    /// <summary>
    /// A group with one member must be refused with that member count and stay in place, while an
    /// empty group is removed from both the grid and the table.
    /// </summary>
    [Fact]
    public async Task AGroupIsDeletedOnlyWithoutMembers()
    {
        int empty = M.Group(), full = M.Group();
        M.Member(full);
        var admin = SignedIn.Admin();
        var list = await admin.GetAsync("/SeltaRa/Admin_Group.aspx");
        // The row is located by the group id cell, because the generated group names are not shown
        // in a predictable cell.
        var refused = await admin.PostBackAsync(list.Html, null, M.Row(list.Html, $"<td>{full}</td>", "DeleteGroup"), "");
        Assert.Contains("该会员组还有1位会员", M.Message(refused));
        Assert.Equal(1, M.Int("select count(*) from HL_Group where GroupID=@i", ("i", full)));

        // Both deletes use commands taken from the same list page, so the second click does not
        // depend on what the refusal page shows.
        var after = await admin.PostBackAsync(list.Html, null, M.Row(list.Html, $"<td>{empty}</td>", "DeleteGroup"), "");
        Assert.DoesNotContain($"<td>{empty}</td>", after.Html);
        Assert.Equal(0, M.Int("select count(*) from HL_Group where GroupID=@i", ("i", empty)));
    }
}

/// <summary>The closing dates go to web/App_Data/CloseDate.xml; each test puts the file back as it was.</summary>
public class ShopGroupAdminTests : IDisposable
{
    /// <summary>
    /// Closing dates live in this XML file under the web root rather than in HL_ShopGroup.
    /// </summary>
    static readonly string CloseDateFile = Path.Combine(Publish.WebRoot, "App_Data/CloseDate.xml");
    /// <summary>
    /// xUnit creates a new instance for each test, so the file's contents are captured before each
    /// test and written back by Dispose afterwards.
    /// </summary>
    readonly string kept = File.ReadAllText(CloseDateFile);
    public void Dispose() => File.WriteAllText(CloseDateFile, kept);
    /// <summary>
    /// Read fresh on every access, so each assertion sees what the page has just written.
    /// </summary>
    static string CloseDateXml => File.ReadAllText(CloseDateFile);

    /// <summary>
    /// The closing date is kept in an element named after the group id; for group 7 the file must
    /// contain &lt;s7&gt;2030-06-30&lt;/s7&gt;.
    /// </summary>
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
        // A ticked checkbox posted as "on" is stored as 1 in IsUseSecUrl.
        Assert.Equal("大店 changeskin 1", M.Str("select GroupIntro||' '||Power||' '||IsUseSecUrl from HL_ShopGroup where ID=@i", ("i", id)));
        Assert.Contains($"<s{id}>2030-06-30</s{id}>", CloseDateXml);
        Assert.Contains(name, (await SignedIn.Admin().GetAsync("/SeltaRa/Admin_ShopGroup.aspx")).Html);
    }

    [Fact]
    public async Task TheEditFormShowsTheGroupAndSavesChanges()
    {
        // The seeded row holds two powers and the second-domain flag; the form must tick needcheck
        // and leave changeskin unticked.
        int id = M.Int("insert into HL_ShopGroup(GroupName,Power,IsUseSecUrl) values(@n,'needcheck,showShopInfo',1) returning ID", ("n", M.Name("店组")));
        var admin = SignedIn.Admin();
        var form = await admin.GetAsync("/SeltaRa/Admin_ShopGroup.aspx?ID=" + id);
        Assert.Matches("checked=\"checked\"[^>]*value=\"needcheck\"|value=\"needcheck\"[^>]*checked", form.Html);
        Assert.DoesNotMatch("checked=\"checked\"[^>]*value=\"changeskin\"|value=\"changeskin\"[^>]*checked", form.Html);

        // Posting null for GroupPower$0 and for the checkbox clears them, so the stored powers
        // shrink to showShopInfo and the flag drops to 0.
        var saved = await admin.PostBackAsync(form.Html, new() { ["GroupPower$0"] = null, ["chk_IsUseSecUrl"] = null, ["CloseDate"] = "2031-01-01" }, "UpdateButton");
        Assert.Contains("修改成功", M.Message(saved));
        Assert.Equal("showShopInfo 0", M.Str("select Power||' '||IsUseSecUrl from HL_ShopGroup where ID=@i", ("i", id)));
        Assert.Contains($"<s{id}>2031-01-01</s{id}>", CloseDateXml);
        // Reopening the form must show the new closing date, which it reads back from the XML
        // file.
        Assert.Contains("value=\"2031-01-01\"", (await admin.GetAsync("/SeltaRa/Admin_ShopGroup.aspx?ID=" + id)).Html);
    }

    /// <summary>
    /// A group referenced by a shop row must be refused, while the unreferenced one is deleted; the
    /// final "1 0" means used is still there and unused is gone.
    /// </summary>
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

public class IdentityCheckTests
{
    /// <summary>A member waiting for both checks, with an identity and a company request; its id and name.</summary>
    static (int id, string name) Applicant()
    {
        var (id, name) = M.Member();
        Db.Execute("update HL_UserInfo set AuthenticationType=9, CompanyIdentify=9 where UserID=@u", ("u", id));
        Db.Execute("insert into HLShop_Application(UserID,UserName,IdentifyType,IdentifyDetail,Status) values(@u,@n,1,@d,9)",
            ("u", id), ("n", name), ("d", "TrueName#李四$IDCardNum#110101199001011234$IDCardUploadUrl#\\UpLoadFile\\id.jpg$IDCardUploadUrlBack#$HomePhone#010-1234$Mobile#13800000000"));
        Db.Execute("insert into HLShop_Application(UserID,UserName,IdentifyType,IdentifyDetail,Status) values(@u,@n,2,@d,9)",
            ("u", id), ("n", name), ("d", "CompanyName#四海商贸$CompayType#有限公司$CompanylicenseNum#9111000$CompanyProvince#北京市$CompanyCity#北京市$CompanyArea#东城区$ContacterName#王五"));
        return (id, name);
    }

    /// <summary>
    /// Joins the identity, company and mobile flags with spaces so that one string compare checks
    /// all three.
    /// </summary>
    static string Flags(int id) => M.Str("select AuthenticationType||' '||CompanyIdentify||' '||MobileIdentify from HL_UserInfo where UserID=@u", ("u", id));

    /// <summary>
    /// Searching by nickname must find exactly one member, whose identity status links to the
    /// identity review page with type 1 and the member's id.
    /// </summary>
    [Fact]
    public async Task AdministratorPassesTheTickedChecksOfAMember()
    {
        var (id, name) = Applicant();
        var admin = SignedIn.Admin();
        var found = await admin.PostBackAsync("/SeltaRa/Admin_ShopUserCheck.aspx", new() { ["TxtNickName"] = name }, "QuickSearchBtn");
        Assert.Contains("共 1 位会员", found.Html);
        Assert.Matches($"href=\"Admin_ShopIdentifyUser.aspx\\?type=1&amp;userid={id}\">等待认证</a>", found.Html);

        // Ticking the member and the first two check types passes those two only; the mobile flag
        // stays at 0.
        var passed = await admin.PostBackAsync(found.Html, new()
        {
            ["chk_select"] = id.ToString(), ["IdentifyCheckBoxList$0"] = "AuthenticationType", ["IdentifyCheckBoxList$1"] = "CompanyIdentify"
        }, "BtnPass");
        Assert.Equal("1 1 0", Flags(id));
        // Ordering by IdentifyType puts the identity request before the company request, and both
        // are expected to be passed and signed by the acting administrator.
        Assert.Equal("1 admin,1 admin", M.Str("select string_agg(Status||' '||Editor, ',' order by IdentifyType) from HLShop_Application where UserID=@u", ("u", id)));
        Assert.Contains("通过认证", passed.Html);
    }

    /// <summary>
    /// Passing requires both a ticked member and a ticked check type; only the refusal that has
    /// both takes effect.
    /// </summary>
    [Fact]
    public async Task NothingTickedChangesNothingAndTheMobileCheckAloneIsSet()
    {
        var (id, name) = Applicant();
        var admin = SignedIn.Admin();
        var list = await admin.GetAsync("/SeltaRa/Admin_ShopUserCheck.aspx?un=" + name);
        Assert.Contains("共 1 位会员", list.Html);

        await admin.PostBackAsync(list.Html, new() { ["chk_select"] = id.ToString() }, "BtnPass");
        Assert.Equal("9 9 0", Flags(id));
        await admin.PostBackAsync(list.Html, new() { ["IdentifyCheckBoxList$0"] = "AuthenticationType" }, "BtnPass");
        Assert.Equal("9 9 0", Flags(id));

        // Refusing only the mobile check must set that flag to -1, leave the two waiting flags at
        // 9, and leave both application rows waiting.
        var page = await admin.PostBackAsync(list.Html, new() { ["chk_select"] = id.ToString(), ["IdentifyCheckBoxList$2"] = "MobileIdentify" }, "BtnRefuse");
        Assert.Equal(200, page.Status);
        Assert.Equal("9 9 -1", Flags(id));
        Assert.Equal(0, M.Int("select count(*) from HLShop_Application where UserID=@u and Status<>9", ("u", id)));
    }

    /// <summary>
    /// The review page shows the identity details, turning the stored backslash path into a
    /// forward-slash image source.
    /// </summary>
    [Fact]
    public async Task AdministratorReviewsAnIdentityRequest()
    {
        var (id, name) = Applicant();
        var admin = SignedIn.Admin();
        var form = await admin.GetAsync($"/SeltaRa/Admin_ShopIdentifyUser.aspx?userid={id}&type=1");
        Assert.Contains("审核用户身份认证的申请信息", form.Html);
        Assert.Contains("李四", form.Html);
        Assert.Contains("110101199001011234", form.Html);
        Assert.Contains("src=\"/UpLoadFile/id.jpg\"", form.Html);

        var saved = await admin.PostBackAsync(form.Html, new() { ["Status"] = "1", ["Remark"] = "资料齐全" }, "SaveInfo");
        Assert.Contains("修改成功", M.Message(saved));
        Assert.Equal("1 资料齐全 admin", M.Str("select Status||' '||Remark||' '||Editor from HLShop_Application where UserID=@u and IdentifyType=1", ("u", id)));
        // Passing the identity request is expected to mark both the member's IdVerifiy column and
        // the profile flag as 1.
        Assert.Equal("1 1", M.Str("select u.IdVerifiy||' '||i.AuthenticationType from HL_User u join HL_UserInfo i on i.UserID=u.UserID where u.UserID=@u", ("u", id)));

        // A remark of 201 characters is refused and the earlier passed status stays in place.
        var tooLong = await admin.PostBackAsync(form.Html, new() { ["Status"] = "-1", ["Remark"] = new string('长', 201) }, "SaveInfo");
        Assert.Contains("输入的内容太长", M.Message(tooLong));
        Assert.Equal(1, M.Int("select Status from HLShop_Application where UserID=@u and IdentifyType=1", ("u", id)));
        // Without the type parameter the review page reports a parameter error.
        Assert.Contains("参数错误", M.Message(await admin.GetAsync($"/SeltaRa/Admin_ShopIdentifyUser.aspx?userid={id}")));
    }

    /// <summary>
    /// The company review shows the request's details, with province, city and area run together,
    /// and a refusal is copied to both the member and the profile.
    /// </summary>
    [Fact]
    public async Task AdministratorReviewsACompanyRequest()
    {
        var (id, _) = Applicant();
        var admin = SignedIn.Admin();
        var form = await admin.GetAsync($"/SeltaRa/Admin_Application.aspx?userid={id}&type=2");
        Assert.Contains("四海商贸", form.Html);
        Assert.Contains("北京市北京市东城区", form.Html);

        var saved = await admin.PostBackAsync(form.Html, new() { ["Status"] = "-1", ["Remark"] = "执照不清楚" }, "BtnConfirm");
        Assert.Contains("修改成功", M.Message(saved));
        Assert.Equal("-1 执照不清楚", M.Str("select Status||' '||Remark from HLShop_Application where UserID=@u and IdentifyType=2", ("u", id)));
        Assert.Equal("-1 -1", M.Str("select u.CompanyVerifiy||' '||i.CompanyIdentify from HL_User u join HL_UserInfo i on i.UserID=u.UserID where u.UserID=@u", ("u", id)));

        var (other, _) = M.Member();
        // A member with no company request gets a message saying so instead of the form.
        Assert.Contains("您还没有申请企业认证信息", M.Message(await admin.GetAsync($"/SeltaRa/Admin_Application.aspx?userid={other}&type=2")));

        // an administrator without the review right is refused the confirm button too
        var refused = await M.AdminWithout(5).PostBackFormOfAsync(admin, $"/SeltaRa/Admin_Application.aspx?userid={id}&type=2", new() { ["Status"] = "1" }, "BtnConfirm");
        Assert.Contains("您没有此操作的权限", M.Message(refused));
        // The status and remark saved before the refused post are still there, so the refused
        // confirm changed nothing.
        Assert.Equal("-1 执照不清楚", M.Str("select Status||' '||Remark from HLShop_Application where UserID=@u and IdentifyType=2", ("u", id)));
    }
}

/// <summary>Each test works on a province of its own and removes it afterwards.</summary>
public class CityAdminTests : IDisposable
{
    /// <summary>
    /// The unique province keeps each test's city rows apart from the seeded ones and from other
    /// tests.
    /// </summary>
    readonly string province = M.Name("测省");
    /// <summary>
    /// Removing every row of the province undoes whatever the test added, changed or left behind.
    /// </summary>
    public void Dispose() => Db.Execute("delete from HLShop_CityArea where Province=@p", ("p", province));

    /// <summary>
    /// Flag 1 is shown as 开通 and 0 as 关闭 in the city list; the area defaults to an empty string.
    /// </summary>
    int City(string city, string area = "", int flag = 1) => M.Int("insert into HLShop_CityArea(Province,City,Area,Flag) values(@p,@c,@a,@f) returning ID",
        ("p", province), ("c", city), ("a", area), ("f", flag));

    /// <summary>
    /// Rows come out in insertion order as City/Area/Flag, so a city with no area reads as "甲市//1",
    /// and the result is "" once the province has no rows.
    /// </summary>
    string Rows() => M.Str("select string_agg(City||'/'||Area||'/'||Flag, ',' order by ID) from HLShop_CityArea where Province=@p", ("p", province));

    [Fact]
    public async Task AdministratorAddsACityFromTheCityList()
    {
        City("甲市");
        var admin = SignedIn.Admin();
        var list = await admin.GetAsync("/SeltaRa/Admin_ShopCity.aspx");
        Assert.Matches($"<td>{province}</td><td>甲市</td><td>开通</td>", list.Html);

        // Button3 opens the add form on the same page; leaving chFlag unticked saves the new city
        // with flag 0.
        var form = await admin.PostBackAsync(list.Html, null, "Button3");
        Assert.Contains("TxtProvince", form.Html);
        var added = await admin.PostBackAsync(form.Html, new() { ["TxtProvince"] = province, ["TxtCity"] = "乙市", ["chFlag"] = null }, "Button2");
        Assert.Contains("添加成功", M.Message(added));
        Assert.Contains("href=\"Admin_ShopCity.aspx\"", added.Html);
        Assert.Equal("甲市//1,乙市//0", Rows());

        // Button1 returns from the form to the list, which must now show the new city as closed.
        var back = await admin.PostBackAsync(form.Html, null, "Button1");
        Assert.Matches($"<td>{province}</td><td>乙市</td><td>关闭</td>", back.Html);
    }

    [Fact]
    public async Task AdministratorFiltersByProvinceAndClosesOpensAndDeletesTickedCities()
    {
        int a = City("甲市"), b = City("乙市"), c = City("丙市", flag: 0);
        var admin = SignedIn.Admin();
        var list = await admin.GetAsync("/SeltaRa/Admin_CityArea.aspx");
        // Choosing the province in the dropdown posts back with the dropdown as the target, which
        // narrows the grid to the three seeded rows, each with its own checkbox.
        var filtered = await admin.PostBackAsync(list.Html, new() { ["DropDownList_Province"] = province }, "DropDownList_Province", "");
        Assert.Equal(3, Regex.Matches(filtered.Html, $"<td>{province}</td>").Count);
        Assert.Equal(3, Regex.Matches(filtered.Html, "name=\"id\"").Count);

        // The follow-up posts send only checkbox ids, so which grid they come from does not change
        // which rows they act on.
        var open = await admin.PostBackAsync(filtered.Html, null, "LinkButton1", "");
        var closed = await admin.PostBackAsync(open.Html, new() { ["id"] = $"{a},{b}" }, "Button_Check_Close");
        Assert.Contains("审核成功", M.Message(closed));
        // Closing a and b leaves all three closed, because c was seeded closed.
        Assert.Equal("甲市//0,乙市//0,丙市//0", Rows());

        await admin.PostBackAsync(list.Html, new() { ["id"] = $"{c}" }, "Button_Check_Open");
        Assert.Equal("甲市//0,乙市//0,丙市//1", Rows());

        // ids that are no numbers do nothing
        var nothing = await admin.PostBackAsync(list.Html, new() { ["id"] = "x,y" }, "Button_Delete");
        // An empty message means the page showed no message at all for ids that are not numbers.
        Assert.Equal("", M.Message(nothing));
        Assert.Equal("甲市//0,乙市//0,丙市//1", Rows());

        Assert.Contains("删除成功", M.Message(await admin.PostBackAsync(list.Html, new() { ["id"] = $"{a},{c}" }, "Button_Delete")));
        Assert.Equal("乙市//0", Rows());
    }

    /// <summary>
    /// A row's delete link removes that one city, and the add button moves to the edit form with
    /// its city box and flag dropdown.
    /// </summary>
    [Fact]
    public async Task OneCityIsDeletedFromItsRowAndAddGoesToTheEditForm()
    {
        int a = City("甲市");
        var admin = SignedIn.Admin();
        var list = await admin.GetAsync("/SeltaRa/Admin_CityArea.aspx");
        await admin.PostBackAsync(list.Html, null, M.Row(list.Html, $"<td>{a}</td>", "LinkButton_Delete"), "");
        Assert.Equal("", Rows());

        var add = await admin.PostBackAsync(list.Html, null, "Button_Add");
        Assert.Contains("TextBox_City", add.Html);
        Assert.Contains("DropDownList_Flag", add.Html);
    }

    /// <summary>
    /// The edit page in add mode saves a new city and returns a script that sets window.returnValue
    /// to true; in edit mode it renames a city, and an empty city name is refused.
    /// </summary>
    [Fact]
    public async Task TheEditFormAddsAndChangesACityButNotAnEmptyOne()
    {
        City("甲市");
        var admin = SignedIn.Admin();
        var added = await admin.PostBackAsync("/SeltaRa/Admin_CityAreaEdit.aspx?Model=_Add",
            new() { ["DropDownList_Province"] = province, ["TextBox_City"] = "乙市", ["DropDownList_Flag"] = "0" }, "Button_OK");
        Assert.Contains("操作成功", M.Message(added));
        Assert.Contains("window.returnValue=true", added.Html);
        Assert.Equal("甲市//1,乙市//0", Rows());

        int b = M.Int("select ID from HLShop_CityArea where Province=@p and City='乙市'", ("p", province));
        var form = await admin.GetAsync($"/SeltaRa/Admin_CityAreaEdit.aspx?Model=_Edit&ID={b}");
        Assert.Contains("value=\"乙市\"", form.Html);
        await admin.PostBackAsync(form.Html, new() { ["TextBox_City"] = "丙市", ["DropDownList_Flag"] = "1" }, "Button_OK");
        Assert.Equal("甲市//1,丙市//1", Rows());

        var empty = await admin.PostBackAsync("/SeltaRa/Admin_CityAreaEdit.aspx?Model=_Add", new() { ["DropDownList_Province"] = province, ["TextBox_City"] = "" }, "Button_OK");
        Assert.Contains("城市不能为空", M.Message(empty));
        Assert.Equal("甲市//1,丙市//1", Rows());
    }
}

public class PointCardTests
{
    /// <summary>
    /// Card numbers all have 13 digits, so ordering them as text matches numeric order.
    /// </summary>
    static string Cards(string agent) => M.Str("select string_agg(CardNum||'/'||CardState, ',' order by CardNum) from HL_Card where CardAgentName=@a", ("a", agent));

    /// <summary>
    /// Inserts unsold cards (state 0) with consecutive numbers from a random start between
    /// 7000000000000 and 7999999999999 and returns that start; for start 7000000000123 and count 3
    /// the cards are …123, …124 and …125.
    /// </summary>
    static long NewCards(string agent, int count)
    {
        long start = 7000000000000L + Random.Shared.NextInt64(1000000000000L);
        for (int i = 0; i < count; i++)
            Db.Execute("insert into HL_Card(CardNum,CardPassword,CardType,CardAgentName,CardValidNum,CardMoney,CardValidUnit,CardEndDate,CardState) values(@n,'pw123456',1,@a,10,20,'天','2030-01-01',0)",
                ("n", (start + i).ToString()), ("a", agent));
        return start;
    }

    /// <summary>
    /// Looks up the CardID that the list checkboxes and the edit page use, given a card number.
    /// </summary>
    static int Id(long num) => M.Int("select CardID from HL_Card where CardNum=@n", ("n", num.ToString()));

    [Fact]
    public async Task AdministratorMakesCardsNumberedOneAfterAnother()
    {
        string agent = M.Name("代理");
        var admin = SignedIn.Admin();
        var form = await admin.GetAsync("/SeltaRa/Admin_ModifyCard.aspx?Action=Add");
        // The match covers the whole input tag, so the assertion below only needs the default
        // start number to contain tomorrow's date in yyyyMMdd form.
        string start = Regex.Match(form.Html, "name=\"Add_CardNum\"[^>]*value=\"(\\d+)\"|value=\"(\\d+)\"[^>]*name=\"Add_CardNum\"").Value;
        Assert.Contains(DateTime.Now.AddDays(1).ToString("yyyyMMdd"), start);

        // Starting at 8000000000000 or above keeps these numbers out of the range NewCards uses.
        long first = 8000000000000L + Random.Shared.NextInt64(1000000000000L);
        var made = await admin.PostBackAsync(form.Html, new()
        {
            ["Add_CardQuantity"] = "3", ["Add_CardNum"] = first.ToString(), ["Add_CardPassword"] = "abcd1234", ["Add_CardType"] = "1",
            ["Add_CardAgent"] = agent, ["Add_CardCoin"] = "100", ["Add_CardValue"] = "50", ["Add_CardValidUnit"] = "天", ["Add_CardEndDate"] = "2030-12-31"
        }, "AddButton");

        Assert.Contains("操作成功", M.Message(made));
        Assert.Contains("href=\"Admin_Card.aspx\"", made.Html);
        // Three cards numbered first, first+1 and first+2 must be made unsold for the new agent.
        Assert.Equal($"{first}/0,{first + 1}/0,{first + 2}/0", Cards(agent));
        // The first card is expected to carry the typed password, type 1, a valid count of 100, a
        // value of 50.00 and the end date.
        Assert.Equal("abcd1234 1 100 50.00 2030-12-31", M.Str("select CardPassword||' '||CardType||' '||CardValidNum||' '||CardMoney||' '||to_char(CardEndDate,'YYYY-MM-DD') from HL_Card where CardNum=@n", ("n", first.ToString())));
        // Three distinct passwords among the three cards means the later cards do not repeat the
        // typed one.
        Assert.Equal(3, M.Int("select count(distinct CardPassword) from HL_Card where CardAgentName=@a", ("a", agent)));

        // numbers already in use are skipped, so fewer cards are made than asked for
        var again = await admin.PostBackAsync(form.Html, new()
        {
            ["Add_CardQuantity"] = "2", ["Add_CardNum"] = (first + 2).ToString(), ["Add_CardAgent"] = agent, ["Add_CardEndDate"] = "2030-12-31"
        }, "AddButton");
        // Starting at first+2 for two cards: first+2 already exists and is skipped, first+3 is
        // made, so the page reports a failure and the agent ends up with four cards.
        Assert.Contains("添加失败", M.Message(again));
        Assert.Equal(4, M.Int("select count(*) from HL_Card where CardAgentName=@a", ("a", agent)));
    }

    /// <summary>
    /// An empty password box keeps the stored password, while the other edits are saved; Show masks
    /// the password.
    /// </summary>
    [Fact]
    public async Task AdministratorEditsACardAndABlankPasswordKeepsTheOldOne()
    {
        string agent = M.Name("代理");
        int id = Id(NewCards(agent, 1));
        var admin = SignedIn.Admin();
        var form = await admin.GetAsync($"/SeltaRa/Admin_ModifyCard.aspx?Action=Modify&CardID={id}");
        Assert.Contains("value=\"pw123456\"", form.Html);

        var saved = await admin.PostBackAsync(form.Html, new() { ["Edit_CardPassword"] = "", ["Edit_CardValue"] = "88", ["Edit_CardType"] = "0", ["Edit_CardEndDate"] = "2031-05-01" }, "EditButton");
        Assert.Contains("操作成功", M.Message(saved));
        Assert.Equal("pw123456 0 88.00 2031-05-01", M.Str("select CardPassword||' '||CardType||' '||CardMoney||' '||to_char(CardEndDate,'YYYY-MM-DD') from HL_Card where CardID=@i", ("i", id)));

        var show = await admin.GetAsync($"/SeltaRa/Admin_ModifyCard.aspx?Action=Show&CardID={id}");
        Assert.Contains("******", show.Html);
        Assert.Contains("点数卡", show.Html);
        Assert.DoesNotContain("pw123456", show.Html);
        // Modify without a CardID finds no card.
        Assert.Contains("没有找到相关数据", M.Message(await admin.GetAsync("/SeltaRa/Admin_ModifyCard.aspx?Action=Modify")));
    }

    /// <summary>
    /// mt=0 lists only the four unsold cards, and choosing -1 in the state dropdown lists all five.
    /// </summary>
    [Fact]
    public async Task AdministratorFindsAnAgentsCardsAndSellsAndDeletesThem()
    {
        string agent = M.Name("代理");
        long start = NewCards(agent, 5);
        Db.Execute("update HL_Card set CardState=2 where CardNum=@n", ("n", (start + 4).ToString()));
        var admin = SignedIn.Admin();
        var list = await admin.GetAsync($"/SeltaRa/Admin_Card.aspx?mt=0&mc={WebUtility.UrlEncode(agent)}");
        Assert.Equal(4, Regex.Matches(list.Html, "name=\"chk_select\"").Count);
        Assert.Contains("未售出", list.Html);
        Assert.Contains("面值卡", list.Html);

        // The row's sell command marks just that card as sold (state 1).
        var sold = await admin.PostBackAsync(list.Html, null, M.Row(list.Html, $"<td>{start}</td>", "btnSell"), "");
        Assert.Equal(1, M.Int("select CardState from HL_Card where CardNum=@n", ("n", start.ToString())));
        var all = await admin.PostBackAsync(sold.Html, new() { ["TextBox1"] = agent, ["DropMoment"] = "-1" }, "DropMoment", "");
        Assert.Equal(5, Regex.Matches(all.Html, "name=\"chk_select\"").Count);
        Assert.Contains("已售出", all.Html);
        Assert.Contains("已使用", all.Html);

        // The ticked sell and delete buttons take CardIDs, not card numbers.
        await admin.PostBackAsync(list.Html, new() { ["chk_select"] = $"{Id(start + 1)},{Id(start + 2)}" }, "ButSell");
        // A ticked value that is not a list of ids must delete nothing; the final card list proves
        // it.
        await admin.PostBackAsync(list.Html, new() { ["chk_select"] = "1 or 1=1" }, "ButDel");
        await admin.PostBackAsync(list.Html, new() { ["chk_select"] = $"{Id(start)},{Id(start + 1)}" }, "ButDel");
        // start and start+1 are deleted, start+2 was sold by the ticked sell, start+3 stays
        // unsold, and start+4 keeps its used state 2.
        Assert.Equal($"{start + 2}/1,{start + 3}/0,{start + 4}/2", Cards(agent));

        // The row delete link removes start+3 alone.
        await admin.PostBackAsync(list.Html, null, M.Row(list.Html, $"<td>{start + 3}</td>", "btnDelete"), "");
        Assert.Equal($"{start + 2}/1,{start + 4}/2", Cards(agent));
    }
}

public class SiteMessageTests
{
    /// <summary>
    /// A message to one member is stored unread with message type 1, appears in the list as unread,
    /// and is removed through its row's delete link.
    /// </summary>
    [Fact]
    public async Task AdministratorSendsAMessageToAMemberAndListsAndDeletesIt()
    {
        var (_, name) = M.Member();
        string title = M.Name("通知");
        var admin = SignedIn.Admin();
        var sent = await admin.PostBackAsync("/SeltaRa/Admin_Message.aspx?action=add", new()
        {
            ["Sender"] = "客服", ["Receiver"] = "Users", ["SendName"] = name, ["mtitle"] = title, ["Content"] = "您的店铺已开通"
        }, "AddButton");

        Assert.Contains("短信发送成功", M.Message(sent));
        Assert.Equal("客服 您的店铺已开通 0 1", M.Str("select Sender||' '||Content||' '||IsRead||' '||MessageType from HL_Message where Receiver=@r and Title=@t", ("r", name), ("t", title)));
        var list = await admin.GetAsync("/SeltaRa/Admin_Message.aspx");
        Assert.Matches($"<td>{name}</td><td>\\s*<span id=\"[^\"]*Title[^>]*>{title}</span>", list.Html);
        Assert.Contains("未读", list.Html);

        await admin.PostBackAsync(list.Html, null, M.Row(list.Html, title, "DeleteButton"), "");
        Assert.Equal(0, M.Int("select count(*) from HL_Message where Title=@t", ("t", title)));
    }

    /// <summary>
    /// A group message is expected to create one row for each of the group's two members, and both
    /// rows go when their ids are ticked.
    /// </summary>
    [Fact]
    public async Task AMessageToAGroupReachesEachMemberAndTickedOnesAreDeleted()
    {
        int group = M.Group();
        M.Member(group); M.Member(group);
        string title = M.Name("组通知");
        var admin = SignedIn.Admin();
        var form = await admin.GetAsync("/SeltaRa/Admin_Message.aspx?action=add");
        // The checkbox for this group is found by its value, since its index among the group boxes
        // depends on how many groups exist.
        string box = Regex.Match(form.Html, $"name=\"(SendGroup\\$\\d+)\" value=\"{group}\"").Groups[1].Value;
        await admin.PostBackAsync(form.Html, new() { ["Receiver"] = "Group", [box] = group.ToString(), ["mtitle"] = title, ["Content"] = "组内通知" }, "AddButton");
        Assert.Equal(2, M.Int("select count(*) from HL_Message where Title=@t", ("t", title)));

        // Joining the ids with commas matches how ticked checkboxes of one name are posted.
        string ids = M.Str("select string_agg(MessageID::text, ',') from HL_Message where Title=@t", ("t", title));
        await admin.PostBackAsync("/SeltaRa/Admin_Message.aspx", new() { ["chk_select"] = ids }, "DeleteMessageButton");
        Assert.Equal(0, M.Int("select count(*) from HL_Message where Title=@t", ("t", title)));
    }

    /// <summary>
    /// A member name that matches no one gets a message saying so, and no message row is written.
    /// </summary>
    [Fact]
    public async Task AMessageToAMemberWhoDoesNotExistIsNotSent()
    {
        string title = M.Name("无人");
        var page = await SignedIn.Admin().PostBackAsync("/SeltaRa/Admin_Message.aspx?action=add",
            new() { ["Receiver"] = "Users", ["SendName"] = M.Name("nobody"), ["mtitle"] = title, ["Content"] = "x" }, "AddButton");
        Assert.Contains("没有这个用户", M.Message(page));
        Assert.Equal(0, M.Int("select count(*) from HL_Message where Title=@t", ("t", title)));
    }
}

/// <summary>The links added here sort after the seeded ones (order 900 and up) and are removed afterwards.</summary>
public class NavigationLinkTests : IDisposable
{
    /// <summary>
    /// Each test's titles start with this unique text, so Dispose can remove the row with its
    /// edited and suffixed variants through one LIKE pattern.
    /// </summary>
    readonly string title = M.Name("导航");
    public void Dispose() => Db.Execute("delete from HL_Navegate where title like @t", ("t", title + "%"));

    /// <summary>
    /// Takes the first gv_navegate postback after the given text and returns its argument, such as
    /// "Edit$3"; if the text is absent, IndexOf gives -1 and the slice throws, which fails the
    /// test.
    /// </summary>
    static string Command(string html, string after, string command) =>
        Regex.Match(html[html.IndexOf(after)..], "__doPostBack\\(&#39;gv_navegate&#39;,&#39;(" + command + "\\$\\d+)&#39;").Groups[1].Value;

    /// <summary>
    /// A complete link is saved with the remark the page assigns to added links; an empty title, a
    /// duplicate title and a non-numeric order are each refused, leaving one row.
    /// </summary>
    [Fact]
    public async Task AdministratorAddsALinkButNotAnIncompleteOne()
    {
        var admin = SignedIn.Admin();
        var added = await admin.PostBackAsync("/Admin/navegate_link.aspx", new()
        {
            ["TextBoxTitle"] = title, ["TextBoxLink"] = "/Special/spring/", ["TextBoxPosition"] = "top", ["TextBoxOrderNumber"] = "901"
        }, "btn_addLink");
        // This page writes its result text at the very start of the response instead of using the
        // message page.
        Assert.StartsWith("添加成功", added.Html);
        Assert.Contains($"<td>{title}</td>", added.Html);
        Assert.Equal("/Special/spring/ top 901 添加的导航", M.Str("select link||' '||position||' '||order_number||' '||remark from HL_Navegate where title=@t", ("t", title)));

        var empty = await admin.PostBackAsync("/Admin/navegate_link.aspx", new() { ["TextBoxTitle"] = "", ["TextBoxLink"] = "/x", ["TextBoxOrderNumber"] = "902" }, "btn_addLink");
        Assert.Contains("请填写完整信息！", empty.Html);
        var again = await admin.PostBackAsync("/Admin/navegate_link.aspx", new() { ["TextBoxTitle"] = title, ["TextBoxLink"] = "/y", ["TextBoxOrderNumber"] = "903" }, "btn_addLink");
        Assert.Contains("添加失败！请查看是否有重复", again.Html);
        var notNumber = await admin.PostBackAsync("/Admin/navegate_link.aspx", new() { ["TextBoxTitle"] = title + "b", ["TextBoxLink"] = "/y", ["TextBoxOrderNumber"] = "第一" }, "btn_addLink");
        Assert.Contains("请输入正确的内容", notNumber.Html);
        Assert.Equal(1, M.Int("select count(*) from HL_Navegate where title like @t", ("t", title + "%")));
    }

    /// <summary>
    /// Edit mode is opened through the grid's Edit command for the seeded row; the update link of
    /// the row being edited is then used to refuse an order of 0, save the changes, and finally
    /// delete the row.
    /// </summary>
    [Fact]
    public async Task AdministratorEditsAndDeletesALinkInTheGrid()
    {
        Db.Execute("insert into HL_Navegate(title,position,link,order_number) values(@t,'top','/a.aspx',950)", ("t", title));
        var admin = SignedIn.Admin();
        var list = await admin.GetAsync("/Admin/navegate_link.aspx");
        // The grid itself is the postback target, and the argument names the command and row
        // index.
        var editing = await admin.PostBackAsync(list.Html, null, "gv_navegate", Command(list.Html, title, "Edit"));
        Assert.Matches($"name=\"[^\"]*txtTitle\"[^>]*value=\"{title}\"|value=\"{title}\"[^>]*name=\"[^\"]*txtTitle\"", editing.Html);

        // the row being edited posts its update from its own link
        string update = Regex.Match(editing.Html, "__doPostBack\\(&#39;(gv_navegate\\$ctl\\d+\\$ctl00)&#39;").Groups[1].Value;
        var zero = await admin.PostBackAsync(editing.Html, new() { ["txtOrderNumber"] = "0" }, update, "");
        Assert.Contains("请填写完整信息！", zero.Html);
        var saved = await admin.PostBackAsync(editing.Html, new() { ["txtTitle"] = title + "改", ["txtLink"] = "/b.aspx", ["txtOrderNumber"] = "951" }, update, "");
        Assert.StartsWith("修改成功", saved.Html);
        // The row is looked up under its new title, which shows the title, link and order were all
        // saved.
        Assert.Equal("/b.aspx 951", M.Str("select link||' '||order_number from HL_Navegate where title=@t", ("t", title + "改")));

        var deleted = await admin.PostBackAsync(saved.Html, null, "gv_navegate", Command(saved.Html, title + "改", "Delete"));
        Assert.Contains("删除成功", deleted.Html);
        Assert.Equal(0, M.Int("select count(*) from HL_Navegate where title like @t", ("t", title + "%")));
    }
}

public class HotKeyTests
{
    /// <summary>
    /// The stored search address is the shop search page with the URL-encoded keyword; both sides
    /// are lowercased because the case of the percent escapes may differ.
    /// </summary>
    [Fact]
    public async Task AdministratorAddsAKeywordWithItsSearchAddress()
    {
        string key = M.Name("热词");
        var admin = SignedIn.Admin();
        var page = await admin.PostBackAsync("/SeltaRa/Admin_HotKey.aspx", new() { ["hot_key_name"] = key, ["hot_key_hits"] = "66", ["hot_key_type"] = "Search_Shop" }, "AddNewHotKey");
        Assert.Contains("添加成功", M.Message(page));
        string url = ("/Shop/Search/Search_Shop.aspx?title=" + WebUtility.UrlEncode(key)).ToLowerInvariant();
        int id = M.Int("select ID from HLShop_HotKey where KeyName=@k", ("k", key));
        Assert.Equal($"66 {url}", M.Str("select hits||' '||lower(search_url) from HLShop_HotKey where ID=@i", ("i", id)));

        var list = await admin.GetAsync("/SeltaRa/Admin_HotKey.aspx");
        // The list page carries the keyword in a script array indexed by its ID.
        Assert.Contains($"HotKeyArray[{id}]=[\"{key}\",\"66\",", list.Html);

        // hits must be a number: the page stops with an error and nothing is added
        var bad = await admin.PostBackAsync("/SeltaRa/Admin_HotKey.aspx", new() { ["hot_key_name"] = key + "b", ["hot_key_hits"] = "很多" }, "AddNewHotKey");
        Assert.DoesNotContain("添加成功", bad.Html);
        Assert.Equal(0, M.Int("select count(*) from HLShop_HotKey where KeyName=@k", ("k", key + "b")));
    }

    /// <summary>
    /// The row's update command loads the keyword into the form; saving rebuilds the address from
    /// the new name but keeps the product search page.
    /// </summary>
    [Fact]
    public async Task AdministratorEditsAKeywordAndDeletesIt()
    {
        string key = M.Name("改词");
        int id = M.Int("insert into HLShop_HotKey(KeyName,hits,search_url) values(@k,5,@u) returning ID", ("k", key), ("u", "/Shop/Search/Search_Product.aspx?title=" + key));
        var admin = SignedIn.Admin();
        var list = await admin.GetAsync("/SeltaRa/Admin_HotKey.aspx");
        var form = await admin.PostBackAsync(list.Html, null, M.Row(list.Html, $"<td>{id}</td>", "btn_update"), "");
        Assert.Contains($"value=\"{key}\"", form.Html);
        Assert.Contains("btn_updateHotKey", form.Html);

        var saved = await admin.PostBackAsync(form.Html, new() { ["hot_key_name"] = key + "新", ["hot_key_hits"] = "9" }, "btn_updateHotKey");
        Assert.Contains("修改成功", M.Message(saved));
        Assert.Equal($"9 /shop/search/search_product.aspx?title={WebUtility.UrlEncode(key + "新").ToLowerInvariant()}",
            M.Str("select hits||' '||lower(search_url) from HLShop_HotKey where ID=@i", ("i", id)));

        // The ticked-delete button is expected to report a failure here, so the row is removed
        // afterwards through its own delete link.
        Assert.Contains("操作失败", M.Message(await admin.PostBackAsync(list.Html, new() { ["chk_select"] = id.ToString() }, "DelButton")));
        await admin.PostBackAsync(list.Html, null, M.Row(list.Html, $"<td>{id}</td>", "btn_delete"), "");
        Assert.Equal(0, M.Int("select count(*) from HLShop_HotKey where ID=@i", ("i", id)));
    }
}

public class BackOfficeRightsTests
{
    /// <summary>
    /// Each page is paired with the right it requires; the second administrator lacks a different
    /// right (5, or 6 when the page needs 6), so only the missing required right causes the
    /// refusal.
    /// </summary>
    [Theory]
    [InlineData("/SeltaRa/Admin_Passport.aspx", 6)]
    [InlineData("/SeltaRa/Admin_AddPassport.aspx?Action=Add", 6)]
    [InlineData("/SeltaRa/Admin_Group.aspx", 28)]
    [InlineData("/SeltaRa/Admin_ShopGroup.aspx", 17)]
    [InlineData("/SeltaRa/Admin_UpdateShop.aspx?ShopID=1", 17)]
    [InlineData("/SeltaRa/Admin_ShopUserCheck.aspx", 5)]
    [InlineData("/SeltaRa/Admin_ShopIdentifyUser.aspx?userid=1&type=1", 5)]
    [InlineData("/SeltaRa/Admin_Application.aspx?userid=1&type=2", 5)]
    [InlineData("/SeltaRa/Admin_ShopCity.aspx", 25)]
    [InlineData("/SeltaRa/Admin_CityArea.aspx", 25)]
    [InlineData("/SeltaRa/Admin_Card.aspx", 104)]
    [InlineData("/SeltaRa/Admin_ModifyCard.aspx?Action=Add", 26)]
    [InlineData("/SeltaRa/Admin_Message.aspx", 8)]
    public async Task APageRefusesAnAdministratorWithoutItsRight(string page, int right)
    {
        Assert.Contains("没有此操作的权限", M.Message(await M.AdminWithout(right).GetAsync(page)));
        Assert.DoesNotContain("没有此操作的权限", M.Message(await M.AdminWithout(right == 6 ? 5 : 6).GetAsync(page)));
    }

    /// <summary>
    /// Without rights 106 and 107 the list still shows checkboxes, but it offers no row sell or
    /// delete links, the ticked-delete button is disabled, and posting the ticked sell is refused.
    /// </summary>
    [Fact]
    public async Task WithoutTheSellAndDeleteRightsTheCardListOffersNeither()
    {
        string agent = M.Name("代理");
        Db.Execute("insert into HL_Card(CardNum,CardAgentName,CardState) values(@n,@a,0)", ("n", M.Name("C")), ("a", agent));
        var admin = M.AdminWithout(106, 107);
        var list = await admin.GetAsync("/SeltaRa/Admin_Card.aspx?mc=" + WebUtility.UrlEncode(agent));
        Assert.Contains("name=\"chk_select\"", list.Html);
        Assert.DoesNotContain("btnSell", list.Html);
        Assert.DoesNotContain("btnDelete", list.Html);
        Assert.Matches("disabled=\"disabled\"[^>]*id=\"ButDel\"|id=\"ButDel\"[^>]*disabled", list.Html);
        Assert.Contains("没有此操作的权限", M.Message(await admin.PostBackAsync("/SeltaRa/Admin_Card.aspx", new() { ["chk_select"] = "1" }, "ButSell")));
    }
}

/// <summary>The back office's shop editor (/SeltaRa/Admin_UpdateShop.aspx).</summary>
public class ShopEditAdminTests
{
    /// <summary>
    /// These bytes are uploaded as logo.gif; the test only checks that the stored image path ends
    /// in .gif.
    /// </summary>
    static readonly byte[] Gif = Convert.FromBase64String("R0lGODlhAQABAIAAAP///wAAACwAAAAAAQABAAACAkQBADs=");

    /// <summary>
    /// The editor shows the closing date without zero padding, the owner id, the product count and
    /// the selected area, then saves the posted fields and the uploaded logo, and records one log
    /// row.
    /// </summary>
    [Fact]
    public async Task AdministratorEditsAShop()
    {
        var (owner, ownerName) = M.Member();
        int shop = M.Int("insert into HLShop_Shop(ShopName,ShopOwnerID,ShopOwnerName,Province,City,Area,ShopCloseDate,ShopGroupID) " +
            "values(@n,@u,@o,'北京市','北京市','东城区','2030-06-30',1) returning ShopID", ("n", M.Name("店")), ("u", owner), ("o", ownerName));
        Db.Execute("insert into HLShop_Product(ProductName,ShopID) values('甲',@s),('乙',@s)", ("s", shop));
        var admin = SignedIn.Admin();

        var page = await admin.GetAsync($"/SeltaRa/Admin_UpdateShop.aspx?ShopID={shop}");
        Assert.Contains("value=\"2030-6-30\"", page.Html);
        Assert.Contains($"<span id=\"LabUserID\">{owner}</span>", page.Html);
        Assert.Matches("value=\"2\"[^>]*id=\"TxtShopProductNums\"", page.Html);
        Assert.Contains("<option selected=\"selected\" value=\"东城区\">", page.Html);

        // The form is sent as multipart so that the logo can go with the fields; DrpShopLevel is
        // stored as ShopGroupID and the ticked boxes are stored as 1.
        page = await admin.PostMultipartAsync(page.Html, new()
        {
            ["LabShopName"] = "改过的店", ["DropShopStatus"] = "-1", ["DropIdentity"] = "1", ["DrpShopLevel"] = "2", ["CheckRecommendShop"] = "on",
            ["DrpIsTax"] = "on", ["TxtTax"] = "0.5", ["LabCloseDate"] = "2031-01-01", ["LabShopHelp"] = "帮助",
        }, "UpdateButton", new() { ["FileUpload1"] = ("logo.gif", Gif) });
        Assert.Equal("修改成功！", M.Message(page));
        // Province and area were not posted, so they must keep their seeded values.
        Assert.Equal("改过的店 -1 1 2 1 1 0.50 2031-01-01 帮助 北京市 东城区", M.Str("select ShopName||' '||ShopStatus||' '||ShopIdentify||' '||ShopGroupID||' '||RecommendShop||' '||IsTax||' '||Tax||' '||" +
            "to_char(ShopCloseDate,'YYYY-MM-DD')||' '||ShopHelp||' '||Province||' '||Area from HLShop_Shop where ShopID=@s", ("s", shop)));
        Assert.Matches("^/UpLoadFile/UserShop/.+\\.gif$", M.Str("select ShopImageUrl from HLShop_Shop where ShopID=@s", ("s", shop)));
        Assert.Equal(1, M.Int("select count(*) from HL_Log where Action='Modify' and Module='Shop' and Content=@c", ("c", $"对象ID：{shop}")));
    }

    /// <summary>
    /// Opened without a ShopID, the editor renders its save button disabled.
    /// </summary>
    [Fact]
    public async Task WithoutAShopTheEditorCannotSave()
    {
        var page = await SignedIn.Admin().GetAsync("/SeltaRa/Admin_UpdateShop.aspx");
        Assert.Matches("name=\"UpdateButton\"[^>]*disabled=\"disabled\"", page.Html);
    }
}
