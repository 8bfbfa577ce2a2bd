using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Mail that reached the site's mail server (a maildir: MAIL_DIR/new holds one file a mail).</summary>
static class Mailbox
{
    static readonly string Dir = Path.Combine(Environment.GetEnvironmentVariable("MAIL_DIR") ?? ".run/test/mail", "new");

    /// <summary>The decoded subject and body of the newest mail to that address (waits for it up to 10 s).</summary>
    public static async Task<(string subject, string body)> For(string to)
    {
        // 50 tries, 200 ms apart, gives about 10 s before giving up.
        for (int i = 0; i < 50; i++)
        {
            // Files are read newest first, so the latest mail to the address wins over older ones
            // from earlier runs. A missing directory counts as no mail yet and the wait goes on.
            var files = Directory.Exists(Dir) ? new DirectoryInfo(Dir).GetFiles().OrderByDescending(f => f.LastWriteTimeUtc) : Enumerable.Empty<FileInfo>();
            foreach (var file in files)
            {
                // CRLF is normalised first so the blank line between headers and body is always
                // "\n\n".
                string raw = File.ReadAllText(file.FullName).Replace("\r\n", "\n");
                int split = raw.IndexOf("\n\n");
                // Folded header lines, which start with a space or tab, are joined back onto their
                // header. This lets a Subject or X-RcptTo split over lines match as one line.
                string head = Regex.Replace(raw[..split], @"\n[ \t]+", " "), body = raw[(split + 2)..];
                // The address is escaped so its dots match literally. The whole header line must
                // equal it, ignoring case, so a longer address that contains this one is skipped.
                if (!Regex.IsMatch(head, "^X-RcptTo: " + Regex.Escape(to) + "$", RegexOptions.Multiline | RegexOptions.IgnoreCase)) continue;
                // The body is decoded only when the headers declare base64. The line breaks inside
                // the encoded text are stripped before decoding.
                if (Regex.IsMatch(head, "^Content-Transfer-Encoding: base64", RegexOptions.Multiline | RegexOptions.IgnoreCase))
                    body = Encoding.UTF8.GetString(Convert.FromBase64String(Regex.Replace(body, @"\s", "")));
                string subject = Regex.Match(head, "^Subject: (.*)$", RegexOptions.Multiline).Groups[1].Value;
                // Decodes RFC 2047 encoded words such as =?utf-8?B?...?= or =?utf-8?Q?...?=. In
                // the Q form, '_' stands for a space and =XX is one hex byte. Any other character
                // is taken as its own byte, which holds because encoded words are ASCII. The \s*
                // drops the blank between adjacent encoded words, so a subject split across
                // several words joins back without spaces.
                subject = Regex.Replace(subject, @"=\?utf-8\?([QB])\?(.*?)\?=\s*", m => m.Groups[1].Value.ToUpper() == "B"
                    ? Encoding.UTF8.GetString(Convert.FromBase64String(m.Groups[2].Value))
                    : Encoding.UTF8.GetString(Regex.Matches(m.Groups[2].Value.Replace('_', ' '), "=([0-9A-F]{2})|.", RegexOptions.Singleline)
                        .Select(c => c.Groups[1].Success ? Convert.ToByte(c.Groups[1].Value, 16) : (byte)c.Value[0]).ToArray()), RegexOptions.IgnoreCase);
                return (subject, body);
            }
            await Task.Delay(200);
        }
        throw new Xunit.Sdk.XunitException("no mail to " + to + " in " + Dir);
    }
}

/// <summary>Members register, sign in and out, activate, change their e-mail and password and recover it (member part).</summary>
/// <summary>Registration takes max(UserID)+1 for the new member, so it must not run beside tests that add members.</summary>
[CollectionDefinition("Registration", DisableParallelization = true)]
public class RegistrationCollection { }

[Collection("Registration")]
public class PassportTests
{
    /// <summary>
    /// "u" plus 10 hex digits gives an 11-character name that starts with a letter and differs on
    /// each call.
    /// </summary>
    static string NewName() => "u" + Guid.NewGuid().ToString("N")[..10];

    /// <summary>The text of the message page (WriteErrMsg / WriteSuccessMsg).</summary>
    static string Message(PageResult page) => Regex.Match(page.Html, "<p id=\"message\">(.*?)</p>", RegexOptions.Singleline).Groups[1].Value;

