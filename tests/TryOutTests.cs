/*
 * Tests the seller's try-out pages and the member's own try-out page end to end. Each test seeds
 * rows straight into the database with AddTry, Apply and Comment, then drives the pages through
 * signed-in clients, reading GET results or post-backs that name a repeater row's control. Item
 * turns a record id into its repeater row prefix, so that row's checkbox or link button can be
 * posted. Count and Int then check the rendered rows and the stored columns. Names carry Stamp, so
 * text assertions only match rows made in this run.
 */
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Try-outs: the seller's trial products (/Member/Shop_TryManagement.aspx), their applications
/// (/Member/Shop_TryApplication.aspx) and comments (/Member/Shop_TryCommentManage.aspx); the member's own
/// applications and comments (/Member/Shop_MytryItem.aspx).</summary>
public class TryOutTests
{
    /// <summary>
    /// The last eight characters of the current tick count, appended to every product and comment
    /// name so that assertions on page text cannot match rows left by earlier runs.
    /// </summary>
    internal static readonly string Stamp = DateTime.Now.Ticks.ToString()[^8..];

    /// <summary>A trial product of the seller: 5 units, market price 100, for thirty days; `set` sets more columns.</summary>
    internal static int AddTry(int saler, string name, string set = "")
    {
        // ProductNum is fixed at 5, which is why a single delivery later leaves 4 remaining.
        int id = Convert.ToInt32(Db.Scalar("insert into HLShop_TryProduct(SalerID,ProductName,ProductNum,marketPrice,EndDate) " +
            "values(@s,@n,5,100,getdate()+interval '30 day') returning TryID", ("s", saler), ("n", name)));
        // `set` is spliced into the SQL as written, e.g. "ClassID=1" or "DiscountPrice=9.9"; an
        // empty string skips the update, so the defaults from the insert stand.
        if (set != "") Db.Execute($"update HLShop_TryProduct set {set} where TryID={id}");
        return id;
    }

    /// <summary>
    /// Through stays 0 unless given; the tests pass 1 for approved and -1 for refused rows,
    /// matching what the seller's pages write. Several tests pass negative user ids, which only
    /// fill the UserID column. An addressId of 0 leaves the application without an address row.
    /// </summary>
    internal static int Apply(int product, int user, string userName, int through = 0, int addressId = 0, string reason = "想试用")
        => Convert.ToInt32(Db.Scalar("insert into HLShop_TryAppcation(UserID,UserName,ProductID,AddressID,ApplicationReason,Through) " +
            "values(@u,@n,@p,@a,@r,@t) returning ApplicationID", ("u", user), ("n", userName), ("p", product), ("a", addressId), ("r", reason), ("t", through)));

    /// <summary>
    /// Every comment gets Leavel 5. `time` is spliced in as a SQL expression, so a caller can pass
    /// e.g. "getdate()+interval '3 minute'" to give the comments a fixed order.
    /// </summary>
    static int Comment(int product, int user, string content, string time = "getdate()")
        => Convert.ToInt32(Db.Scalar($"insert into HLShop_TryComment(UserID,ProductID,Leavel,Content,CreateTime) values(@u,@p,5,@c,{time}) returning CommentID",
            ("u", user), ("p", product), ("c", content)));

    /// <summary>
    /// Runs a query expected to yield one value and converts it to int; used for counts and single
    /// columns.
    /// </summary>
    static int Int(string sql) => Convert.ToInt32(Db.Scalar(sql));

    /// <summary>The repeater item ("Repeater1$ctl01") whose hidden field holds the id.</summary>
    static string Item(string html, string repeater, string hidden, int id)
    {
        // The repeater name is escaped but `hidden` is not, so it must be a plain control name.
        // For example, name="Repeater1$ctl02$HiddenID" value="42" with id 42 returns
        // "Repeater1$ctl02", and callers append "$CheckBox1", "$lbtThrough" and so on to address
        // that row's controls.
        var m = Regex.Match(html, $@"name=""({Regex.Escape(repeater)}\$ctl\d+)\${hidden}"" value=""{id}""");
        // Fails the test at once if the id has no row on the page, rather than posting to a wrong
        // control name.
        Assert.True(m.Success, $"no {repeater} item with {hidden}={id}");
        return m.Groups[1].Value;
    }

