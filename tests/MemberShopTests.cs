/*
 * Drives the member-centre and shop-management pages end to end through signed-in sessions,
 * seeding rows straight into the database and then reading the results back from the rendered
 * HTML, the final URL after redirects and the tables. Verified and Owner build on each other:
 * Verified gives a new member a checked profile with a fixed address, and Owner adds a shop and
 * points the member's ShopID at it. Page defaults later depend on that profile, such as the
 * preselected district and prefilled street. Most flows follow the WebForms round trip: get a
 * page, then post its HTML back with changed fields and the name of the control that was clicked.
 * Results are read either from a script alert through Alert or through Message.
 */
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Shop owners open and run their shop from the member centre - the control panel, opening a shop,
/// its settings, skin and friend links, identity checks, the online top-up, payment methods, points, ad clicks,
/// delivery addresses, favourites and their classes, the shop's own product categories, and the test pages.</summary>
public class MemberShopTests
{
    /// <summary>
    /// Decoded once and reused as the body of every uploaded picture. The file name passed with
    /// each upload decides the extension the pages check, so the same bytes are accepted as .gif or
    /// .png and refused as .txt.
    /// </summary>
    static readonly byte[] Gif = Convert.FromBase64String("R0lGODlhAQABAIAAAP///wAAACwAAAAAAQABAAACAkQBADs=");
    /// <summary>
    /// Lets tests check that an upload was written to disk under the site root, not just recorded
    /// in a table.
    /// </summary>
    static readonly string WebRoot = Publish.WebRoot;

    /// <summary>
    /// Takes the argument of the first alert('...') call in the page. When the page has no alert
    /// the match fails and Groups[1].Value is an empty string, which
    /// FriendLinksMustNameAnotherMembersShopOnceAndStayWithin35 reads as "no complaint".
    /// </summary>
    static string Alert(PageResult page) => Regex.Match(page.Html, @"alert\('(.*?)'\);").Groups[1].Value;
    /// <summary>
    /// Used wherever a page reports its outcome other than through a script alert.
    /// </summary>
    static string Message(PageResult page) => M.Message(page);

    /// <summary>A signed-in member whose profile (HL_UserInfo) is verified (AuthenticationType 1) and in 北京市/北京市/东城区.</summary>
    internal static (Site site, int id, string name) Verified(int group = 1)
    {
        // The group argument passes through to SignedIn.Member, so a test can make a verified
        // member of a group that may not open a shop.
        var m = SignedIn.Member(group);
        // AuthenticationType 1 is what lets the member open a shop:
        // OpeningAShopIsRefusedUntilTheMemberMayOpenOne sets it to 9 and is refused. The province,
        // city, area and street here reappear as defaults on the open-shop form, in the stored
        // shop row and in new delivery addresses.
        Db.Execute("insert into HL_UserInfo(UserID,TrueName,Province,City,CMArea,Address,AuthenticationType) values(@u,'张三','北京市','北京市','东城区','长安街1号',1)", ("u", m.userId));
        return m;
    }

    /// <summary>A signed-in member with a shop of the shop group given (1: 普通店铺, which may change its skin).</summary>
    static (Site site, int id, string name, int shop) Owner(int shopGroup = 1, string secUrl = "")
    {
        // The owner is always a verified member in member group 1. Only the shop group varies.
        var (site, id, name) = Verified();
        // Inserts the shop row directly rather than through the open-shop page, so the row gets
        // only these columns. ShopStatus and ShopIdentify are left to the table's defaults, and
        // tests that need other values update them afterwards.
        int shop = M.Int("insert into HLShop_Shop(ShopName,ShopOwnerID,ShopOwnerName,ShopGroupID,SecUrl) values(@n,@u,@o,@g,@s) returning ShopID",
            ("n", name + "的店"), ("u", id), ("o", name), ("g", shopGroup), ("s", secUrl));
        // Points the member's ShopID at the new shop, as opening a shop through the page does:
        // VerifiedMemberOpensAShop reads the new shop's ID from this column. Without it the member
        // would count as having no shop.
        Db.Execute("update HL_User set ShopID=@s where UserID=@u", ("s", shop), ("u", id));
        return (site, id, name, shop);
    }

    // ---- the control panel (/Member/myshop.aspx, linked as MyShop.aspx) ----

    [Fact]
    public async Task ControlPanelShowsTheAccountAndThisMonthsOrdersAsBuyerAndSeller()
    {
        var (site, id, name) = SignedIn.Member();
        var (_, other, _) = SignedIn.Member();
        // Balance 88.5 and FreezeMoney 3 are expected on the page as 88.50 and ￥3.00, always with
        // two decimals.
        Db.Execute("update HL_User set Balance=88.5, UserEP=7, FreezeMoney=3 where UserID=@u", ("u", id));
        // The member's own purchase from the other member, unpaid (Status 0, PayStatus 0). It
        // alone makes up the buyer's line: 1 order this month, 1 awaiting payment, 1 unfinished, 0
        // in transit.
        int bought = M.Int("insert into HLShop_Order(OrderFormNum,UserID,SalerID,Status,PayStatus,MoneyTotal) values(@n,@u,@o,0,0,10) returning OrderFormID",
            ("n", M.Name("B")), ("u", id), ("o", other));
        // The member's own sale to the other member: paid (PayStatus 1) but not shipped
        // (DeliverStatus 0). It is the one order counted under "等待发货 1 笔".
        int sold = M.Int("insert into HLShop_Order(OrderFormNum,UserID,SalerID,Status,PayStatus,DeliverStatus,MoneyTotal,MoneyReceipt) values(@n,@o,@u,1,1,0,20,20) returning OrderFormID",
            ("n", M.Name("S")), ("u", id), ("o", other));
        // Each order gets one item with the matching seller, so both orders have line items.
        Db.Execute("insert into HLShop_OrderItem(OrderFormID,ProductID,SalerID,Quantity) values(@b,1,@o,1),(@s,1,@u,2)", ("b", bought), ("s", sold), ("o", other), ("u", id));
        // Two withdrawal rows with Status 0 and 1. The page counts exactly one of them as
        // unfinished.
        Db.Execute("insert into HLShop_BankrollItem(SalerID,Status) values(@u,0),(@u,1)", ("u", id));

        var page = await site.GetAsync("/Member/MyShop.aspx");

        // The request uses MyShop.aspx and the final path is myshop.aspx, so the mixed-case link
        // reaches the lower-case page.
        Assert.Equal("/Member/myshop.aspx", page.Url.AbsolutePath);
        Assert.Contains($"<span id=\"username\">{name}</span>", page.Html);
        Assert.Contains("<span id=\"group\">普通会员</span>", page.Html);
        Assert.Contains("<span id=\"balance\">88.50</span>", page.Html);
        Assert.Contains("冻结资金:￥3.00", page.Html);
        // The member-centre stylesheet comes from the Default skin folder.
        Assert.Contains("href=\"/Skin/Default/Member/default.css\"", page.Html);
        Assert.Contains("本月订单 1 笔：等待付款 1 笔，未完成 1 笔，运送中 0 笔", page.Html);
        Assert.Contains("等待发货 1 笔", page.Html);
        Assert.Contains("未处理完的提现 1 笔", page.Html);
    }

