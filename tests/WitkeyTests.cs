/*
 * Exercises the witkey pages end to end. Each test signs in a member through SignedIn, drives
 * pages with the returned Site client and checks the outcome in HLShop_Witkey or HL_User through
 * Db. Posting tests first call OpenWithType so the type lists are filled, then post their form
 * against site.Last.Html. Listing tests seed rows with AddTask and then fetch AttendWitkey.aspx.
 * Every title ends in Stamp, so queries by title see only this run's rows.
 */
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Witkey tasks: a member posts a reward task or a call for bids (/SaleWitkey.aspx) and lists the tasks
/// they posted or joined (/Witkey/AttendWitkey.aspx), which also closes the tasks that ran out.</summary>
public class WitkeyTests
{
    /// <summary>
    /// The last eight digits of the tick count, computed once and shared by all tests in the run,
    /// so titles differ from those of earlier runs.
    /// </summary>
    static readonly string Stamp = DateTime.Now.Ticks.ToString()[^8..];

    /// <summary>
    /// HiddenType "1" posts a reward task and "2" a call for bids. The second-level type, reward,
    /// bid band and pay mode are left for each test to add.
    /// </summary>
    static Dictionary<string, string> Form(string trade, string title) => new()
    {
        ["HiddenType"] = trade, ["DropDownList_WitkeyTypeOne"] = "1", ["WitkeyTaskTitle"] = title, ["WitkeyContent"] = "做一个标志",
        ["TextBox_Name"] = "张三", ["TextBox_Email"] = "zs@example.com", ["TextBox_Phone"] = "13812345678", ["DropDownList_ValidDay"] = "15",
    };

    /// <summary>The form after choosing the first-level type 设计 (its second-level types are filled in).</summary>
    static async Task<Site> OpenWithType((Site site, int, string) member)
    {
        // Posting back with DropDownList_WitkeyTypeOne as the event target makes the page refill
        // the second-level list, and the assertion checks that it did. The site keeps this page as
        // Last, and callers post their form against it.
        var page = await member.site.PostBackAsync("/SaleWitkey.aspx", new() { ["DropDownList_WitkeyTypeOne"] = "1" }, "DropDownList_WitkeyTypeOne", "");
        Assert.Contains(">网页设计</option>", page.Html);
        return member.site;
    }

    /// <summary>
    /// Inserts a task directly, skipping the form. end is spliced into the SQL as interval text, so
    /// "-1 day" gives an end time of yesterday; the other values are parameters. The new ww_ID
    /// comes back through returning.
    /// </summary>
    static int AddTask(int uid, string title, int trade, int statu, string end, decimal price = 50, int complete = 0) => Convert.ToInt32(Db.Scalar(
        "insert into HLShop_Witkey(ww_TradeType,ww_TaskTitle,ww_WorkType1,ww_Uid,ww_EndTime,ww_xsPrice,ww_Statu,ww_Complete) " +
        $"values(@tr,@t,'设计',@u,getdate()+interval '{end}',@p,@s,@c) returning ww_ID",
        ("tr", trade), ("t", title), ("u", uid), ("p", price), ("s", statu), ("c", complete)));

    /// <summary>The grid row of the task: its cells' text and its links.</summary>
    static string Row(string html, string title) => Regex.Replace(Regex.Match(html, "<tr>(?:(?!</tr>).)*" + Regex.Escape(title) + ".*?</tr>", RegexOptions.Singleline).Value, "\\s+", " ");