    /// <summary>A member with that password, question 我的小学叫什么名字？ and answer 光明小学 (MD5s as the site keeps them).</summary>
    static (int id, string name, string email) NewMember(string password, int locked = 0, string checkNum = "")
    {
        string name = NewName(), email = name + "@example.com";
        // The row is written directly with the MD5 hashes the site compares against, skipping the
        // registration form.
        int id = Convert.ToInt32(Db.Scalar("insert into HL_User(UserName,Password,Email,Question,Answer,IsLocked,CheckNum) values(@n,@p,@e,@q,@a,@l,@c) returning UserID",
            ("n", name), ("p", SignedIn.Md5(password)), ("e", email), ("q", "我的小学叫什么名字？"), ("a", SignedIn.Md5("光明小学")), ("l", locked), ("c", checkNum)));
        return (id, name, email);
    }

    static Task<PageResult> Register(Site site, string name, string password, string repeat, string email, Dictionary<string, string> more = null)
    {
        var fields = new Dictionary<string, string>
        {
            ["H_UserName"] = name, ["H_UserPassword"] = password, ["RePassword"] = repeat, ["H_UserEmail"] = email, ["H_UserAnswer"] = "光明小学"
        };
        // Extra fields are added, and they replace a default of the same key.
        foreach (var f in more ?? new()) fields[f.Key] = f.Value;
        return site.PostBackAsync("/Passport/UserReg.aspx", fields, "RegButton");
    }

    /// <summary>
    /// ComeUrl is escaped so its own slashes and query survive as one parameter.
    /// </summary>
    static Task<PageResult> SignIn(Site site, string name, string password, string comeUrl = "/Member/Index.aspx") =>
        site.PostBackAsync("/Passport/Login.aspx?ComeUrl=" + Uri.EscapeDataString(comeUrl), new() { ["H_UserName"] = name, ["H_UserPassword"] = password }, "LoginButton");

    [Fact]
    public async Task VisitorRegistersAfterMismatchedPasswordsIsSignedInAndGetsTheWelcomeMail()
    {
        var site = new Site();
        string name = NewName(), email = name + "@example.com";

        var refused = await Register(site, name, "abc12345", "abc99999", email);
        Assert.Equal("两次输入的密码不一致！", Message(refused));
        Assert.Equal(0L, Db.Scalar("select count(*) from HL_User where UserName=@n", ("n", name)));

        var page = await Register(site, name, "abc12345", "abc12345", email, new() { ["RadioMemberList"] = "2", ["MobilePhone"] = "13800138000" });

        Assert.Equal("注册成功！欢迎您的加入", Message(page));
        // One concatenated string checks the hash, the address, the group chosen by
        // RadioMemberList and the answer hash together.
        Assert.Equal($"{SignedIn.Md5("abc12345")} {email} 2 {SignedIn.Md5("光明小学")}",
            Db.Scalar("select Password||' '||Email||' '||GroupID||' '||Answer from HL_User where UserName=@n", ("n", name)));
        // Exactly one info row must exist, and it must carry the phone number.
        Assert.Equal("1 13800138000", Db.Scalar("select count(*)||' '||max(i.MobilePhone) from HL_UserInfo i join HL_User u on u.UserID=i.UserID where u.UserName=@n", ("n", name)));
        var mail = await Mailbox.For(email);
        Assert.Equal("美乐商城会员注册通知", mail.subject);
        Assert.Contains($"您的用户名：{name}<br />您的密码：abc12345", mail.body);
        Assert.Contains("会员中心：" + name, (await site.GetAsync("/Member/Index.aspx")).Html);
    }