    /// <summary>
    /// A member group whose GroupPower holds only showbuy sees the buyer's reminders, but not the
    /// seller's reminders or seller credit.
    /// </summary>
    [Fact]
    public async Task ControlPanelHidesTheSellersPartFromAGroupWithoutShowsaler()
    {
        // OrderID 900 and the single power showbuy give a group with no seller rights. Member
        // group 1 is the one that shows both parts.
        int group = M.Int("insert into HL_Group(GroupName,GroupPower,OrderID) values(@n,'showbuy',900) returning GroupID", ("n", M.Name("组")));
        var (site, _, _) = SignedIn.Member(group);
        var page = await site.GetAsync("/Member/myshop.aspx");
        Assert.Contains("remind-buyer", page.Html);
        Assert.DoesNotContain("remind-saler", page.Html);
        Assert.DoesNotContain("卖家信用", page.Html);
    }

    // ---- opening a shop (/Member/Shop_OpenShop.aspx) ----

    [Fact]
    public async Task VerifiedMemberOpensAShop()
    {
        var (site, id, name) = Verified();
        // Takes the lowest-numbered top-level shop class. Its ShopCount is read before and after
        // so the increment can be checked.
        int classID = M.Int("select ClassID from HLShop_Class where ParentID=0 order by ClassID limit 1");
        int before = M.Int("select ShopCount from HLShop_Class where ClassID=@c", ("c", classID));

        var page = await site.GetAsync("/Member/Shop_OpenShop.aspx");
        // The open-shop form comes filled from the profile that Verified wrote: the district is
        // preselected and the street is prefilled.
        Assert.Contains("<option selected=\"selected\" value=\"东城区\">", page.Html);
        Assert.Contains("value=\"长安街1号\"", page.Html);
        // Posting an empty shop name is rejected before anything is written.
        page = await site.PostBackAsync(page.Html, new() { ["TxtShopName"] = "" }, "ButSaveNewShop");
        Assert.Equal("店铺名称不能为空！", Message(page));

        // Posts only the name, business line and class, so the address fields keep the values the
        // form was rendered with when the page is loaded for the postback.
        page = await site.PostBackAsync("/Member/Shop_OpenShop.aspx", new() { ["TxtShopName"] = name + "的店", ["TxtOperatorItem"] = "女装", ["DropShopClass"] = classID.ToString() }, "ButSaveNewShop");
        Assert.Equal("恭喜您，店铺开通成功！", Message(page));
        int shop = M.Int("select ShopID from HL_User where UserID=@u", ("u", id));
        // Checks the whole new row in one string. The location comes from the profile, ShopGroupID
        // and ShopStatus are both 1 and ShopIdentify is 0.
        Assert.Equal($"{name}的店 {name} 女装 北京市 北京市 东城区 长安街1号 1 1 0",
            M.Str("select ShopName||' '||ShopOwnerName||' '||ShopOperatorItem||' '||Province||' '||City||' '||Area||' '||ShopAddress||' '||ShopGroupID||' '||ShopStatus||' '||ShopIdentify from HLShop_Shop where ShopID=@s and ShopOwnerID=@u",
                ("s", shop), ("u", id)));
        // Opening a shop raises its class's ShopCount by exactly one.
        Assert.Equal(before + 1, M.Int("select ShopCount from HLShop_Class where ClassID=@c", ("c", classID)));

        // the message's link (../Manage/shop_setup.aspx) leads to the shop's settings
        page = await site.GetAsync("/Manage/shop_setup.aspx");
        // The short path /Manage/shop_setup.aspx ends at /Shop/Manage/shop_setup.aspx, where the
        // settings form shows the name just chosen.
        Assert.Equal("/Shop/Manage/shop_setup.aspx", page.Url.AbsolutePath);
        Assert.Contains($"value=\"{name}的店\"", page.Html);
    }

    /// <summary>
    /// Each refusal is tried with a separate member so that only one reason applies at a time: an
    /// existing shop, no profile, an unverified profile, a group without the right to open a shop,
    /// an over-long name, and an empty address.
    /// </summary>
    [Fact]
    public async Task OpeningAShopIsRefusedUntilTheMemberMayOpenOne()
    {
        var (owner, _, _, _) = Owner();
        Assert.Equal("您已经开过店铺了！", Message(await owner.GetAsync("/Member/Shop_OpenShop.aspx")));

        var (noProfile, _, _) = SignedIn.Member();
        Assert.Equal("请先填写您的个人资料再开店！", Message(await noProfile.GetAsync("/Member/Shop_OpenShop.aspx")));

        var (unverified, uid, _) = Verified();
        // AuthenticationType 9 counts as neither applied nor passed for opening a shop. Only 1
        // passes here.
        Db.Execute("update HL_UserInfo set AuthenticationType=9 where UserID=@u", ("u", uid));
        Assert.Equal("该用户还没有申请认证或让认证没有通过！", Message(await unverified.GetAsync("/Member/Shop_OpenShop.aspx")));

        int group = M.Int("insert into HL_Group(GroupName,GroupPower,OrderID) values(@n,'showbuy',900) returning GroupID", ("n", M.Name("组")));
        var (notAllowed, _, _) = Verified(group);
        Assert.Equal("您所在的会员组不能开店！", Message(await notAllowed.GetAsync("/Member/Shop_OpenShop.aspx")));

        var (site, id, _) = Verified();
        // 51 characters is one over the 50-character limit. This refusal comes as an alert, while
        // the other refusals come through Message.
        var page = await site.PostBackAsync("/Member/Shop_OpenShop.aspx", new() { ["TxtShopName"] = new string('店', 51) }, "ButSaveNewShop");
        Assert.Equal("店铺名的长度不能超过50个字!", Alert(page));
        // Clearing the street field alone is refused, even though the profile has an address.
        page = await site.PostBackAsync("/Member/Shop_OpenShop.aspx", new() { ["TxtShopName"] = "无址店", ["txtAddress"] = "" }, "ButSaveNewShop");
        Assert.Equal("店铺详细地址不能为空！", Message(page));
        // None of the refused posts left a shop row behind.
        Assert.Equal(0, M.Int("select count(*) from HLShop_Shop where ShopOwnerID=@u", ("u", id)));
    }

    // ---- the shop's settings (/Shop/Manage/shop_setup.aspx) ----

    [Fact]
    public async Task OwnerEditsTheShopAndUploadsItsLogo()
    {
        var (site, _, _, shop) = Owner();
        var page = await site.GetAsync("/Shop/Manage/shop_setup.aspx");
        // A shop in shop group 1 renders the second-level address row but hides it with
        // display:none.
        Assert.Matches("tr_SecUrl\"[^>]*style=\"display:none;\"", page.Html);
        // Multipart posts with no files (null) test the field checks without touching uploads.
        var blank = await site.PostMultipartAsync(page.Html, new() { ["TxtShopName"] = "" }, "ButSaveBaseShop", null);
        Assert.Equal("店铺名称不能为空！", Message(blank));

        page = await site.PostMultipartAsync(page.Html, new()
        {
            ["TxtShopName"] = "新店名", ["TxtShopIntro"] = "<b>好店</b><script>alert(1)</script>", ["TxtShopAnnouncement"] = "开业大吉", ["ShopStatus"] = "0",
        }, "ButSaveBaseShop", new() { ["FileUpload1"] = ("logo.gif", Gif) });
        Assert.Equal("修改成功！", Message(page));
        // The logo's stored path is built from the shop ID with the uploaded file's extension
        // (Shop_{shop}_Logo.gif). ShopStatus 0 is stored as posted.
        Assert.Equal($"新店名|<b>好店</b>|开业大吉|0|/UpLoadFile/UserShop/Shop_{shop}_Logo.gif",
            M.Str("select ShopName||'|'||ShopIntro||'|'||ShopAnnouncement||'|'||ShopStatus||'|'||ShopImageUrl from HLShop_Shop where ShopID=@s", ("s", shop)));
        Assert.True(File.Exists(Path.Combine(WebRoot, $"UpLoadFile/UserShop/Shop_{shop}_Logo.gif")));

        page = await site.GetAsync("/Shop/Manage/shop_setup.aspx");
        Assert.Contains($"src=\"/UpLoadFile/UserShop/Shop_{shop}_Logo.gif\"", page.Html);
        // After reloading, the radio button for status 0 is the checked one, so the saved status
        // round-trips into the form.
        Assert.Matches("ShopStatus_1\"[^>]*value=\"0\" checked=\"checked\"", page.Html);
    }

