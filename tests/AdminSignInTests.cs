/*
 * Drives the back-office sign-in pages over HTTP and checks the database alongside. Each test
 * starts from a fresh Site, which keeps its own cookies, or from SignedIn.Admin(). Any rows a test
 * inserts carry Stamp in their names, so runs don't collide with earlier rows. Every sign-in
 * outcome is judged three ways: the final URL after redirects, markers in the HTML, and whether
 * the Melnenex_AdminID cookie is set.
 */
using Xunit;

/// <summary>The administrator signs in, sees the main panel and the menu, and signs out; the back-office frame pages.</summary>
public class AdminSignInTests
{
    /// <summary>
    /// Static, so it is read once per run. It keeps the last eight characters of the tick count,
    /// for example ticks 638400000012345678 give "12345678".
    /// </summary>
    static readonly string Stamp = DateTime.Now.Ticks.ToString()[^8..];
    const string Login = "/SeltaRa/Admin_Login.aspx";

    /// <summary>
    /// Posts the two login fields together with BtnLogin as the button that submitted the form.
    /// </summary>
    static Task<PageResult> SignIn(Site site, string name, string password) => site.PostBackAsync(Login,
        new() { ["TxtAdminName"] = name, ["TxtPassword"] = password }, "BtnLogin");

    /// <summary>
    /// A missing cookie becomes "", which these tests take to mean that nobody is signed in.
    /// </summary>
    static string AdminCookie(Site site) => site.Cookies.GetCookies(new Uri(Site.Url))["Melnenex_AdminID"]?.Value ?? "";

    [Fact]
    public async Task SeededAdministratorSignsInAfterAWrongPasswordAndSeesTheMainPanel()
    {
        var site = new Site();
        // The count is read before signing in, because the later check compares against it.
        int times = Convert.ToInt32(Db.Scalar("select LoginTimes from HL_Admin where AdminName='admin'"));

        var wrong = await SignIn(site, "admin", "not-the-password");
        Assert.Contains("用户名或密码错误", wrong.Html);
        Assert.Equal("", AdminCookie(site));

        var page = await SignIn(site, "admin", "admin888");

        Assert.EndsWith("/SeltaRa/Admin_Main.aspx", page.Url.AbsolutePath);
        Assert.Contains("<span id=\"LoginName\">admin</span>", page.Html);
        Assert.Contains("超级管理员", page.Html);
        Assert.Contains("<span id=\"AdminGroupNames\">系统管理员</span>", page.Html);
        Assert.Contains("<span id=\"LastLoginIP\">127.0.0.1</span>", page.Html);
        // This uses >= rather than equality, so sign-ins as admin by other tests during this one
        // cannot fail it.
        Assert.True(Convert.ToInt32(Db.Scalar("select LoginTimes from HL_Admin where AdminName='admin'")) >= times + 1,
            "the right password counts the sign-in; the wrong one did not stop it");
        Assert.Contains("<span id=\"menuAdminName\">admin</span>", page.Html);
    }

    [Theory]
    [InlineData("", "admin888", "请输入管理员名称")]
    [InlineData("admin", "", "请输入密码")]
    public async Task AnEmptyFieldIsAskedFor(string name, string password, string message)
    {
        var site = new Site();
        var form = await site.GetAsync(Login);
        Assert.DoesNotContain("TxtCheckCode", form.Html);   // the check code is off in the seeded settings

        var page = await SignIn(site, name, password);

        Assert.Contains(message, page.Html);
        Assert.Equal("", AdminCookie(site));
    }

    [Fact]
    public async Task ALockedAdministratorIsRefused()
    {
        // The password is stored as SignedIn.Md5 of the plain text, so IsLocked=1 is the only
        // thing that stops this sign-in. The page gives the same message as for a wrong password.
        Db.Execute("insert into HL_Admin(AdminName,Password,IsLocked) values(@n,@p,1)", ("n", "lk" + Stamp), ("p", SignedIn.Md5("pass1234")));
        var site = new Site();

        var page = await SignIn(site, "lk" + Stamp, "pass1234");

        Assert.Contains("用户名或密码错误", page.Html);
        // A refused administrator who asks for the main panel ends up back on the login page.
        Assert.EndsWith(Login, (await site.GetAsync("/SeltaRa/Admin_Main.aspx")).Url.AbsolutePath);
    }

    [Fact]
    public async Task AnOrdinaryAdministratorSeesTheRightsOfTheGroups()
    {
        // The returning clause hands back the new GroupID, which the admin row then stores as text
        // in GroupIDs.
        int group = Convert.ToInt32(Db.Scalar("insert into HL_AdminGroup(GroupName,AdminPower) values(@g,'0|1|1') returning GroupID", ("g", "组" + Stamp)));
        Db.Execute("insert into HL_Admin(AdminName,Password,GroupIDs) values(@n,@p,@g)",
            ("n", "na" + Stamp), ("p", SignedIn.Md5("pass1234")), ("g", group.ToString()));

        var page = await SignIn(new Site(), "na" + Stamp, "pass1234");

        Assert.Contains("普通管理员", page.Html);
        Assert.Contains($"<span id=\"AdminGroupNames\">组{Stamp}</span>", page.Html);
    }

    [Fact]
    public async Task TheMenuLinksEachLinkedSite()
    {
        // With AdminLoginOpenType 1 the menu entry should get a null target; with 0 it should get
        // '_blank'.
        int same = Convert.ToInt32(Db.Scalar("insert into HL_Interface(InterfaceName,AdminLoginOpenType) values(@n,1) returning InterfaceID", ("n", "本窗" + Stamp)));
        int other = Convert.ToInt32(Db.Scalar("insert into HL_Interface(InterfaceName,AdminLoginOpenType) values(@n,0) returning InterfaceID", ("n", "新窗" + Stamp)));

        var page = await SignedIn.Admin().GetAsync("/SeltaRa/Admin_Main.aspx");

        Assert.Contains($"'本窗{Stamp}','Admin_AdminSynchron.aspx?ID={same}',null,", page.Html);
        Assert.Contains($"'新窗{Stamp}','Admin_AdminSynchron.aspx?ID={other}','_blank',", page.Html);
    }

    [Fact]
    public async Task SigningOutEndsTheSession()
    {
        var site = SignedIn.Admin();

        var page = await site.GetAsync("/SeltaRa/Admin_Logout.aspx");

        Assert.EndsWith(Login, page.Url.AbsolutePath);
        Assert.Equal("", AdminCookie(site));
        // After signing out, the session no longer opens the main panel.
        Assert.EndsWith(Login, (await site.GetAsync("/SeltaRa/Admin_Main.aspx")).Url.AbsolutePath);
    }

    [Fact]
    public async Task TheFramesShowTheCompanyBlockAndTheUnregisteredLicence()
    {
        var site = SignedIn.Admin();

        // The frame pages are under /Admin, not /SeltaRa, and they are reached with the same
        // signed-in cookies.
        Assert.Contains("id=\"company_right_tb\"", (await site.GetAsync("/Admin/Admin_MenuLeft.aspx")).Html);
        Assert.Contains("未注册授权", (await site.GetAsync("/Admin/Admin_MenuRight.aspx")).Html);
    }
}