    [Theory]
    [InlineData("taken", "abc12345", "abc12345", "该用户名已被注册！")]
    [InlineData("myadmin", "abc12345", "abc12345", "用户名含有不允许注册的字词！")]
    [InlineData("ab", "abc12345", "abc12345", "用户名的长度不符合要求！")]
    [InlineData("new", "abc12345", "", "两次输入的密码不一致！")]
    [InlineData("new", "12345678", "12345678", "密码不能全部是数字")]
    [InlineData("new", "abcdefgh", "abcdefgh", "密码不能全部是字符")]
    [InlineData("new", "ab12", "ab12", "密码长度不对")]
    [InlineData("new", "abc12345", "abc12345", "电子邮件格式错误！", "no-at-sign")]
    public async Task RegistrationRefusesWithAMessage(string name, string password, string repeat, string message, string email = null)
    {
        // "taken" becomes an existing member's name and "new" a fresh one. Any other value is used
        // as it stands.
        name = name switch { "taken" => NewMember("abc12345").name, "new" => NewName(), _ => name };
        // This is the highest id before the attempt, used below to ignore rows that were already
        // there.
        int before = Convert.ToInt32(Db.Scalar("select max(UserID) from HL_User"));

        var page = await Register(new Site(), name, password, repeat, email ?? name + "@example.com");

        Assert.Equal(message, Message(page));
        // Only rows newer than the max id taken beforehand and registered within the last minute
        // count. A name like "myadmin" that already exists from earlier therefore does not fail
        // the check. It also relies on no other test adding members meanwhile.
        Assert.Equal(0L, Db.Scalar("select count(*) from HL_User where UserName=@n and RegTime > getdate() - interval '1 minute' and UserID > @b", ("n", name), ("b", before)));
    }

    [Fact]
    public async Task RegistrationPageAnswersWhetherANameIsFreeAndChecksTheCode()
    {
        var site = new Site();
        string taken = NewMember("abc12345").name;
        Assert.Equal("False", (await site.GetAsync("/Passport/UserReg.aspx?Action=CheckReg&UserName=" + taken)).Html);
        Assert.Equal("False", (await site.GetAsync("/Passport/UserReg.aspx?Action=CheckReg&UserName=sysadmin")).Html);
        Assert.Equal("True", (await site.GetAsync("/Passport/UserReg.aspx?Action=CheckReg&UserName=" + NewName())).Html);
        Assert.Equal("False", (await site.GetAsync("/Passport/UserReg.aspx?Action=CheckCode&ValidateCode=XXXXX")).Html);
    }

    [Fact]
    public async Task CheckCodeImageIsAGif()
    {
        using var resp = await new Site().Http.GetAsync("SeltaRa/ValidateCode.aspx");
        byte[] gif = await resp.Content.ReadAsByteArrayAsync();
        Assert.Equal("image/gif", resp.Content.Headers.ContentType.MediaType.ToLowerInvariant());
        // Every GIF file starts with "GIF8", from GIF87a or GIF89a.
        Assert.Equal("GIF8", Encoding.ASCII.GetString(gif, 0, 4));
    }

    [Fact]
    public async Task MemberSignsInAfterAWrongPasswordAndLandsOnComeUrl()
    {
        var m = NewMember("pass1234");
        var site = new Site();

        Assert.Equal("用户名或密码错误！", Message(await SignIn(site, m.name, "wrong999")));
        var page = await SignIn(site, m.name, "pass1234");

        Assert.Equal("/Member/Index.aspx", page.Url.AbsolutePath);
        Assert.Contains("会员中心：" + m.name, page.Html);
        // Only the successful sign-in counts; the earlier wrong password leaves LoginTimes
        // untouched.
        Assert.Equal(1, Convert.ToInt32(Db.Scalar("select LoginTimes from HL_User where UserID=" + m.id)));
    }

    [Fact]
    public async Task SignInWithoutComeUrlReachesTheHomePageSpelledIndexAspx()
    {
        var m = NewMember("pass1234");
        var site = new Site();
        var login = await site.GetAsync("/Passport/Login.aspx");

        // The form fetched without ComeUrl is posted back, so no return address is sent.
        var page = await site.PostBackAsync(login.Html, new() { ["H_UserName"] = m.name, ["H_UserPassword"] = "pass1234" }, "LoginButton");

        Assert.Equal("/Index.aspx", page.Url.AbsolutePath);
        Assert.Equal(200, page.Status);
        Assert.Contains("网站公告", page.Html);
    }

    [Theory]
    [InlineData("?mlname=&mlpassword=x", "请输入用户名！")]
    [InlineData("?mlname=someone&mlpassword=", "请输入密码！")]
    public async Task SignInWithAnEmptyFieldAnswersWithAMessage(string query, string message)
    {
        Assert.Equal(message, Message(await new Site().GetAsync("/Passport/Login.aspx" + query)));
    }

    [Fact]
    public async Task LockedMemberCannotSignIn()
    {
        var m = NewMember("pass1234", locked: 1);
        Assert.Equal("该用户已被锁定！", Message(await SignIn(new Site(), m.name, "pass1234")));
    }