    /// <summary>
    /// The text is escaped, so quotes in markers like class="application" match literally; counting
    /// such markers gives the number of rendered rows.
    /// </summary>
    static int Count(string html, string text) => Regex.Matches(html, Regex.Escape(text)).Count;

    /// <summary>
    /// Three applications on one product: one approved through its row link, two refused together
    /// by ticking, then the approved one shipped, with the page counters checked after each step.
    /// </summary>
    [Fact]
    public async Task SellerApprovesOneRefusesTheTickedAndShipsThroughTheApplicationsPage()
    {
        var (seller, sellerId, _) = SignedIn.Member();
        var (_, buyer1, name1) = SignedIn.Member();
        var (_, buyer2, name2) = SignedIn.Member();
        var (_, buyer3, name3) = SignedIn.Member();
        int product = AddTry(sellerId, "试用机" + Stamp);
        int address = Convert.ToInt32(Db.Scalar("insert into HLShop_Address(UserID,Address,UserName,MobilePhone) values(@u,'南山路1号','张三','13800138000') returning AddressID", ("u", buyer1)));
        int a1 = Apply(product, buyer1, name1, addressId: address, reason: "我想认真试用");
        int a2 = Apply(product, buyer2, name2), a3 = Apply(product, buyer3, name3);

        var page = await seller.GetAsync("/Member/Shop_TryApplication.aspx?ProductID=" + product);
        Assert.Contains("我想认真试用", page.Html);
        Assert.Contains("<td>张三</td>", page.Html);
        Assert.Contains("<td>南山路1号</td>", page.Html);
        Assert.Contains("<td>13800138000</td>", page.Html);
        // The total counts all three applications, whatever their status.
        Assert.Contains("申请总数：<b id=\"app-total\">3</b>", page.Html);

        page = await seller.PostBackAsync(page.Html, null, Item(page.Html, "Repeater1", "HiddenID", a1) + "$lbtThrough", "");
        Assert.Contains("alert('审核成功!')", page.Html);
        Assert.Equal(1, Int($"select Through from HLShop_TryAppcation where ApplicationID={a1}"));
        // Once approved, the row's approve link is rendered disabled.
        Assert.Matches("<a id=\"Repeater1_ctl\\d+_lbtThrough_\\d+\" class=\"aspNetDisabled\">已审核</a>", page.Html);

        page = await seller.PostBackAsync(page.Html, new()
        {
            [Item(page.Html, "Repeater1", "HiddenID", a2) + "$CheckBox1"] = "on",
            [Item(page.Html, "Repeater1", "HiddenID", a3) + "$CheckBox1"] = "on",
        }, "ButNotThrough");
        Assert.Contains("alert('已成功决绝!')", page.Html);
        Assert.Equal(2, Int($"select count(*) from HLShop_TryAppcation where ApplicationID in ({a2},{a3}) and Through=-1"));
        // Processed is 3 (one approved plus two refused), so nothing is left waiting.
        Assert.Contains("已处理：<b id=\"app-through\">3</b> 待审核：<b id=\"app-surplus\">0</b>", page.Html);

        page = await seller.PostBackAsync(page.Html, null, Item(page.Html, "Repeater1", "HiddenID", a1) + "$lbtDeliver", "");
        Assert.Contains("alert('发货成功!')", page.Html);
        Assert.Equal(1, Int($"select DeliverStatus from HLShop_TryAppcation where ApplicationID={a1}"));
        Assert.Contains("已发货：<b id=\"product-sent\">1</b>", page.Html);
        // Left is ProductNum 5 minus the 1 delivered.
        Assert.Contains("剩余：<b id=\"product-left\">4</b>", page.Html);
    }