    [Fact]
    public async Task ShopSettingsRuleOutNoShopAClosedShopATakenAddressAndALargePicture()
    {
        var (noShop, _, _) = SignedIn.Member();
        var page = await noShop.GetAsync("/Shop/Manage/shop_setup.aspx");
        // A member without a shop gets a message that links back to the open-shop page by a
        // relative path.
        Assert.Equal("您还没有开店，请先申请开店！", Message(page));
        Assert.Contains("href=\"../Member/Shop_OpenShop.aspx\"", page.Html);
        // The open-shop page under /Shop/Member ends at /Member/Shop_OpenShop.aspx.
        Assert.Equal("/Member/Shop_OpenShop.aspx", (await noShop.GetAsync("/Shop/Member/Shop_OpenShop.aspx")).Url.AbsolutePath);

        var (closed, _, _, closedShop) = Owner();
        // ShopStatus -1 blocks the settings page with its own message.
        Db.Execute("update HLShop_Shop set ShopStatus=-1 where ShopID=@s", ("s", closedShop));
        Assert.Equal("您的店铺已被商城关闭！", Message(await closed.GetAsync("/Shop/Manage/shop_setup.aspx")));

        // the shop group 认证店铺 may have a second-level address and needs the mall's check after an edit
        string taken = M.Name("t"), mine = M.Name("m");
        // The first shop exists only to hold the address "taken", so the second shop's edit
        // collides with it.
        Owner(2, taken);
        var (site, id, _, shop) = Owner(2, mine);
        Db.Execute("update HLShop_Shop set ShopIdentify=1 where ShopID=@s", ("s", shop));
        page = await site.GetAsync("/Shop/Manage/shop_setup.aspx");
        Assert.Contains($"value=\"{mine}\"", page.Html);
        // Asks to take the other shop's address. The refusal text appears in the page and the
        // stored SecUrl stays as it was.
        var refused = await site.PostMultipartAsync(page.Html, new() { ["txt_SecUrl"] = taken }, "ButSaveBaseShop", null);
        Assert.Contains("该二级域名已被其他店铺使用！", refused.Html);
        Assert.Equal(mine, M.Str("select SecUrl from HLShop_Shop where ShopID=@s", ("s", shop)));

        // a member group of its own that takes no uploads
        Db.Execute("with g as (insert into HL_Group(GroupName,GroupPower,AllowUploadSize,OrderID) select @n,GroupPower,0,900 from HL_Group where GroupID=1 returning GroupID) update HL_User set GroupID=(select GroupID from g) where UserID=@u",
            ("n", M.Name("组")), ("u", id));
        // Even an upload of a few bytes is refused under the zero limit.
        var large = await site.PostMultipartAsync(page.Html, new(), "ButSaveBaseShop", new() { ["FileUpload2"] = ("banner.gif", Gif) });
        Assert.Equal("上传的图片不能超过0KB！", Message(large));
        // A post without a file still saves under the zero upload limit, and a free address is
        // taken. The stored row then reads the new address followed by ShopIdentify 1.
        var saved = await site.PostMultipartAsync(page.Html, new() { ["txt_SecUrl"] = mine + "x" }, "ButSaveBaseShop", null);
        Assert.Equal("修改成功！", Message(saved));
        Assert.Equal(mine + "x 1", M.Str("select SecUrl||' '||ShopIdentify from HLShop_Shop where ShopID=@s", ("s", shop)));
    }

    // ---- the shop's skin (/Shop/Manage/shop_style.aspx) ----

    [Fact]
    public async Task OwnerChoosesTheShopsSkinUnlessTheShopGroupForbidsIt()
    {
        var (site, _, _, shop) = Owner();
        var page = await site.GetAsync("/Shop/Manage/shop_style.aspx");
        Assert.Contains("<option value=\"default\">店铺默认风格</option>", page.Html);
        // The postback button is named BouSaveShopStyle on this page. Success comes as an alert.
        page = await site.PostBackAsync(page.Html, new() { ["DropShopSkin"] = "default" }, "BouSaveShopStyle");
        Assert.Equal("操作成功！", Alert(page));
        Assert.Equal("default", M.Str("select ShopStyle from HLShop_Shop where ShopID=@s", ("s", shop)));

        // A new shop group whose Power holds only showShopInfo, without the right to change the
        // skin that shop group 1 has.
        int plain = M.Int("insert into HL_ShopGroup(GroupName,Power) values(@n,'showShopInfo') returning ID", ("n", M.Name("组")));
        var (other, _, _, otherShop) = Owner(plain);
        page = await other.GetAsync("/Shop/Manage/shop_style.aspx");
        // ASP.NET renders a disabled drop-down with the aspNetDisabled class, so the select is
        // checked for that class.
        Assert.Contains("aspNetDisabled", Regex.Match(page.Html, "<select[^>]*DropShopSkin[^>]*>").Value);
        // Posting anyway is refused on the server too, and the shop's style column stays empty.
        page = await other.PostBackAsync(page.Html, new(), "BouSaveShopStyle");
        Assert.Equal("您的店铺所在分组不能更换风格！", Message(page));
        Assert.Equal("", M.Str("select ShopStyle from HLShop_Shop where ShopID=@s", ("s", otherShop)));
    }

    // ---- friend links (/Shop/Manage/shop_friend_link.aspx) ----

    [Fact]
    public async Task OwnerLinksAFriendsShopWhoIsToldAndRemovesTheLink()
    {
        var (site, _, name, shop) = Owner();
        var (_, friendId, friend, friendShop) = Owner();
        // The add button is named ButAddFrientLike. An empty nickname is refused with an alert.
        var page = await site.PostBackAsync("/Shop/Manage/shop_friend_link.aspx", new() { ["TxtU_NickName"] = "" }, "ButAddFrientLike");
        Assert.Equal("输入不能为空！", Alert(page));

        page = await site.PostBackAsync(page.Html, new() { ["TxtU_NickName"] = friend }, "ButAddFrientLike");
        Assert.Contains($"{friend}的店", page.Html);
        Assert.Contains("共有 <span id=\"ctl00_ContentPlaceHolder1_LabFriendLinkCount\">1</span> 条", page.Html);
        // The link row stores the friend's member ID in FriendUserId and the friend's shop in
        // ByShopID.
        Assert.Equal(friendShop, M.Int("select ByShopID from HLShop_FriendLink where ShopID=@s and FriendUserId=@f", ("s", shop), ("f", friendId)));
        // The friend gets exactly one system message from the linking owner with this title.
        Assert.Equal(1, M.Int("select count(*) from HL_Message where Sender=@n and Receiver=@f and Title='系统消息---新友情链接'", ("n", name), ("f", friend)));

        // The check-all box posts back on its own (with an empty argument) before the delete, so
        // the delete sees every row as selected.
        page = await site.PostBackAsync(page.Html, new() { ["CheckAllFriendLink"] = "on" }, "CheckAllFriendLink", "");
        page = await site.PostBackAsync(page.Html, new(), "ButDeleteFrientLink");
        // The delete reports the number of rows removed, here 1. A second delete with nothing
        // selected asks for a selection first.
        Assert.Equal("你已经成功地删除了1条记录", Alert(page));
        Assert.Equal(0, M.Int("select count(*) from HLShop_FriendLink where ShopID=@s", ("s", shop)));
        Assert.Equal("请你先选好要删除的记录", Alert(await site.PostBackAsync(page.Html, new(), "ButDeleteFrientLink")));
    }