    [Fact]
    public async Task FiveWrongPasswordsStopFurtherTriesForAWhile()
    {
        var m = NewMember("pass1234");
        var site = new Site();
        for (int i = 0; i < 5; i++) Assert.Equal("用户名或密码错误！", Message(await SignIn(site, m.name, "wrong999")));

        // After five failures even the right password is refused for this client.
        Assert.Equal("登录失败次数过多，请10分钟后再试！", Message(await SignIn(site, m.name, "pass1234")));
        // The block applies to the client that failed, not to the account: a fresh client with the
        // right password still gets in.
        Assert.Contains("会员中心", (await SignIn(new Site(), m.name, "pass1234")).Html);
    }

    [Fact]
    public async Task MemberSignsOut()
    {
        var (site, _, _) = SignedIn.Member();

        var page = await site.GetAsync("/Passport/Logout.aspx");

        Assert.Equal("您已成功退出登录！", Message(page));
        var centre = await site.GetAsync("/Member/Index.aspx");
        Assert.Equal("/Passport/Login.aspx", centre.Url.AbsolutePath);
        // The return address is expected in this exact encoding, with lowercase %2f.
        Assert.Equal("?ComeUrl=%2fMember%2fIndex.aspx", centre.Url.Query);
    }

    [Fact]
    public async Task ActivationLinkUnlocksTheAccountOnce()
    {
        var m = NewMember("pass1234", locked: 1, checkNum: "Ab3dE6gH");
        var site = new Site();

        Assert.Equal("帐号激活失败，链接错误或已经使用过！", Message(await site.GetAsync($"/Passport/ActiveAccount.aspx?CheckNum=wrong&UserName={m.name}")));
        Assert.Equal("帐号激活成功！", Message(await site.GetAsync($"/Passport/ActiveAccount.aspx?CheckNum=Ab3dE6gH&UserName={m.name}")));
        // Activation both unlocks the account and empties CheckNum. The latter is why the third
        // request fails.
        Assert.Equal("0|", Db.Scalar("select IsLocked||'|'||CheckNum from HL_User where UserID=" + m.id));
        Assert.Equal("帐号激活失败，链接错误或已经使用过！", Message(await site.GetAsync($"/Passport/ActiveAccount.aspx?CheckNum=Ab3dE6gH&UserName={m.name}")));
    }

    [Fact]
    public async Task MemberChangesTheEmailAndConfirmsItThroughTheMailedLink()
    {
        var (site, id, name) = SignedIn.Member();
        string email = name + "@mail.example.com";
        var form = await site.GetAsync("/Passport/confirm_email.aspx");
        // The form shows the member's current address, which SignedIn.Member gives as
        // name@localhost.
        Assert.Contains(name + "@localhost", form.Html);

        var page = await site.PostBackAsync(form.Html, new() { ["NewEmail"] = email }, "ConfirmBtn");

        Assert.Equal("修改成功!", Message(page));
        Assert.Equal(email, Db.Scalar("select Email from HL_User where UserID=" + id));
        var mail = await Mailbox.For(email);
        Assert.Equal("美乐商城Email绑定确认邮件", mail.subject);
        string link = WebUtility.HtmlDecode(Regex.Match(mail.body, "href=\"([^\"]+)\"").Groups[1].Value);
        Assert.Equal("电子邮件确认成功！", Message(await site.GetAsync(link)));
        // Confirming clears CheckNum, so the mailed link works only once.
        Assert.Equal("", Db.Scalar("select CheckNum from HL_User where UserID=" + id));
    }

    [Theory]
    [InlineData("", "邮箱格式错误!")]
    [InlineData("not-an-email", "邮箱格式错误!")]
    [InlineData("same", "该电子邮件已被使用！")]
    public async Task EmailFormRefusesABadOrUnchangedAddress(string email, string message)
    {
        var (site, id, name) = SignedIn.Member();
        // The address is pinned first so the "same" case posts exactly the current one.
        Db.Execute("update HL_User set Email=@e where UserID=" + id, ("e", name + "@example.com"));
        if (email == "same") email = name + "@example.com";

        var page = await site.PostBackAsync("/Passport/confirm_email.aspx", new() { ["NewEmail"] = email }, "ConfirmBtn");

        Assert.Equal(message, Message(page));
        Assert.Equal(name + "@example.com", Db.Scalar("select Email from HL_User where UserID=" + id));
    }