    /// <summary>
    /// A tampered hidden id and an empty tick list must both leave applications untouched.
    /// </summary>
    [Fact]
    public async Task ApprovalsStayOnTheSellersOwnProductsAndNothingTickedIsAFailure()
    {
        var (other, otherId, _) = SignedIn.Member();
        var (seller, sellerId, _) = SignedIn.Member();
        var (_, buyer, buyerName) = SignedIn.Member();
        int theirs = Apply(AddTry(otherId, "别家试用" + Stamp), buyer, buyerName);
        int mine = Apply(AddTry(sellerId, "我家试用" + Stamp), buyer, buyerName);

        var page = await seller.GetAsync("/Member/Shop_TryApplication.aspx");
        string item = Item(page.Html, "Repeater1", "HiddenID", mine);
        // the other seller's application id posted in this seller's row changes nothing
        page = await seller.PostBackAsync(page.Html, new() { [item + "$HiddenID"] = theirs.ToString() }, item + "$lbtThrough", "");
        Assert.DoesNotContain("审核成功", page.Html);
        Assert.Equal(0, Int($"select Through from HLShop_TryAppcation where ApplicationID={theirs}"));

        // No row is ticked, so the bulk approve reports failure and writes nothing.
        page = await seller.PostBackAsync("/Member/Shop_TryApplication.aspx", null, "ButThrough");
        Assert.Contains("alert('审核失败，请联系管理员!')", page.Html);
        Assert.Equal(0, Int($"select Through from HLShop_TryAppcation where ApplicationID={mine}"));
    }

    /// <summary>
    /// 17 pending applications plus 1 approved make 18, and the page holds 16, so page 1 shows 16
    /// rows, page 2 shows 2, and the pager reads 1/2.
    /// </summary>
    [Fact]
    public async Task ApplicationsAreFilteredSixteenAPageAndBadQueryValuesFallBack()
    {
        var (seller, sellerId, _) = SignedIn.Member();
        int first = AddTry(sellerId, "甲试用" + Stamp), product = AddTry(sellerId, "乙试用" + Stamp);
        // Names like ap1-, ap10- and ap17- are made distinct by the hyphen, which the UserName
        // filter below relies on.
        for (int i = 1; i <= 17; i++) Apply(product, -i, $"ap{i}-{Stamp}");
        Apply(product, -18, "passed-" + Stamp, through: 1);

        var all = (await seller.GetAsync($"/Member/Shop_TryApplication.aspx?ProductID={product}")).Html;
        Assert.Equal(16, Count(all, "class=\"application\""));
        Assert.Contains("共 18 个商品 页次 1/2", all);
        var second = (await seller.GetAsync($"/Member/Shop_TryApplication.aspx?ProductID={product}&pageindex=2")).Html;
        Assert.Equal(2, Count(second, "class=\"application\""));

        // the status search (2 = approved) lists the approved one, and the pager counts what the filter leaves
        var passed = await seller.PostBackAsync(all, new() { ["DropStatus"] = "2" }, "butSearch");
        Assert.Equal(1, Count(passed.Html, "class=\"application\""));
        Assert.Contains("passed-" + Stamp, passed.Html);
        Assert.Contains("共 1 个商品 页次 1/1", passed.Html);
        // "ap17-" matches only the seventeenth applicant, whereas "ap1" would also match ap10 to
        // ap17.
        var byName = (await seller.GetAsync($"/Member/Shop_TryApplication.aspx?ProductID={product}&UserName=ap17-")).Html;
        Assert.Equal(1, Count(byName, "class=\"application\""));

        // a product that is not the seller's and a page that is no number fall back to the first product, page 1
        var fallback = (await seller.GetAsync("/Member/Shop_TryApplication.aspx?ProductID=abc&pageindex=x")).Html;
        // The fallback selects `first`, which has no applications, so the list below is empty.
        Assert.Contains($"<option selected=\"selected\" value=\"{first}\">", fallback);
        Assert.Equal(0, Count(fallback, "class=\"application\""));

        // a member without trial products gets the page with no applications
        var (nobody, _, _) = SignedIn.Member();
        var none = await nobody.GetAsync("/Member/Shop_TryApplication.aspx");
        // A member with no trial products still gets a normal page, not an error.
        Assert.Equal(200, none.Status);
        Assert.Equal(0, Count(none.Html, "class=\"application\""));
    }