    [Fact]
    public async Task AMemberPostsARewardTask()
    {
        var member = SignedIn.Member();
        var site = await OpenWithType(member);
        // Second-level type "5" is saved as 网页设计, and mode "2" is saved as ww_PayMode 1 with 支付宝,
        // as the checks below expect.
        var form = Form("1", "悬赏标志" + Stamp);
        form["DropDownList_WitkeyTypeTwo"] = "5";
        form["WitkeyPrice"] = "300";
        form["DropDownList_Mode"] = "2";

        var page = await site.PostBackAsync(site.Last.Html, form, "Button_Ok");

        Assert.Contains("任务发布成功！", page.Html);
        // Joining columns with || lets one assertion cover several columns of the row found by
        // this run's title.
        string Col(string cols) => Db.Scalar($"select {cols} from HLShop_Witkey where ww_TaskTitle=@t", ("t", "悬赏标志" + Stamp)).ToString();
        Assert.Contains($"href=\"/Witkey/ShowWitkey.aspx?ww_ID={Col("ww_ID")}\"", page.Html);
        Assert.Equal($"1|设计|网页设计|{member.userId}|张三|做一个标志", Col("ww_TradeType||'|'||ww_WorkType1||'|'||ww_WorkType2||'|'||ww_Uid||'|'||ww_UserName||'|'||ww_Content"));
        Assert.Equal("300.00|1|支付宝||0|zs@example.com|13812345678", Col("ww_xsPrice||'|'||ww_PayMode||'|'||ww_AliPay||'|'||ww_zbPrice||'|'||ww_Statu||'|'||ww_Email||'|'||ww_Mobile"));
        // The whole days between creation and end match ValidDay "15".
        Assert.Equal("15", Col("extract(day from ww_EndTime-ww_CreateTime)"));
    }

    [Fact]
    public async Task ACallForBidsKeepsThePriceBandAndNoReward()
    {
        var site = await OpenWithType(SignedIn.Member());
        var form = Form("2", "招标网站" + Stamp);
        // Band "2" is saved as the text 500-2000元, and ww_xsPrice stays 0.00 even though the
        // reward field holds text.
        form["DropDownList_zbPrice"] = "2";
        form["WitkeyPrice"] = "abc";   // the reward field is not read for a call for bids

        var page = await site.PostBackAsync(site.Last.Html, form, "Button_Ok");

        Assert.Contains("任务发布成功！", page.Html);
        Assert.Equal("2|2|500-2000元|0.00|标志设计", Db.Scalar("select ww_TradeType||'|'||ww_PayMode||'|'||ww_zbPrice||'|'||ww_xsPrice||'|'||ww_WorkType2 " +
            "from HLShop_Witkey where ww_TaskTitle=@t", ("t", "招标网站" + Stamp)));
    }

    [Fact]
    public async Task EveryMistakeOfTheFormIsListedAndNothingIsSaved()
    {
        var site = SignedIn.Member().site;

        // Skips OpenWithType, so no type is chosen. The email lacks a domain ending and the phone
        // starts with 148, and each of the seven messages must appear together.
        var empty = await site.PostBackAsync("/SaleWitkey.aspx", new() { ["HiddenType"] = "1", ["TextBox_Email"] = "zs@example", ["TextBox_Phone"] = "14812345678" }, "Button_Ok");
        foreach (var msg in new[] { "悬赏任务类型未选择！", "悬赏任务标题不能为空！", "悬赏任务内容不能为空！", "悬赏联系人不能为空！", "悬赏金额不正确！", "电子邮件格式不正确！", "手机号码格式不正确！" })
            Assert.Contains(msg, empty.Html);

        var noBand = Form("2", "无价" + Stamp);
        // OpenWithType reads only the site from its tuple. The title is filled, so the only error
        // expected is the missing bid band, and a count of 0 shows that no row was written.
        var bids = await (await OpenWithType((site, 0, ""))).PostBackAsync(site.Last.Html, noBand, "Button_Ok");
        Assert.Contains("招标金额不正确！", bids.Html);
        Assert.DoesNotContain("任务标题不能为空", bids.Html);
        Assert.Equal(0L, Db.Scalar("select count(*) from HLShop_Witkey where ww_TaskTitle=@t", ("t", "无价" + Stamp)));
    }

    [Fact]
    public async Task AVisitorWhoIsNotSignedInIsSentToSignInAndBack()
    {
        var page = await new Site().GetAsync("/SaleWitkey.aspx");
        Assert.Contains("请先登录！", page.Html);
        // The sign-in link carries ComeUrl so that the visitor returns to the posting page
        // afterwards.
        Assert.Contains("href=\"Passport/Login.aspx?ComeUrl=/SaleWitkey.aspx\"", page.Html);
    }