    [Fact]
    public async Task MemberChangesThePasswordAndSignsInWithTheNewOne()
    {
        var m = NewMember("pass1234");
        var site = new Site();
        await SignIn(site, m.name, "pass1234");

        var page = await site.PostBackAsync("/Passport/PasswordManager.aspx",
            new() { ["H_OldPassword"] = "pass1234", ["H_NewPassword"] = "new56789x", ["H_RePassword"] = "new56789x" }, "PasswordButton");

        Assert.Equal("操作成功！", Message(page));
        // The success page links back to the site root.
        Assert.Contains($"<a href=\"{Site.Url}/\">", page.Html);
        Assert.Equal(SignedIn.Md5("new56789x"), Db.Scalar("select Password from HL_User where UserID=" + m.id));
        // Changing the password also ends the session, so the member centre sends the client back
        // to sign-in.
        Assert.Equal("/Passport/Login.aspx", (await site.GetAsync("/Member/Index.aspx")).Url.AbsolutePath);
        Assert.Equal("用户名或密码错误！", Message(await SignIn(new Site(), m.name, "pass1234")));
        Assert.Contains("会员中心：" + m.name, (await SignIn(new Site(), m.name, "new56789x")).Html);
    }

    [Theory]
    [InlineData("wrong999", "new56789x", "new56789x", "原密码错误！")]
    [InlineData("pass1234", "new56789x", "new56789y", "两次输入的密码不一致！")]
    [InlineData("pass1234", "12345678", "12345678", "alert('不能全部是数字!')")]
    public async Task PasswordChangeRefusesAWrongOldPasswordAMismatchAndAWeakPassword(string old, string password, string repeat, string answer)
    {
        var m = NewMember("pass1234");
        var site = new Site();
        await SignIn(site, m.name, "pass1234");

        var page = await site.PostBackAsync("/Passport/PasswordManager.aspx",
            new() { ["H_OldPassword"] = old, ["H_NewPassword"] = password, ["H_RePassword"] = repeat }, "PasswordButton");

        // A weak password is answered with a script alert rather than the message paragraph, so
        // either form is accepted. The page is shown if both are absent.
        Assert.True(Message(page) == answer || page.Html.Contains(answer), page.Html);
        Assert.Equal(SignedIn.Md5("pass1234"), Db.Scalar("select Password from HL_User where UserID=" + m.id));
    }

    [Fact]
    public async Task MemberChangesTheSecurityQuestionAfterAnsweringTheOldOne()
    {
        var m = NewMember("pass1234");
        var site = new Site();
        await SignIn(site, m.name, "pass1234");
        var form = await site.GetAsync("/Passport/PasswordManager.aspx?action=edit");
        Assert.Contains("我的小学叫什么名字？", form.Html);

        Assert.Equal("密码提示答案错误！", Message(await site.PostBackAsync(form.Html, new() { ["H_UserAnswer"] = "不对" }, "AnswerButton")));
        // The second answer is posted from the same first form again.
        var next = await site.PostBackAsync(form.Html, new() { ["H_UserAnswer"] = "光明小学" }, "AnswerButton");
        Assert.Contains($"value=\"{m.email}\"", next.Html);
        var page = await site.PostBackAsync(next.Html, new() { ["H_SaveQuestion"] = "我的宠物叫什么名字？", ["H_SaveAnswer"] = "小白" }, "SaveButton");

        Assert.Equal("操作成功！", Message(page));
        Assert.Equal($"我的宠物叫什么名字？ {SignedIn.Md5("小白")} {m.email}", Db.Scalar("select Question||' '||Answer||' '||Email from HL_User where UserID=" + m.id));
    }

    static async Task<PageResult> RecoveryStep2(Site site, string name)
    {
        var form = await site.GetAsync("/Passport/forget_password.aspx");
        return await site.PostBackAsync(form.Html, new() { ["UserName"] = name }, "forgetPasswordSubmit", "");
    }