    /// <summary>
    /// Recommend two products by ticking, undo one through its row link, then delete the third
    /// along with its applications.
    /// </summary>
    [Fact]
    public async Task SellerRecommendsAndDeletesTrialProducts()
    {
        var (seller, sellerId, _) = SignedIn.Member();
        var (_, buyer, buyerName) = SignedIn.Member();
        int a = AddTry(sellerId, "荐甲" + Stamp), b = AddTry(sellerId, "荐乙" + Stamp), c = AddTry(sellerId, "删丙" + Stamp);
        Apply(a, buyer, buyerName);
        Apply(c, buyer, buyerName);
        Apply(c, -1, "someone");

        var page = await seller.GetAsync("/Member/Shop_TryManagement.aspx");
        Assert.Equal(3, Count(page.Html, "class=\"try\""));
        // Product c has two applications, so its link to the applications page shows 2.
        Assert.Contains($"href=\"Shop_TryApplication.aspx?ProductID={c}\">2</a>", page.Html);

        page = await seller.PostBackAsync(page.Html, new()
        {
            [Item(page.Html, "Repeater1", "HiddenID", a) + "$CheckBox1"] = "on",
            [Item(page.Html, "Repeater1", "HiddenID", b) + "$CheckBox1"] = "on",
        }, "ButRecommend");
        Assert.Equal(2, Int($"select count(*) from HLShop_TryProduct where TryID in ({a},{b}) and IsElite=1"));
        // Each recommended row now offers the link that cancels the recommendation.
        Assert.Equal(2, Count(page.Html, "取消推荐</a>"));

        // the row's link turns it back
        page = await seller.PostBackAsync(page.Html, null, Item(page.Html, "Repeater1", "HiddenID", b) + "$lbtElite", "");
        // The same row link flips IsElite back to 0.
        Assert.Equal(0, Int($"select IsElite from HLShop_TryProduct where TryID={b}"));

        page = await seller.PostBackAsync(page.Html, null, Item(page.Html, "Repeater1", "HiddenID", c) + "$lbtDel", "");
        Assert.Equal(0, Int($"select count(*) from HLShop_TryProduct where TryID={c}"));
        // Deleting a product also removes its applications.
        Assert.Equal(0, Int($"select count(*) from HLShop_TryAppcation where ProductID={c}"));
        Assert.Equal(2, Count(page.Html, "class=\"try\""));
    }

    /// <summary>
    /// Bulk recommend with nothing ticked changes nothing; a bulk delete with one tampered row
    /// removes only the seller's own genuinely ticked product.
    /// </summary>
    [Fact]
    public async Task TickedDeletesTakeTheApplicationsAndOnlyTouchTheSellersOwnProducts()
    {
        var (other, otherId, _) = SignedIn.Member();
        var (seller, sellerId, _) = SignedIn.Member();
        int theirs = AddTry(otherId, "他人" + Stamp), mine = AddTry(sellerId, "自己" + Stamp), kept = AddTry(sellerId, "留下" + Stamp);
        Apply(theirs, -1, "x");
        Apply(mine, -2, "y");

        // nothing ticked: nothing changes
        var page = await seller.PostBackAsync("/Member/Shop_TryManagement.aspx", null, "ButRecommend");
        Assert.Equal(0, Int($"select count(*) from HLShop_TryProduct where SalerID={sellerId} and IsElite=1"));

        // another seller's product id posted in a ticked row is left alone
        page = await seller.GetAsync("/Member/Shop_TryManagement.aspx");
        string row = Item(page.Html, "Repeater1", "HiddenID", kept);
        // The kept row is ticked but now carries the other seller's id, so neither product should
        // go: theirs is not the seller's, and kept's id was never posted.
        page = await seller.PostBackAsync(page.Html, new()
        {
            [row + "$HiddenID"] = theirs.ToString(), [row + "$CheckBox1"] = "on",
            [Item(page.Html, "Repeater1", "HiddenID", mine) + "$CheckBox1"] = "on",
        }, "ButDel");
        Assert.Equal(0, Int($"select count(*) from HLShop_TryProduct where TryID={mine}"));
        Assert.Equal(0, Int($"select count(*) from HLShop_TryAppcation where ProductID={mine}"));
        Assert.Equal(2, Int($"select count(*) from HLShop_TryProduct where TryID in ({theirs},{kept})"));
        // The other seller's application survives along with its product.
        Assert.Equal(1, Int($"select count(*) from HLShop_TryAppcation where ProductID={theirs}"));
    }