    /// <summary>
    /// The checks run in order against one owner: himself, an unknown name, a member without a
    /// shop, a first link, a duplicate, then the limit.
    /// </summary>
    [Fact]
    public async Task FriendLinksMustNameAnotherMembersShopOnceAndStayWithin35()
    {
        var (site, _, name, shop) = Owner();
        var (_, _, friend, _) = Owner();
        var (_, _, shopless) = SignedIn.Member();
        async Task<string> Add(string who) => Alert(await site.PostBackAsync("/Shop/Manage/shop_friend_link.aspx", new() { ["TxtU_NickName"] = who }, "ButAddFrientLike"));

        Assert.Equal("不能添加自己！", await Add(name));
        Assert.Equal("没有此用户", await Add(M.Name("无")));
        Assert.Equal("此用户还没开店", await Add(shopless));
        // An empty alert text means the link was added with no complaint.
        Assert.Equal("", await Add(friend));
        Assert.Equal("此连接已经存在了", await Add(friend));
        // Adds 34 placeholder links with FriendUserIds -34 to -1. Together with the real friend
        // that makes 35, so the next add hits the 35-link limit.
        Db.Execute("insert into HLShop_FriendLink(ShopID,FriendUserId) select @s, g from generate_series(-34,-1) g", ("s", shop));
        var (_, _, another, _) = Owner();
        Assert.Equal("已达到最大的连接数量35", await Add(another));
    }

    // ---- identity checks ----

    [Fact]
    public async Task MemberSeesTheStateOfHisChecksAndApplications()
    {
        var (site, id, _, _) = Owner();
        // CompanyIdentify 9 shows the company check as under review, with a link to the company
        // form.
        Db.Execute("update HL_UserInfo set CompanyIdentify=9 where UserID=@u", ("u", id));
        // An application of IdentifyType 2 with Status 9 and a remark, which the page lists in its
        // table.
        Db.Execute("insert into HLShop_Application(UserID,IdentifyType,Status,Remark) values(@u,2,9,'待审')", ("u", id));
        var page = await site.GetAsync("/Member/Shop_Identify.aspx");
        Assert.Contains("已通过身份认证", page.Html);
        Assert.Contains("href=\"../Credit/Identify_company.aspx\" target=\"_blank\">企业认证正在审核中</a>", page.Html);
        Assert.Contains("未通过品牌商城认证", page.Html);
        // Whitespace is removed from the page before matching, so the row reads as type name, raw
        // status 9 and remark in three adjacent cells.
        Assert.Contains("<td>企业认证</td><td>9</td><td>待审</td>", Regex.Replace(page.Html, @"\s+", ""));
        Assert.Contains("id=\"myshop\"", page.Html);
    }

    /// <summary>
    /// The member uploads a licence picture and saves the company form, which shows as under
    /// review. An admin then passes the company check, and the member's page shows it as passed.
    /// </summary>
    [Fact]
    public async Task IdentifyPageShowsTheCheckAsApplyingAndPassingWriteIt()
    {
        var (site, id, name) = Verified();
        var page = await site.GetAsync("/Credit/Identify_company.aspx");
        // The picture button (btnSavaImg) must come first.
        // MemberUploadsTheLicenceAndAppliesForTheCompanyCheck shows that saving without it is
        // refused.
        page = await site.PostMultipartAsync(page.Html, new(), "btnSavaImg", new() { ["FileUpload1"] = ("licence.png", Gif) });
        await site.PostMultipartAsync(page.Html, new() { ["CompanyName"] = "某某有限公司" }, "SaveInfo", null);
        var applied = (await site.GetAsync("/Member/Shop_Identify.aspx")).Html;
        Assert.Contains("已通过身份认证", applied);
        Assert.Contains(">企业认证正在审核中</a>", applied);

        var admin = SignedIn.Admin();
        var list = await admin.GetAsync("/SeltaRa/Admin_ShopUserCheck.aspx?un=" + name);
        // Ticks this member in the admin's filtered list and the second item of the check list
        // (CompanyIdentify) before pressing pass.
        await admin.PostBackAsync(list.Html, new() { ["chk_select"] = id.ToString(), ["IdentifyCheckBoxList$1"] = "CompanyIdentify" }, "BtnPass");
        Assert.Contains("已通过企业认证", (await site.GetAsync("/Member/Shop_Identify.aspx")).Html);
    }

    /// <summary>
    /// The choice page links to the terms with type=2, and accepting them leads to the company
    /// form.
    /// </summary>
    [Fact]
    public async Task TermsPagesLeadFromTheChoiceToTheForm()
    {
        var (site, _, _) = SignedIn.Member();
        var page = await site.GetAsync("/Credit/Identify_choose.aspx");
        Assert.Contains("href=\"Identify_agree.aspx?type=2\"", page.Html);
        page = await site.GetAsync("/Credit/Identify_agree.aspx?type=2");
        Assert.Contains("申请企业认证", page.Html);
        Assert.DoesNotContain("申请个人身份认证", page.Html);
        // An unknown type falls back to the personal identity terms.
        Assert.Contains("申请个人身份认证", (await site.GetAsync("/Credit/Identify_agree.aspx?type=x")).Html);
        page = await site.PostBackAsync("/Credit/Identify_agree.aspx?type=2", new(), "gonext");
        Assert.Equal("/Credit/Identify_company.aspx", page.Url.AbsolutePath);
        Assert.Contains("认证资料已提交", (await site.GetAsync("/Credit/Identify_result.aspx")).Html);
    }