    [Fact]
    public async Task VisitorRecoversAForgottenPasswordThroughTheMailedLink()
    {
        var m = NewMember("pass1234");
        var site = new Site();
        var step2 = await RecoveryStep2(site, m.name);
        Assert.Contains("我的小学叫什么名字？", step2.Html);

        var sent = await site.PostBackAsync(step2.Html, new() { ["Answer"] = "光明小学", ["UserEmail"] = m.email }, "ConfirmAnswerBtn", "");
        Assert.Equal("密码找回邮件已发到您的邮箱，请点击邮件中的链接设置新密码。", Message(sent));
        var mail = await Mailbox.For(m.email);
        Assert.Equal($"美乐商城：{m.name}的密码找回邮件", mail.subject);
        string link = WebUtility.HtmlDecode(Regex.Match(mail.body, "href=\"([^\"]+)\"").Groups[1].Value);
        // The link is opened by a new client, so step 3 must work without the session that asked
        // for it.
        var visitor = new Site();
        var step3 = await visitor.GetAsync(link);
        Assert.Contains("userSetNewPassword1", step3.Html);
        var page = await visitor.PostBackAsync(step3.Html, new() { ["userSetNewPassword"] = "found123", ["userSetNewPassword1"] = "found123" }, "ConfirmNewPasswrodBtn", "");

        Assert.Equal("密码修改成功！", Message(page));
        // Setting the new password also empties CheckNum, which ends the link.
        Assert.Equal(SignedIn.Md5("found123") + "|", Db.Scalar("select Password||'|'||CheckNum from HL_User where UserID=" + m.id));
        Assert.Contains("会员中心：" + m.name, (await SignIn(new Site(), m.name, "found123")).Html);
    }

    [Theory]
    [InlineData("nobody", "", "", "没有这个用户！")]
    [InlineData("member", "不对", "member", "密码提示答案错误！")]
    [InlineData("member", "光明小学", "other@example.com", "电子邮件与注册时的不符！")]
    public async Task PasswordRecoveryRefusesAnUnknownNameAWrongAnswerOrEmail(string name, string answer, string email, string message)
    {
        var m = NewMember("pass1234");
        var site = new Site();
        // An unknown name is refused on the first form already, so in that case no answer is
        // posted.
        var step2 = await RecoveryStep2(site, name == "member" ? m.name : NewName());
        var page = name == "member"
            ? await site.PostBackAsync(step2.Html, new() { ["Answer"] = answer, ["UserEmail"] = email == "member" ? m.email : email }, "ConfirmAnswerBtn", "")
            : step2;

        Assert.Equal(message, Message(page));
        // No recovery token may be left on the member after a refused attempt.
        Assert.Equal("", Db.Scalar("select CheckNum from HL_User where UserID=" + m.id));
    }

    [Fact]
    public async Task NewPasswordsThatDifferAreRefusedOnRecovery()
    {
        var m = NewMember("pass1234", checkNum: "Zx9Yw8Vu");
        var site = new Site();
        // With a known CheckNum the step-3 form is reached directly, without the mail.
        var step3 = await site.GetAsync($"/Passport/forget_password.aspx?UserName={m.name}&CheckNum=Zx9Yw8Vu");

        var page = await site.PostBackAsync(step3.Html, new() { ["userSetNewPassword"] = "found123", ["userSetNewPassword1"] = "found124" }, "ConfirmNewPasswrodBtn", "");

        Assert.Equal("两次输入的密码不一致！", Message(page));
        Assert.Equal(SignedIn.Md5("pass1234"), Db.Scalar("select Password from HL_User where UserID=" + m.id));
    }

    /// <summary>The ids of the member centre's blocks the page shows (li elements with an id).</summary>
    static string[] Blocks(PageResult page) => Regex.Matches(page.Html, "<li id=\"(\\w+)\"").Select(m => m.Groups[1].Value).ToArray();

    [Fact]
    public async Task MemberCentreShowsTheBlocksOfTheMembersGroup()
    {
        var (buyer, _, name) = SignedIn.Member(1);
        var (trader, _, _) = SignedIn.Member(2);

        var page = await buyer.GetAsync("/Member/Index.aspx");
        var traderPage = await trader.GetAsync("/Member/Index.aspx");

        Assert.Contains("会员中心：" + name, page.Html);
        Assert.Equal(new[] { "Lbuyer", "Lsaler", "Lmanageshop", "OpenShop", "LManagecredit", "L_a_PresentExp", "LAccount" }, Blocks(page));
        Assert.Equal(new[] { "Lbuyer", "LClientRelation", "Lsaler", "Lmanageshop", "OpenShop", "LStock", "LFinance", "LPromotion_ProductScore", "LPromotion_ProductPromotion",
            "LPromotion_ManageOrder", "LPromotion_SaleView", "LManagecredit", "L_a_PresentExp", "LAccount" }, Blocks(traderPage));
        Assert.Contains("href=\"/Passport/PasswordManager.aspx\"", page.Html);
    }