    /// <summary>
    /// Comments of one product are listed, approved one by one and deleted in bulk; another
    /// seller's comments stay out of reach.
    /// </summary>
    [Fact]
    public async Task SellerApprovesAndDeletesCommentsOfOneProduct()
    {
        var (seller, sellerId, _) = SignedIn.Member();
        var (_, buyer, buyerName) = SignedIn.Member();
        int product = AddTry(sellerId, "评论机" + Stamp, "ClassID=1");
        int good = Comment(product, buyer, "很好用" + Stamp), bad = Comment(product, buyer, "广告" + Stamp), spam = Comment(product, buyer, "灌水" + Stamp);

        var list = (await seller.GetAsync("/Member/Shop_TryCommentManage.aspx")).Html;
        // The overview row shows the product name followed by its comment count of 3.
        Assert.Matches($"评论机{Stamp}</td>\\s*<td>[^<]*</td>\\s*<td class=\"comments\">3</td>", list);

        var page = await seller.GetAsync($"/Member/Shop_TryCommentManage.aspx?tag=Show&ProductID={product}");
        Assert.Equal(3, Count(page.Html, "class=\"comment\""));
        Assert.Contains(buyerName, page.Html);

        page = await seller.PostBackAsync(page.Html, null, Item(page.Html, "Repeater2", "HidCommentID", good) + "$LbtAudit", "");
        Assert.Equal(1, Int($"select audit from HLShop_TryComment where CommentID={good}"));
        // after the post-back the same product's comments are listed again
        Assert.Equal(3, Count(page.Html, "class=\"comment\""));
        // The approved comment's status cell now shows it as approved.
        Assert.Matches($"很好用{Stamp}</td>\\s*<td>[^<]*</td>\\s*<td class=\"status\">已审核</td>", page.Html);

        // nothing ticked: nothing is deleted
        page = await seller.PostBackAsync(page.Html, null, "BatchDel");
        Assert.Equal(3, Int($"select count(*) from HLShop_TryComment where ProductID={product}"));

        page = await seller.PostBackAsync(page.Html, new()
        {
            [Item(page.Html, "Repeater2", "HidCommentID", bad) + "$CheckBox1"] = "on",
            [Item(page.Html, "Repeater2", "HidCommentID", spam) + "$CheckBox1"] = "on",
        }, "BatchDel");
        // Int reads one scalar, so this passes only if `good` is the first, and here the only,
        // remaining comment of the product.
        Assert.Equal(good, Int($"select CommentID from HLShop_TryComment where ProductID={product}"));
        Assert.Equal(1, Count(page.Html, "class=\"comment\""));

        // another seller's product: its comments are not listed, nor approved or deleted by a posted comment id
        var (_, otherId, _) = SignedIn.Member();
        int others = AddTry(otherId, "他人" + Stamp), theirs = Comment(others, buyer, "他人评论" + Stamp);
        Assert.Equal(0, Count((await seller.GetAsync($"/Member/Shop_TryCommentManage.aspx?tag=Show&ProductID={others}")).Html, "class=\"comment\""));
        string item = Item(page.Html, "Repeater2", "HidCommentID", good);
        // The seller's own comment row is posted with the other seller's comment id in its hidden
        // field, first to approve and then to delete.
        page = await seller.PostBackAsync(page.Html, new() { [item + "$HidCommentID"] = theirs.ToString() }, item + "$LbtAudit", "");
        await seller.PostBackAsync(page.Html, new() { [item + "$HidCommentID"] = theirs.ToString() }, item + "$LbtDel", "");
        // A count of 1 with audit=0 shows the comment was neither deleted nor approved.
        Assert.Equal(1, Int($"select count(*) from HLShop_TryComment where CommentID={theirs} and audit=0"));
    }