    /// <summary>
    /// A first application must carry the ID number and both pictures. It is then stored for
    /// review, shown read-only while waiting, and may be changed after a refusal, but only
    /// complete.
    /// </summary>
    [Fact]
    public async Task MemberAppliesForTheIdentityCheckWithBothPictures()
    {
        var (site, id, _) = Verified();
        var page = await site.GetAsync("/Credit/Identify_user.aspx");
        // The true name comes from the profile that Verified wrote.
        Assert.Contains("value=\"张三\"", page.Html);
        var missing = await site.PostMultipartAsync(page.Html, new() { ["TxtU_IDCard"] = "" }, "SaveInfo", null);
        Assert.Contains("请填写完整的认证资料并上传身份证照片！", missing.Html);

        page = await site.PostMultipartAsync(page.Html, new() { ["TxtU_IDCard"] = "110101199001011234", ["TxtU_MobilePhone"] = "13800000000", ["RadioU_UserSex"] = "1" },
            "SaveInfo", new() { ["fuIDCardImg"] = ("front.gif", Gif), ["fuIDCardImgBack"] = ("back.png", Gif) });
        Assert.Equal("认证资料已提交，正在审核中", Message(page));
        // IdentifyDetail is a run of name#value pairs joined by $. Picture paths use backslashes
        // and keep each file's own extension: the front as User_{id}.gif, the back as
        // User_{id}back.png. The home phone is left empty.
        Assert.Equal($@"9|TrueName#张三$IDCardNum#110101199001011234$IDCardUploadUrl#\UploadFile\IDCardPic\User_{id}.gif$IDCardUploadUrlBack#\UploadFile\IDCardPic\User_{id}back.png$HomePhone#$Mobile#13800000000",
            M.Str("select Status||'|'||IdentifyDetail from HLShop_Application where UserID=@u and IdentifyType=1", ("u", id)));
        // Applying also writes the ID number and sex into the profile and sets AuthenticationType
        // to 9, the same value that blocks opening a shop.
        Assert.Equal("110101199001011234 1 9", M.Str("select IDCard||' '||Sex||' '||AuthenticationType from HL_UserInfo where UserID=@u", ("u", id)));
        Assert.True(File.Exists(Path.Combine(WebRoot, $"UploadFile/IDCardPic/User_{id}back.png")));

        // waiting for the check, the form is shown but cannot be saved
        page = await site.GetAsync("/Credit/Identify_user.aspx");
        Assert.Contains($"src=\"../UploadFile/IDCardPic/User_{id}.gif\"", page.Html);
        // While the application waits for review (Status 9), the save button renders disabled.
        Assert.Matches("name=\"SaveInfo\"[^>]*disabled=\"disabled\"", page.Html);

        // refused, the application is changed, but not to one without the ID card number
        Db.Execute("update HLShop_Application set Status=-1 where UserID=@u", ("u", id));
        page = await site.GetAsync("/Credit/Identify_user.aspx");
        missing = await site.PostMultipartAsync(page.Html, new() { ["TxtU_IDCard"] = "" }, "SaveInfo", null);
        Assert.Contains("请填写完整的认证资料并上传身份证照片！", missing.Html);
        // The incomplete resubmission leaves the ID number that was saved earlier.
        Assert.Equal("110101199001011234", M.Str("select IDCard from HL_UserInfo where UserID=@u", ("u", id)));
    }

    /// <summary>
    /// Size and type are checked per picture. 120001 bytes is one byte over 120000 and hits the
    /// 120K limit, and the same picture bytes under a .txt name are refused for the front side.
    /// </summary>
    [Fact]
    public async Task IdentityPicturesMustBeSmallPictures()
    {
        var (site, _, _) = Verified();
        var page = await site.GetAsync("/Credit/Identify_user.aspx");
        var fields = new Dictionary<string, string> { ["TxtU_IDCard"] = "110101199001011234" };
        var big = await site.PostMultipartAsync(page.Html, fields, "SaveInfo", new() { ["fuIDCardImg"] = ("a.gif", new byte[120001]), ["fuIDCardImgBack"] = ("b.gif", Gif) });
        Assert.Equal("上传的图片不能超过120K！", Message(big));
        var text = await site.PostMultipartAsync(page.Html, fields, "SaveInfo", new() { ["fuIDCardImg"] = ("a.txt", Gif), ["fuIDCardImgBack"] = ("b.gif", Gif) });
        Assert.Equal("身份证正面图片格式不正确！(图片格式为JPG、GIF、PNG)", Message(text));
    }

    [Fact]
    public async Task MemberUploadsTheLicenceAndAppliesForTheCompanyCheck()
    {
        var (site, id, _) = Verified();
        var page = await site.GetAsync("/Credit/Identify_company.aspx");
        // Saving the company form before any licence picture was uploaded is refused.
        var noPicture = await site.PostMultipartAsync(page.Html, new() { ["CompanyName"] = "某公司" }, "SaveInfo", null);
        Assert.Equal("图片上传失败，请重新上传！", Message(noPicture));
        var wrong = await site.PostMultipartAsync(page.Html, new(), "btnSavaImg", new() { ["FileUpload1"] = ("licence.txt", Gif) });
        Assert.Equal("营业执照图片格式不正确！(图片格式为JPG、GIF、PNG)", Message(wrong));

        // A successful upload puts the stored path, named from the member ID and extension, into a
        // field value on the returned page, and the following save posts that page.
        page = await site.PostMultipartAsync(page.Html, new(), "btnSavaImg", new() { ["FileUpload1"] = ("licence.png", Gif) });
        Assert.Contains($@"value=""\UploadFile\CompanyLience\Company_{id}.png""", page.Html);
        page = await site.PostMultipartAsync(page.Html, new() { ["CompanyName"] = "某某有限公司", ["LienceNum"] = "123456", ["ContacterName"] = "李四" }, "SaveInfo", null);
        Assert.Equal("认证资料已提交，正在审核中", Message(page));
        string detail = M.Str("select IdentifyDetail from HLShop_Application where UserID=@u and IdentifyType=2 and Status=9", ("u", id));
        Assert.Contains("CompanyName#某某有限公司$", detail);
        // The company's province and city are not posted. They come from the member's profile.
        Assert.Contains("CompanyProvince#北京市$CompanyCity#北京市$", detail);
        Assert.Contains($@"CompanylicenseUpload#\UploadFile\CompanyLience\Company_{id}.png$", detail);

        // a second visit edits the application
        Assert.Contains("value=\"某某有限公司\"", (await site.GetAsync("/Credit/Identify_company.aspx")).Html);
    }

    // ---- the online top-up (/Member/AddAccount.aspx) ----