    [Fact]
    public async Task MemberCentreOffersAShopOwnerTheShopLinksInsteadOfOpeningOne()
    {
        var (site, id, _) = SignedIn.Member();
        // Any ShopID makes the member a shop owner here; 77 only has to show up in the links.
        Db.Execute("update HL_User set ShopID=77 where UserID=" + id);

        var page = await site.GetAsync("/Member/Index.aspx?mainurl=Shop_BuyOrder.aspx");

        // The & in the query appears as &amp; in the markup.
        Assert.Contains($"href=\"../Store/ShopIndex.aspx?ShopID=77&amp;SalerID={id}\"", page.Html);
        Assert.Contains($"href=\"../Store/ShopEdit.aspx?ShopID=77&amp;SalerID={id}\"", page.Html);
        Assert.Contains("Lmyshop", Blocks(page));
        Assert.DoesNotContain("OpenShop", Blocks(page));
        Assert.Contains("<iframe name=\"main\" src=\"Shop_BuyOrder.aspx\"", page.Html);
    }

    [Fact]
    public async Task MemberCentreFrameOpensThePageEachMenuItemNames()
    {
        var (site, id, _) = SignedIn.Member(2);
        Db.Execute("update HL_User set ShopID=77 where UserID=" + id);

        // The links are HTML-decoded so &amp; becomes & before the pages are requested.
        var links = Regex.Matches((await site.GetAsync("/Member/Index.aspx")).Html, "href=\"/Member/Index.aspx\\?mainurl=([^\"]+)\"")
            .Select(m => WebUtility.HtmlDecode(m.Groups[1].Value)).ToArray();

        // A group-2 member with a shop sees 23 menu links.
        Assert.Equal(23, links.Length);
        foreach (var page in links)
        {
            var frame = await site.GetAsync("/Member/Index.aspx?mainurl=" + page);
            Assert.Equal(page, WebUtility.HtmlDecode(Regex.Match(frame.Html, "<iframe name=\"main\" src=\"([^\"]+)\"").Groups[1].Value));
            // Only a missing page fails here; any other status passes.
            Assert.True((await site.GetAsync("/Member/" + page)).Status != 404, page);
        }
    }

    [Fact]
    public async Task HeaderShowsCitiesNavigationClassesAndTheMembersCartCount()
    {
        var (site, id, _) = SignedIn.Member();
        // Two cart rows for products 5 and 6 are added. Their ids, in this order, must appear in
        // the checkout link.
        var carts = new[] { 5, 6 }.Select(p => Convert.ToInt32(Db.Scalar("insert into HLShop_ShoppingCarts(userID,productID) values(@u,@p) returning CartID", ("u", id), ("p", p)))).ToArray();

        var page = await site.GetAsync("/Passport/confirm_email.aspx");
        var visitor = await new Site().GetAsync("/Passport/Login.aspx");

        Assert.Contains("<a  href='http://beijing.localhost'>北京</a>", page.Html);
        Assert.Matches("href=\"/index.aspx\">首页</a>.*href=\"/ProductList.aspx\">商品</a>", page.Html);
        Assert.Matches("服装服饰</a>\\s*<a href=\"/ProductList.aspx\\?classid=2\">女装</a>\\s*<a href=\"/ProductList.aspx\\?classid=4\">连衣裙</a>", page.Html);
        Assert.Contains("<span id=\"Top1_LabelShopCarNum\">2</span>", page.Html);
        Assert.Contains($"setSendAndPayment.aspx?shopcartID={carts[0]},{carts[1]}", page.Html);
        // A visitor without a session sees a count of 0.
        Assert.Contains("<span id=\"Top1_LabelShopCarNum\">0</span>", visitor.Html);
    }

    [Fact]
    public async Task HeaderSearchGoesToTheProductList()
    {
        var site = new Site();
        var page = await site.PostBackAsync("/Passport/Login.aspx", new() { ["txtProductName"] = "连衣裙" }, "btnSearchService");

        Assert.Equal("/ProductList.aspx", page.Url.AbsolutePath);
        Assert.Equal("连衣裙", Uri.UnescapeDataString(page.Url.Query).Replace("?productname=", ""));
    }
}