    [Fact]
    public async Task CommentsComeSixteenAPageWithThePagerKeepingTheProduct()
    {
        var (seller, sellerId, _) = SignedIn.Member();
        int product = AddTry(sellerId, "多评" + Stamp);
        // Comment i is created i minutes ahead, so comment 1 is the oldest and comment 17 the
        // newest.
        for (int i = 1; i <= 17; i++) Comment(product, sellerId, $"评{i}-{Stamp}", $"getdate()+interval '{i} minute'");

        // A pageindex that is no number falls back to page 1.
        var first = (await seller.GetAsync($"/Member/Shop_TryCommentManage.aspx?tag=Show&ProductID={product}&pageindex=abc")).Html;
        Assert.Equal(16, Count(first, "class=\"comment\""));
        // The oldest comment is pushed to page 2, which shows the list runs newest first.
        Assert.DoesNotContain($"评1-{Stamp}<", first);
        // The href is HTML-encoded (&amp;), so it is decoded before the pager is checked to keep
        // tag=Show and the ProductID.
        string link = WebUtility.HtmlDecode(Regex.Match(first, "href=\"([^\"]*pageindex=2)\"").Groups[1].Value);
        Assert.Equal($"/Member/Shop_TryCommentManage.aspx?tag=Show&ProductID={product}&pageindex=2", link);
        var second = (await seller.GetAsync(link)).Html;
        Assert.Equal(1, Count(second, "class=\"comment\""));
        Assert.Contains($"评1-{Stamp}<", second);
    }

    /// <summary>
    /// A member's applications show status, price and the comment link, and each approved trial
    /// takes one comment with a chosen mark.
    /// </summary>
    [Fact]
    public async Task MemberSeesOwnApplicationsAndCommentsOnceOnAnApprovedTrial()
    {
        var (_, sellerId, _) = SignedIn.Member();
        var (member, memberId, memberName) = SignedIn.Member();
        var (_, otherId, otherName) = SignedIn.Member();
        // A discount of 9.9 renders as ￥9.90; a product without one is shown as free.
        int approved = AddTry(sellerId, "已过" + Stamp, "DiscountPrice=9.9");
        int waiting = AddTry(sellerId, "等待" + Stamp);
        int refused = AddTry(sellerId, "被拒" + Stamp);
        Apply(approved, memberId, memberName, through: 1);
        Apply(waiting, memberId, memberName);
        Apply(refused, memberId, memberName, through: -1);
        // Another member approved on the product that refused this member must not open the
        // comment link for this member.
        Apply(refused, otherId, otherName, through: 1);

        var page = await member.GetAsync("/Member/Shop_MytryItem.aspx?tag=all");
        Assert.Equal(3, Count(page.Html, "class=\"try\""));
        Assert.Matches($"已过{Stamp}</a></td>\\s*<td>￥9.90</td>", page.Html);
        Assert.Matches($"等待{Stamp}</a></td>\\s*<td>免费</td>\\s*<td>[^<]*</td>\\s*<td class=\"status\">审核中....</td>", page.Html);
        // the comment link is offered on the member's own approved trial, not where someone else was approved
        Assert.Contains($"onclick=\"comment({approved},", page.Html);
        Assert.DoesNotContain($"onclick=\"comment({refused},", page.Html);
        var success = (await member.GetAsync("/Member/Shop_MytryItem.aspx?tag=Success")).Html;
        Assert.Equal(1, Count(success, "class=\"try\""));
        Assert.Contains("已被决绝", (await member.GetAsync("/Member/Shop_MytryItem.aspx?tag=fail")).Html);

        // no mark chosen: the comment fails
        page = await member.PostBackAsync(page.Html, new() { ["GetTryID"] = approved.ToString(), ["ContentBox"] = "不错" }, "ButComment");
        // Without CommentLevel the post fails, even with content filled in.
        Assert.Contains("alert('评论失败，请稍后再评论!')", page.Html);

        page = await member.PostBackAsync(page.Html, new() { ["GetTryID"] = approved.ToString(), ["CommentLevel"] = "4", ["ContentBox"] = "很好用" + Stamp }, "ButComment");
        Assert.Contains("alert('评论成功!')", page.Html);
        // The stored mark is the posted 4, not the 5 that Comment seeds, and the new comment
        // starts unapproved.
        Assert.Equal(4, Int($"select Leavel from HLShop_TryComment where UserID={memberId} and ProductID={approved} and Content='很好用{Stamp}' and audit=0"));

        page = await member.PostBackAsync("/Member/Shop_MytryItem.aspx", new() { ["GetTryID"] = approved.ToString(), ["CommentLevel"] = "5", ["ContentBox"] = "再来" }, "ButComment");
        Assert.Contains("alert('你已评论，无需再评论!')", page.Html);
        Assert.Equal(1, Int($"select count(*) from HLShop_TryComment where UserID={memberId}"));
        // Whitespace is collapsed first, so the lazy .*? without Singleline can reach from the
        // product cell to its comment cell.
        Assert.Matches($"已过{Stamp}</a>.*?<td class=\"comment\">已评论</td>", Regex.Replace(page.Html, "\\s+", " "));
    }