    [Fact]
    public async Task MemberTopsUpThroughAlipaysSignedForm()
    {
        // Without a Money parameter the top-up page refuses to render the form.
        var (site, id, name) = SignedIn.Member();
        Assert.Equal("充值金额不正确！", Message(await site.GetAsync("/Member/AddAccount.aspx")));
        var page = await site.GetAsync("/Member/AddAccount.aspx?Money=12.345");
        // 12.345 is shown as 12.34, two decimals.
        Assert.Contains("value=\"12.34\"", page.Html);
        // Submitting without a channel (PayType) is refused.
        Assert.Equal("请选择通道！", Message(await site.PostBackAsync(page.Html, new(), "Button1")));

        page = await site.PostBackAsync(page.Html, new() { ["PayType"] = "1", ["TxtMoney"] = "20" }, "Button1");
        // Captures the gateway form's action and its inner HTML in one match, then reads every
        // hidden input into a dictionary.
        var form = Regex.Match(page.Html, "<form id=\"alipaysubmit\"[^>]*action=\"([^\"]*)\"[^>]*>(.*?)</form>");
        Assert.Equal("/AlipayGateway.ashx?_input_charset=utf-8", form.Groups[1].Value);
        var fields = Regex.Matches(form.Groups[2].Value, "<input type=\"hidden\" name=\"(\\w+)\" value=\"([^\"]*)\"/>").ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);
        // The page first records a pending row (PayStatus 0, channel 1, amount 20) for this
        // member. Its PayNum is the order number the form sends.
        string payNum = M.Str("select PayNum from HL_PayOnline where UserID=@u and UserName=@n and eBankID=1 and PayMoney=20 and PayStatus=0", ("u", id), ("n", name));
        Assert.Equal(payNum, fields["out_trade_no"]);
        Assert.Equal("20", fields["total_fee"]);
        Assert.Equal("create_direct_pay_by_user", fields["service"]);
        Assert.EndsWith("/PayReturn/AliPay/Recharge/recharge_notify_url.aspx", fields["notify_url"]);
        // The signing key is not among the fields sent to the browser.
        Assert.False(fields.ContainsKey("key"));
        // Rebuilds the signed text: every field but sign and sign_type, sorted by name with
        // ordinal comparison and joined as name=value with &. For fields b=2 and a=1 the text is
        // "a=1&b=2".
        string signed = string.Join("&", fields.Where(f => f.Key != "sign" && f.Key != "sign_type").OrderBy(f => f.Key, StringComparer.Ordinal).Select(f => f.Key + "=" + f.Value));
        string key = M.Str("select AlipayKey from HL_Config");
        // The expected sign is the lower-case hex MD5 of that text with the configured key
        // appended.
        Assert.Equal(Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(signed + key))).ToLowerInvariant(), fields["sign"]);

        // the browser posts the form on to the gateway, which takes no money
        var answer = await site.Http.PostAsync(form.Groups[1].Value, new FormUrlEncodedContent(fields));
        Assert.Contains("未付款", await answer.Content.ReadAsStringAsync());
    }

    // ---- payment methods (/Member/Shop__PayInfo.aspx) ----

    [Fact]
    public async Task SellerAddsAPaymentMethodAndEditsHisOwnKeepingTheKey()
    {
        // A payment method is added for a gateway that has a form of its own, then edited by its
        // owner, while another user's entry for the same gateway stays as it was.
        var (site, id, _) = SignedIn.Member();
        string gateway = M.Name("PayPal");
        string url = $"/Member/Shop__PayInfo.aspx?pid=2&doPost={gateway}";
        // A row owned by a different member ID (id + 100000) with the same gateway name, so the
        // edit can be shown to touch only this member's row.
        Db.Execute("insert into HLShop_PayType(UserID,MemberID,TypeName,OnlinePay,BussinessCount) values(@u,@u,@g,@g,'别人的贝宝')", ("u", id + 100000), ("g", gateway));
        var page = await site.GetAsync(url);
        Assert.Contains("贝宝帐号：", page.Html);
        // For this gateway the page shows its own account field and not the alipay_account field.
        Assert.DoesNotContain("alipay_account", page.Html);
        page = await site.PostBackAsync(page.Html, new() { ["pay_name"] = "我的贝宝", ["sh_account"] = "pp@pay", ["sh_key"] = "k1", ["pay_fee"] = "2" }, "Button_Ok");
        Assert.Equal("添加成功！", Message(page));

        // state=Edit loads this member's existing entry into the form.
        page = await site.GetAsync(url + "&state=Edit");
        Assert.Contains("value=\"我的贝宝\"", page.Html);
        Assert.Contains("value=\"pp@pay\"", page.Html);
        // The edit posts only the description. The stored key k1 is still there afterwards, and
        // the fee of 2 reads back as 2.00.
        page = await site.PostBackAsync(page.Html, new() { ["pay_desc"] = "贝宝付款" }, "Button_Ok");
        Assert.Equal("编辑成功！", Message(page));
        Assert.Equal("我的贝宝 pp@pay k1 2.00 贝宝付款", M.Str("select BussinessCount||' '||YunYingShangID||' '||BussinesMD5Key||' '||Discount||' '||Intro from HLShop_PayType where OnlinePay=@g and UserID=@u",
            ("g", gateway), ("u", id)));
        // The other member's entry still has its own name and an empty intro.
        Assert.Equal("别人的贝宝 ", M.Str("select BussinessCount||' '||Intro from HLShop_PayType where OnlinePay=@g and UserID<>@u", ("g", gateway), ("u", id)));
    }

    // ---- points and ad clicks ----

    [Fact]
    public async Task MemberFiltersHisPointRecords()
    {
        var (site, id, _) = SignedIn.Member();
        // Three records of types 1, 0 and 2, in three different months, with 10, -3 and 5 points.
        Db.Execute("insert into HL_UserExpRecorde(UserID,UserEP,CType,CreateTime,Remark) values(@u,10,1,'2025-01-05','签到奖励'),(@u,-3,0,'2025-02-05','兑换消耗'),(@u,5,2,'2025-03-05','推广奖励')", ("u", id));
        var page = await site.GetAsync("/Member/Shop_UserExpRecorde.aspx");
        // The total is the sum of the three: 10 - 3 + 5 = 12.
        Assert.Contains("<span id=\"total\">12</span>", page.Html);
        // The type drop-down posts back on its own change. Type 0 shows only the spending record.
        var byType = await site.PostBackAsync(page.Html, new() { ["DropType"] = "0" }, "DropType", "");
        Assert.Contains("兑换消耗", byType.Html);
        Assert.DoesNotContain("签到奖励", byType.Html);
        // The date range takes in the later months and leaves out the first record.
        var byDate = await site.PostBackAsync(page.Html, new() { ["begindate"] = "2025-02-01", ["EndDate"] = "2025-03-31" }, "Search");
        Assert.Contains("推广奖励", byDate.Html);
        Assert.DoesNotContain("签到奖励", byDate.Html);
        Assert.Equal("结束日期不能早于开始日期！", Message(await site.PostBackAsync(page.Html, new() { ["begindate"] = "2025-03-01", ["EndDate"] = "2025-02-01" }, "Search")));
        Assert.Equal("日期格式不正确！", Message(await site.PostBackAsync(page.Html, new() { ["begindate"] = "明天" }, "Search")));
    }

    [Fact]
    public async Task MemberTurnsAdClicksIntoPointsOnce()
    {
        var (site, id, _) = SignedIn.Member();
        // AdsEP 5 is the unsettled click points and UserEP 1 the balance they are added to.
        Db.Execute("update HL_User set AdsEP=5, UserEP=1 where UserID=@u", ("u", id));
        Db.Execute("insert into HL_AdsClickRecorde(UserID,AddPoint,ComeIP,ComeUrl) values(@u,2,'10.0.0.1','http://a/'),(@u,3,'10.0.0.2','http://b/')", ("u", id));
        var page = await site.GetAsync("/Member/Shop_AdsClickRecorde.aspx");
        // The page counts the two click rows and shows AdsEP, not the sum of AddPoint, as
        // unsettled points. Here both are 5.
        Assert.Contains(">2</span> 条记录，未结算积分：<span id=\"allAdsEP\">5</span>", page.Html);
        Assert.Contains("10.0.0.2", page.Html);

        Assert.Equal("操作成功！", Message(await site.PostBackAsync(page.Html, new(), "BtnCountAds")));
        // Settling moves AdsEP into UserEP: 1 + 5 = 6, with AdsEP back to 0. One record of 5
        // points is written.
        Assert.Equal("0 6", M.Str("select AdsEP||' '||UserEP from HL_User where UserID=@u", ("u", id)));
        Assert.Equal(1, M.Int("select count(*) from HL_UserExpRecorde where UserID=@u and UserEP=5 and Remark='广告推广获得'", ("u", id)));
        // A second settlement from a fresh page load finds AdsEP at 0 and reports nothing to
        // settle.
        Assert.Equal("没有要结算的数据。", Message(await site.PostBackAsync("/Member/Shop_AdsClickRecorde.aspx", new(), "BtnCountAds")));
    }

    [Fact]
    public async Task MemberMailsAFriendFromTheAdClicksPage()
    {
        var (site, _, _) = SignedIn.Member();
        // A fresh address at localhost, whose mail the test then reads back through Mailbox.For.
        string to = M.Name("f") + "@localhost";
        var page = await site.PostBackAsync("/Member/Shop_AdsClickRecorde.aspx", new() { ["txtEmail"] = to, ["txtSubject"] = "来逛逛", ["txtContent"] = "好网站" }, "ImageButton1");
        Assert.Equal("服务器已经发送出去", Message(page));
        Assert.Equal("来逛逛", (await Mailbox.For(to)).subject);
    }

    // ---- delivery addresses (/Member/Shop_ReceiveAddress.aspx) ----

    [Fact]
    public async Task MemberAddsEditsAndDeletesDeliveryAddresses()
    {
        var (site, id, _) = Verified();
        var page = await site.GetAsync("/Member/Shop_ReceiveAddress.aspx");
        // An empty receiver name shows a validation message, and no address row is written.
        var invalid = await site.PostBackAsync(page.Html, new() { ["TxtUserName"] = "", ["TxtAddress"] = "南京路1号" }, "ButAddress");
        Assert.Contains("请填写收货人", invalid.Html);
        Assert.Equal(0, M.Int("select count(*) from HLShop_Address where UserID=@u", ("u", id)));

        page = await site.PostBackAsync(page.Html, new() { ["TxtUserName"] = "王五", ["TxtAddress"] = "南京路1号", ["TxtZipCode"] = "200000", ["TxtMoblephone"] = "13900000000" }, "ButAddress");
        Assert.Equal("添加成功！", Message(page));
        // Province and area were not posted. The new address takes them from the profile.
        int address = M.Int("select AddressID from HLShop_Address where UserID=@u and UserName='王五' and Province='北京市' and CMArea='东城区' and ZipCode='200000'", ("u", id));

        page = await site.GetAsync("/Member/Shop_ReceiveAddress.aspx");
        // The grid's Edit command on the first row puts that address's ID into the hidden
        // editAddressID field that the modify button posts.
        page = await site.PostBackAsync(page.Html, new(), "GridView1", "Edit$0");
        Assert.Contains($"id=\"editAddressID\" name=\"editAddressID\" value=\"{address}\"", page.Html);
        Assert.Equal("修改成功！", Message(await site.PostBackAsync(page.Html, new() { ["TxtAddress"] = "南京路2号" }, "ButModify")));
        // The same edit can be opened by query string with Action=modify and the address ID. Both
        // routes save.
        page = await site.GetAsync($"/Member/Shop_ReceiveAddress.aspx?Action=modify&aid={address}");
        Assert.Contains("value=\"南京路2号\"", page.Html);
        Assert.Equal("修改成功！", Message(await site.PostBackAsync(page.Html, new() { ["TxtZipCode"] = "200001" }, "ButModify")));
        Assert.Equal("南京路2号 200001", M.Str("select Address||' '||ZipCode from HLShop_Address where AddressID=@a", ("a", address)));

        // An unknown address ID gives a no-data message.
        Assert.Equal("没有找到相关数据！", Message(await site.GetAsync("/Member/Shop_ReceiveAddress.aspx?Action=modify&aid=999999")));
        // Deleting is a plain GET with Action=delete, with no postback.
        Assert.Equal("删除成功！", Message(await site.GetAsync($"/Member/Shop_ReceiveAddress.aspx?Action=delete&aid={address}")));
        Assert.Equal(0, M.Int("select count(*) from HLShop_Address where UserID=@u", ("u", id)));
    }

    /// <summary>
    /// Ten rows already exist, so the eleventh is refused and the count stays at 10.
    /// </summary>
    [Fact]
    public async Task AMemberKeepsTenAddressesAtMost()
    {
        var (site, id, _) = Verified();
        Db.Execute("insert into HLShop_Address(UserID,UserName,Address) select @u,'旧',g::text from generate_series(1,10) g", ("u", id));
        var page = await site.PostBackAsync("/Member/Shop_ReceiveAddress.aspx", new() { ["TxtUserName"] = "新", ["TxtAddress"] = "新址" }, "ButAddress");
        Assert.Equal("收货地址已达上限，不能再添加！", Message(page));
        Assert.Equal(10, M.Int("select count(*) from HLShop_Address where UserID=@u", ("u", id)));
    }

    // ---- favourites (/Member/Shop_MyFavourite.aspx) and their classes (/Shop/Member/Shop_ManageFShopClass.aspx) ----

    static int Product(int shop, int saler, string name, int favourites, int category = 0) => M.Int(
        "insert into HLShop_Product(ProductName,ShopID,SalerID,StandPrice,FavouriteNum,ShopProductClassID) values(@n,@s,@u,9.5,@f,@c) returning ProductID",
        ("n", name), ("s", shop), ("u", saler), ("f", favourites), ("c", category));

    /// <summary>
    /// Favourites hold products (F_Type 0) and shops (F_Type 1). Removing a product favourite
    /// lowers that product's FavouriteNum, and a shop favourite can be moved into one of the
    /// member's own classes.
    /// </summary>
    [Fact]
    public async Task MemberRemovesAFavouriteProductAndFilesAFavouriteShopInAClass()
    {
        var (site, id, _) = SignedIn.Member();
        var (_, seller, _, shop) = Owner();
        // Both products start with FavouriteNum 4. The seller's products stand apart from the
        // member's own favourite rows.
        int kept = Product(shop, seller, M.Name("留"), 4), dropped = Product(shop, seller, M.Name("删"), 4);
        int favKept = M.Int("insert into HLShop_MyFavourite(F_UserID,F_Type,F_ProductID) values(@u,0,@p) returning F_ID", ("u", id), ("p", kept));
        int favDropped = M.Int("insert into HLShop_MyFavourite(F_UserID,F_Type,F_ProductID) values(@u,0,@p) returning F_ID", ("u", id), ("p", dropped));
        int favShop = M.Int("insert into HLShop_MyFavourite(F_UserID,F_Type,F_ShopID) values(@u,1,@s) returning F_ID", ("u", id), ("s", shop));
        int cls = M.Int("insert into HLShop_FShopClass(F_UserID,F_ShopClassName) values(@u,'常去') returning F_ShopClassID", ("u", id));

        var page = await site.GetAsync("/Member/Shop_MyFavourite.aspx");
        Assert.Contains("共收藏商品 <span id=\"LabProductCount\">2</span> 件", page.Html);
        // Deleting with no box ticked asks for a selection.
        Assert.Equal("未选中商品信息项，请您选择商品信息项！", Message(await site.PostBackAsync(page.Html, new(), "BtnDelProduct")));
        page = await site.PostBackAsync(page.Html, new() { ["cb_id"] = favDropped.ToString() }, "BtnDelProduct");
        Assert.DoesNotContain(">" + M.Str("select ProductName from HLShop_Product where ProductID=@p", ("p", dropped)) + "<", page.Html);
        // Ordered by ProductID, the kept product was created first: it stays at 4 and the dropped
        // one falls to 3.
        Assert.Equal("4 3", M.Str("select string_agg(FavouriteNum::text,' ' order by ProductID) from HLShop_Product where ProductID in (@a,@b)", ("a", kept), ("b", dropped)));
        Assert.Equal(1, M.Int("select count(*) from HLShop_MyFavourite where F_UserID=@u and F_Type=0 and F_ID=@f", ("u", id), ("f", favKept)));

        page = await site.GetAsync("/Member/Shop_MyFavourite.aspx?tag=1");
        Assert.Contains($"{M.Str("select ShopName from HLShop_Shop where ShopID=@s", ("s", shop))}", page.Html);
        // The shop favourite is moved into class cls, which is written to its F_ClassID.
        page = await site.PostBackAsync(page.Html, new() { ["cb_id"] = favShop.ToString(), ["DropF_ShopClassID1"] = cls.ToString() }, "BtnMoveShop");
        Assert.Equal(cls, M.Int("select F_ClassID from HLShop_MyFavourite where F_ID=@f", ("f", favShop)));
        // SValue filters the shop list by class. The drop-down preselects it and the class count
        // reads 1.
        page = await site.GetAsync($"/Member/Shop_MyFavourite.aspx?tag=1&SValue={cls}");
        Assert.Contains($"<option selected=\"selected\" value=\"{cls}\">常去</option>", page.Html);
        Assert.Contains("本分类 <span id=\"LabSCShopCount\">1</span> 家", page.Html);
    }

    /// <summary>
    /// Class names are limited to 6 characters and remarks to 50. A member may keep at most 5
    /// classes, and the grid's select command removes a class.
    /// </summary>
    [Fact]
    public async Task MemberManagesUpToFiveClassesForHisFavouriteShops()
    {
        var (site, id, _) = SignedIn.Member();
        // Button7 on the shop favourites tab leads to the class management page.
        var page = await site.PostBackAsync("/Member/Shop_MyFavourite.aspx?tag=1", new(), "Button7");
        Assert.Equal("/Shop/Member/Shop_ManageFShopClass.aspx", page.Url.AbsolutePath);
        // The seven-character name is one over the limit of 6.
        var tooLong = await site.PostBackAsync(page.Html, new() { ["TxtF_ShopClassName"] = "七个字的分类名" }, "ButADD");
        Assert.Contains("类别分类不能超过6个字!", tooLong.Html);

        page = await site.PostBackAsync(page.Html, new() { ["TxtF_ShopClassName"] = "服装店", ["TxtF_ShopClassRemark"] = "常去" }, "ButADD");
        // A successful add returns to the favourites page, whose class drop-down now lists the new
        // class.
        Assert.Equal("/Member/Shop_MyFavourite.aspx", page.Url.AbsolutePath);
        Assert.Contains(">服装店</option>", page.Html);
        int cls = M.Int("select F_ShopClassID from HLShop_FShopClass where F_UserID=@u and F_ShopClassName='服装店' and F_ShopClassRemark='常去'", ("u", id));

        page = await site.GetAsync($"/Shop/Member/Shop_ManageFShopClass.aspx?F_ShopClassID={cls}");
        Assert.Contains("value=\"服装店\"", page.Html);
        // 51 characters is one over the remark limit of 50.
        Assert.Contains("备注内容不能超过50个字", (await site.PostBackAsync(page.Html, new() { ["TxtF_ShopClassRemark"] = new string('长', 51) }, "ButUpdate")).Html);
        await site.PostBackAsync(page.Html, new() { ["TxtF_ShopClassName"] = "服饰店" }, "ButUpdate");
        Assert.Equal("服饰店", M.Str("select F_ShopClassName from HLShop_FShopClass where F_ShopClassID=@c", ("c", cls)));

        // Four more classes bring the member to five, the limit, so the sixth is refused.
        Db.Execute("insert into HLShop_FShopClass(F_UserID,F_ShopClassName) select @u,'类'||g from generate_series(1,4) g", ("u", id));
        page = await site.GetAsync("/Shop/Member/Shop_ManageFShopClass.aspx");
        Assert.Contains("类别最多只能添加5种", (await site.PostBackAsync(page.Html, new() { ["TxtF_ShopClassName"] = "第六" }, "ButADD")).Html);
        // The grid's Select command on row 0 removes that class: the count drops from 5 to 4, and
        // the first class is the one gone.
        page = await site.PostBackAsync(page.Html, new(), "GridView1", "Select$0");
        Assert.Equal(4, M.Int("select count(*) from HLShop_FShopClass where F_UserID=@u", ("u", id)));
        Assert.Equal(0, M.Int("select count(*) from HLShop_FShopClass where F_ShopClassID=@c", ("c", cls)));
    }

    // ---- the shop's own product categories (/Shop/Manage/Shop_ViewProductByShopProductClassID.aspx) ----

    [Fact]
    public async Task OwnerMovesCheckedProductsToAnotherCategory()
    {
        var (site, id, _, shop) = Owner();
        // Two categories of the owner's shop. Both products start in fresh.
        int fresh = M.Int("insert into HLShop_ProductLikeCategory(ShopID,ShopProductClassName) values(@s,'新品') returning ShopProductClassID", ("s", shop));
        int sale = M.Int("insert into HLShop_ProductLikeCategory(ShopID,ShopProductClassName) values(@s,'特价') returning ShopProductClassID", ("s", shop));
        int a = Product(shop, id, "连衣裙A", 0, fresh), b = Product(shop, id, "连衣裙B", 0, fresh);

        var page = await site.GetAsync($"/Shop/Manage/Shop_ViewProductByShopProductClassID.aspx?ShopProductClassID={fresh}");
        Assert.Contains("连衣裙A", page.Html);
        // Moving with no product ticked raises an alert.
        Assert.Contains("alert('请你选商品再分类')", (await site.PostBackAsync(page.Html, new(), "ButElite")).Html);
        // Searching for B leaves only the second product in the list.
        var search = await site.PostBackAsync(page.Html, new() { ["TxtSreachClassName"] = "B" }, "btnSearch");
        Assert.DoesNotContain("连衣裙A", search.Html);

        // The grid prefixes its controls, so the checkbox's real name is read from the search
        // result.
        string box = Regex.Match(search.Html, "name=\"([^\"]*CheckElite)\"").Groups[1].Value;
        page = await site.PostBackAsync(search.Html, new() { [box] = "on", ["DropNewClass"] = sale.ToString() }, "ButElite");
        Assert.DoesNotContain("连衣裙B", page.Html);
        // Ordered by ProductID, product a stays in fresh and b has moved to sale. Only the ticked
        // product moved.
        Assert.Equal($"{fresh} {sale}", M.Str("select string_agg(ShopProductClassID::text,' ' order by ProductID) from HLShop_Product where ProductID in (@a,@b)", ("a", a), ("b", b)));
    }

    // ---- the test pages: the province/city and verification-badge controls, the product-id field ----

    [Fact]
    public async Task TestPagesShowTheirControls()
    {
        var (site, _, _) = SignedIn.Member();
        var page = await site.GetAsync("/Member/test.aspx");
        // The province list offers provinces, and the page shows a verification badge with its
        // title.
        Assert.Contains("<option value=\"上海市\">上海市</option>", page.Html);
        Assert.Contains("title=\"通过身份认证用户\"", page.Html);
        // Choosing a province posts back on change and refills the city list with that province's
        // cities.
        page = await site.PostBackAsync(page.Html, new() { ["Province"] = "广东省" }, "Province", "");
        Assert.Contains("<option value=\"广州市\">广州市</option>", page.Html);

        // ProductIDS comes back into a field value unchanged, and the page prints the result of a
        // time comparison as True.
        page = await site.GetAsync("/Member/test2.aspx?ProductIDS=3,5");
        Assert.Contains("value=\"3,5\"", page.Html);
        Assert.Contains("比较结束时间大于现在时间True", page.Html);
    }
}