    [Fact]
    public async Task TheTasksAMemberPostedShowTheirStatusAndWhatCanBeDone()
    {
        var (site, uid, _) = SignedIn.Member();
        // Status 0 is listed as 未付款 and 5 as 任务结束, complete 1 marks a finished entry, trade 2 is a
        // call for bids, and the last row belongs to another member.
        int unpaid = AddTask(uid, "未付" + Stamp, 1, 0, "5 day");
        int done = AddTask(uid, "结束" + Stamp, 1, 5, "5 day");
        int taken = AddTask(uid, "有稿" + Stamp, 1, 2, "5 day", complete: 1);
        AddTask(uid, "招标" + Stamp, 2, 2, "5 day");
        AddTask(SignedIn.Member().userId, "别人" + Stamp, 1, 2, "5 day");

        var page = (await site.GetAsync("/Witkey/AttendWitkey.aspx?type=attend_2")).Html;

        Assert.Contains("我发布的悬赏任务", page);
        Assert.DoesNotContain("招标" + Stamp, page);   // calls for bids are not reward tasks
        Assert.DoesNotContain("别人" + Stamp, page);
        Assert.Matches($"未付款</td>.*修改.*付款", Row(page, "未付" + Stamp));
        Assert.Contains("￥50.00", Row(page, "未付" + Stamp));
        Assert.Matches($"任务结束</td>.*ShowWitkey.aspx\\?ww_ID={done}\">评价", Row(page, "结束" + Stamp));
        Assert.DoesNotContain("修改", Row(page, "结束" + Stamp));
        Assert.DoesNotContain(">修改<", Row(page, "有稿" + Stamp));   // a task with a finished entry can't be edited

        // Filtering by status 5 with Stamp as the title keeps only the ended task.
        var found = (await site.PostBackAsync(page, new() { ["DropDownList_Statu"] = "5", ["TextBox_Title"] = Stamp }, "search")).Html;
        Assert.Contains("结束" + Stamp, found);
        Assert.DoesNotContain("未付" + Stamp, found);
    }

    [Fact]
    public async Task TheTasksAMemberJoinedAreListedWithoutLinks()
    {
        var (site, uid, _) = SignedIn.Member();
        int poster = SignedIn.Member().userId;
        int joined = AddTask(poster, "参加" + Stamp, 1, 2, "5 day");
        AddTask(poster, "没参加" + Stamp, 1, 2, "5 day");
        // A HLShop_WitkeyUser row is what makes this member a participant in the task.
        Db.Execute("insert into HLShop_WitkeyUser(ww_ID,wu_Uid) values(@w,@u)", ("w", joined), ("u", uid));

        var page = (await site.GetAsync("/Witkey/AttendWitkey.aspx?type=attend_1")).Html;

        Assert.Contains("我参加的悬赏任务", page);
        Assert.Contains("进行中", Row(page, "参加" + Stamp));
        Assert.DoesNotContain("修改", Row(page, "参加" + Stamp));
        Assert.DoesNotContain("没参加" + Stamp, page);
        var none = (await site.PostBackAsync(page, new() { ["TextBox_Title"] = "没有这个" + Stamp }, "search")).Html;
        Assert.DoesNotContain("参加" + Stamp, none);
    }

    [Fact]
    public async Task TasksThatRanOutFailAndTheirRewardGoesBackOnce()
    {
        var (site, uid, _) = SignedIn.Member();
        // Starting from a balance of 100 and 7 EP makes the refund easy to read.
        Db.Execute("update HL_User set Balance=100,UserEP=7 where UserID=@u", ("u", uid));
        int running = AddTask(uid, "过期" + Stamp, 1, 2, "-1 day", 20);
        int finished = AddTask(uid, "早完" + Stamp, 1, 5, "-1 day", 30);
        int later = AddTask(uid, "未到" + Stamp, 1, 2, "1 day", 40);

        // Both lists are visited. The overdue running task becomes 7 and its 20 goes back once,
        // giving 120 rather than 140. The finished task's 30 is not refunded, and the task ending
        // tomorrow stays at 2.
        await site.GetAsync("/Witkey/AttendWitkey.aspx?type=attend_2");
        await site.GetAsync("/Witkey/AttendWitkey.aspx?type=attend_1");

        int Statu(int id) => Convert.ToInt32(Db.Scalar("select ww_Statu from HLShop_Witkey where ww_ID=@i", ("i", id)));
        Assert.Equal((7, 5, 2), (Statu(running), Statu(finished), Statu(later)));
        Assert.Equal("120.00|7", Db.Scalar("select Balance||'|'||UserEP from HL_User where UserID=@u", ("u", uid)));
    }
}