    /// <summary>
    /// The member's list is ordered by application time, not product time, 16 to a page, and the
    /// approved tab pages only approved rows.
    /// </summary>
    [Fact]
    public async Task MembersApplicationsComeNewestFirstSixteenAPage()
    {
        var (_, sellerId, _) = SignedIn.Member();
        var (member, memberId, memberName) = SignedIn.Member();
        // products made in the opposite order of the applications
        var products = Enumerable.Range(1, 17).Select(i => AddTry(sellerId, $"序{i}-{Stamp}", $"CreateTime=getdate()-interval '{i} hour'")).ToList();
        for (int i = 0; i < 17; i++)
            Db.Execute($"update HLShop_TryAppcation set CreateTime=getdate()+interval '{i} minute' where ApplicationID={Apply(products[i], memberId, memberName)}");

        var first = (await member.GetAsync("/Member/Shop_MytryItem.aspx")).Html;
        Assert.Equal(16, Count(first, "class=\"try\""));
        Assert.True(first.IndexOf($"序17-{Stamp}") < first.IndexOf($"序16-{Stamp}"), "newest application first");
        Assert.DoesNotContain($"序1-{Stamp}<", first);
        // The pager link keeps tag=all on the next page.
        Assert.Contains("href=\"Shop_MytryItem.aspx?tag=all&pageindex=2\"", first);
        var second = (await member.GetAsync("/Member/Shop_MytryItem.aspx?tag=all&pageindex=2")).Html;
        Assert.Equal(1, Count(second, "class=\"try\""));
        Assert.Contains($"序1-{Stamp}<", second);

        // approved ones are paged among themselves, past a newer one still waiting
        Db.Execute($"update HLShop_TryAppcation set Through=1 where UserID={memberId}");
        // This newer pending application would sort first if the approved tab counted it, leaving
        // 2 rows on page 2; only 序1 there shows that the 17 approved split 16 and 1.
        Db.Execute($"update HLShop_TryAppcation set CreateTime=getdate()+interval '1 day' where ApplicationID={Apply(AddTry(sellerId, "等待" + Stamp), memberId, memberName)}");
        second = (await member.GetAsync("/Member/Shop_MytryItem.aspx?tag=Success&pageindex=2")).Html;
        Assert.Equal(1, Count(second, "class=\"try\""));
        Assert.Contains($"序1-{Stamp}<", second);
    }
}
