/*
 * Integration tests for the member customer-relation pages: each test signs in a member, seeds
 * rows straight into the database, drives the pages through GET requests and ASP.NET postbacks,
 * and then checks both the returned HTML and the resulting table rows. AddClient and AddContact
 * write the setup rows and return their new ids. Unique builds names from the shared run Stamp and
 * the static seq counter, so each test finds only its own rows. Message and Alerts read the
 * outcome of a postback from the message page or from the alert() scripts. Many steps post from
 * the HTML of the previous response rather than a fresh path, so the form state of that response
 * carries into the next step.
 */
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Shop owners keep customers: customers (ClientManage), the customer picker (ClientList),
/// customer details (ClientDetailInfo), contacts (ContacterManage, ContacterDetailInfo), records of contact (AnnalManage),
/// reminders (RemindManage) and services (ServiceManage).
/// The owners are members of group 2, whose GroupPower holds useclientrelation.
/// </summary>
public class ClientRelationTests
{
    /// <summary>
    /// Every page path in the tests is this folder plus a page name and query string.
    /// </summary>
    const string Dir = "/Member/ClientRelation/";
    /// <summary>
    /// The last nine digits of the tick count when the class is loaded, shared by every test in the
    /// run; for example, ticks ending in 123456789 give Stamp "123456789". Names, mail addresses
    /// and mobile numbers made in one run all carry it.
    /// </summary>
    static readonly string Stamp = DateTime.Now.Ticks.ToString()[^9..];
    /// <summary>
    /// Counter behind Unique; it is static, so it keeps rising across all tests in the run.
    /// </summary>
    static int seq;
    /// <summary>
    /// Interlocked.Increment keeps the step atomic, so tests running in parallel still get distinct
    /// suffixes. With Stamp "123456789", Unique("搜") gives "搜1234567891" and the next call gives
    /// "搜1234567892". Tests rely on this to pick out their own rows by name among rows left by
    /// other tests.
    /// </summary>
    static string Unique(string prefix) => prefix + Stamp + Interlocked.Increment(ref seq);

    /// <summary>
    /// Seeds a customer directly in HL_Client, without going through the pages, and returns the
    /// ClientID from the returning clause. The default type "101" is the one the person form saves,
    /// and "102" is the one the company form saves, as the add tests below check. ClientNum is
    /// always 'C1'.
    /// </summary>
    internal static int AddClient(int owner, string name, string type = "101", string area = "", string groupId = "") => Convert.ToInt32(Db.Scalar(
        "insert into HL_Client(ClientName,ClientType,Owner,Area,GroupID,ClientNum) values(@n,@t,@o,@a,@g,'C1') returning ClientID",
        ("n", name), ("t", type), ("o", owner), ("a", area), ("g", groupId)));

    /// <summary>
    /// Seeds a contact under a customer and returns its ContacterID. Every seeded contact gets Sex
    /// 212 and Marriage 222; the details tests expect these to appear as their dictionary texts.
    /// </summary>
    internal static int AddContact(int clientId, int owner, string name, string email = "", string mobile = "") => Convert.ToInt32(Db.Scalar(
        "insert into HL_ClientContacter(ClientID,Owner,TrueName,Email,Mobile,Sex,Marriage) values(@c,@o,@n,@e,@m,212,222) returning ContacterID",
        ("c", clientId), ("o", owner), ("n", name), ("e", email), ("m", mobile)));

    /// <summary>
    /// Runs a scalar query and converts the single value to int. It serves the count(*) checks and,
    /// once, reads a Status value directly.
    /// </summary>
    static int Count(string sql, params (string, object)[] ps) => Convert.ToInt32(Db.Scalar(sql, ps));

    /// <summary>The text of the message page (WriteSuccessMsg / WriteErrMsg), or "".</summary>
    static string Message(PageResult page) => Regex.Match(page.Html, "<p id=\"message\">(.*?)</p>").Groups[1].Value;

    /// <summary>The texts of the page's alert() calls (MessageBox.Show).</summary>
    static string Alerts(PageResult page) => string.Join("|", Regex.Matches(page.Html, @"alert\('((?:[^'\\]|\\.)*)'\)").Select(m => Regex.Unescape(m.Groups[1].Value)));

    /// <summary>
    /// Turns (name, value) pairs into the posted form fields. ToDictionary throws on a repeated
    /// name, so each field may appear only once per call.
    /// </summary>
    static Dictionary<string, string> Fields(params (string name, string value)[] f) => f.ToDictionary(x => x.name, x => x.value);

    // ---- ClientManage: customers -------------------------------------------------------------

    [Fact]
    public async Task PersonCustomerIsAddedWithItsOwnContactDetails()
    {
        // Group 2 holds the customer power. The uid is what checks compare with Owner; the third
        // value is compared with Inputer or Creater in later tests.
        var (site, uid, _) = SignedIn.Member(2);
        string name = Unique("个人");
        // Posts the person form as a ButtonAdd click. The ticked chkIsBusiness is what the
        // IsBusiness='IsBusiness_1' condition below depends on.
        var page = await site.PostBackAsync(Dir + "ClientManage.aspx?TabMenu=Addpsn&action=addinfo", Fields(
            ("txtClientName", name), ("txtShortedForm", "李四"), ("ddl_Area1", "111"), ("ddl_GroupID1", "171"), ("chkIsBusiness", "on"),
            ("rblSex", "212"), ("txtBirthday", "1990-03-07"), ("txtIDCard", "11010119900307123X"), ("txtMobile", "13812345678"),
            ("txtEmail", "li@mail.example"), ("txtAddress", "西湖路1号")), "ButtonAdd");

        Assert.Equal("添加个人客户成功！", Message(page));
        // The lookup filters on the unique name and this member's uid, so rows made by other tests
        // cannot satisfy it.
        int clientId = Convert.ToInt32(Db.Scalar("select ClientID from HL_Client where ClientName=@n and Owner=@o and ClientType='101' and Area='111' and IsBusiness='IsBusiness_1'", ("n", name), ("o", uid)));
        // Saving a person also creates exactly one contact under it. That contact takes the short
        // form as its name, plus the sex, mobile and birthday typed into the customer form.
        Assert.Equal(1, Count("select count(*) from HL_ClientContacter where ClientID=@c and Owner=@o and TrueName='李四' and Sex=212 and Mobile='13812345678' and Birthday='1990-03-07'", ("c", clientId), ("o", uid)));
    }

    /// <summary>
    /// The person form must refuse three cases: a name this owner already uses (both while typing
    /// and on save), a malformed ID card number, and a malformed email address.
    /// </summary>
    [Fact]
    public async Task PersonCustomerIsRefusedForATakenNameABadIdCardOrABadEmail()
    {
        var (site, uid, _) = SignedIn.Member(2);
        string taken = Unique("重名");
        // The clashing customer is seeded directly, so the duplicate check finds a row owned by
        // the same member.
        AddClient(uid, taken);
        string path = Dir + "ClientManage.aspx?TabMenu=Addpsn&action=addinfo";

        var typed = await site.PostBackAsync(path, Fields(("txtClientName", taken)), "txtClientName", "");   // the name box posts back on change
        // The warning shown beside the name box ends in a closing span. Including that tag tells
        // it apart from the alert text that the save step checks.
        Assert.Contains("客户名称不能重复</span>", typed.Html);
        // The change postback must return a whole HTML document, not a fragment; TrimStart
        // tolerates whitespace before the doctype.
        Assert.StartsWith("<!DOCTYPE html>", typed.Html.TrimStart());
        var dup = await site.PostBackAsync(path, Fields(("txtClientName", taken), ("txtShortedForm", "王五")), "ButtonAdd");
        // Alerts joins every alert with "|", so Contains still finds this text when other alerts
        // surround it.
        Assert.Contains("客户名称不能重复！", Alerts(dup));
        string name = Unique("格式");
        // One post carries two bad fields, and both alerts are expected, so the form reports every
        // failing check rather than stopping at the first.
        var bad = await site.PostBackAsync(path, Fields(("txtClientName", name), ("txtIDCard", "12345"), ("txtEmail", "not-mail")), "ButtonAdd");
        Assert.Contains("证件号码格式不正确！", Alerts(bad));
        Assert.Contains("Email地址格式不正确！", Alerts(bad));
        // Only the seeded customer exists: neither the duplicate nor the malformed customer was
        // saved.
        Assert.Equal(1, Count("select count(*) from HL_Client where Owner=@o", ("o", uid)));
    }

    /// <summary>
    /// A company is saved in two postbacks: btnAddContacter first holds a quick contact in the
    /// form, then ButtonAdd, posted from the returned page, saves the customer.
    /// </summary>
    [Fact]
    public async Task CompanyCustomerIsAddedWithQuickContacts()
    {
        var (site, uid, _) = SignedIn.Member(2);
        string name = Unique("公司");
        string path = Dir + "ClientManage.aspx?TabMenu=Addcmp&action=addinfo";
        // This first postback only adds the quick contact to the form; no customer row is written
        // yet.
        var page = await site.PostBackAsync(path, Fields(("txtClientName", name), ("txtCompanyName", name + "有限公司"),
            ("TextBoxTrueName", Unique("联系人")), ("TextBoxMobile", "13900001111")), "btnAddContacter");
        // The contact's mobile shown back on the page marks the quick contact as held by the form.
        Assert.Contains("13900001111", page.Html);
        // Posting from page.Html continues from the returned form, so the quick contact added in
        // the previous step is still present for the save.
        page = await site.PostBackAsync(page.Html, Fields(("ddl_CompanySize", "272"), ("txtBankAccount", "6222")), "ButtonAdd");

        Assert.Equal("添加企业客户成功！", Message(page));
        int clientId = Convert.ToInt32(Db.Scalar("select ClientID from HL_Client where ClientName=@n and Owner=@o and ClientType='102'", ("n", name), ("o", uid)));
        // CompanyName was posted only in the first step, so this check also shows that the second
        // postback kept it.
        Assert.Equal(1, Count("select count(*) from HL_ClientCompany where ClientID=@c and CompanyName=@n and CompanySize='272' and BankAccount='6222'", ("c", clientId), ("n", name + "有限公司")));
        // The quick contact becomes a contact row owned by the member and attached to the new
        // customer.
        Assert.Equal(1, Count("select count(*) from HL_ClientContacter where ClientID=@c and Owner=@o and Mobile='13900001111'", ("c", clientId), ("o", uid)));
    }

    /// <summary>
    /// Walks the company form's refusals in turn: no company name, an empty contact with no contact
    /// method, a contact name the member already uses, a malformed office phone, and saving before
    /// any contact was added.
    /// </summary>
    [Fact]
    public async Task CompanyNeedsItsNameAndAValidQuickContactBeforeItIsSaved()
    {
        var (site, uid, _) = SignedIn.Member(2);
        string path = Dir + "ClientManage.aspx?TabMenu=Addcmp&action=addinfo", name = Unique("公司");
        string takenContact = Unique("联系人");
        // A contact under another customer of the same member makes its name count as already
        // used.
        AddContact(AddClient(uid, Unique("别家")), uid, takenContact);

        // Without a company name the quick-contact add is refused by alert, even though a contact
        // name and a QQ number were given.
        var page = await site.PostBackAsync(path, Fields(("txtClientName", name), ("TextBoxTrueName", "赵六"), ("TextBoxQQ", "1234")), "btnAddContacter");
        Assert.Contains("公司名称不能为空！", Alerts(page));
        // The two complaints about the empty contact appear in the page HTML, not as alerts, so
        // Html is searched instead of Alerts.
        page = await site.PostBackAsync(path, Fields(("txtClientName", name), ("txtCompanyName", "六六公司"), ("TextBoxTrueName", "")), "btnAddContacter");
        Assert.Contains("该联系人不能为空！", page.Html);
        Assert.Contains("联系方式至少填写一个！", page.Html);
        // Continuing from the previous page keeps the company name filled in. The name clash and
        // the malformed phone are both reported in the same response.
        page = await site.PostBackAsync(page.Html, Fields(("TextBoxTrueName", takenContact), ("TextBoxOfficePhone", "abc")), "btnAddContacter");
        Assert.Contains("该联系人已经存在了！", page.Html);
        Assert.Contains("办公电话格式不正确！", page.Html);
        // No contact is attached to any customer with this name, so none of the refused adds wrote
        // anything.
        Assert.Equal(0, Count("select count(*) from HL_ClientContacter cc join HL_Client c on c.ClientID=cc.ClientID where c.ClientName=@n", ("n", name)));

        // saving with no quick contact yet is refused
        page = await site.PostBackAsync(page.Html, Fields(("TextBoxTrueName", ""), ("TextBoxOfficePhone", "")), "ButtonAdd");
        // The contact fields are cleared and no contact was ever added, so ButtonAdd is refused.
        Assert.Contains("请先执行联系人添加操作！", Alerts(page));
        // No company row either: the refusal stops the save before HL_ClientCompany is written.
        Assert.Equal(0, Count("select count(*) from HL_ClientCompany cc join HL_Client c on c.ClientID=cc.ClientID where c.ClientName=@n", ("n", name)));
    }

    /// <summary>
    /// The list's edit link leads to the person form in edit mode. Saving updates both the customer
    /// and its contact, while a second member can neither read nor change that customer.
    /// </summary>
    [Fact]
    public async Task PersonCustomerIsEditedThroughTheListsEditLink()
    {
        var (site, uid, _) = SignedIn.Member(2);
        string name = Unique("改");
        int id = AddClient(uid, name, area: "111");
        int contact = AddContact(id, uid, "旧名", "old@localhost");
        // The short form is set directly so the edit form has a known value to show, as checked
        // below.
        Db.Execute("update HL_Client set ShortedForm='旧名' where ClientID=@c", ("c", id));
        var list = await site.GetAsync(Dir + "ClientManage.aspx?TabMenu=Myclient");
        // ctl02 is the first data row of the gvClient grid. The new member has only this customer,
        // so that is the row clicked.
        var form = await site.PostBackAsync(list.Html, null, "gvClient$ctl02$lbtnEdit", "");

        // Url is the address after the link's redirect, so this checks that the edit page opened
        // for this customer id.
        Assert.Contains($"TabMenu=Addpsn&action=editinfo&clientID={id}", form.Url.ToString());
        Assert.Contains("value=\"旧名\"", form.Html);
        // Only the changed fields are posted. The customer name already in the form is expected to
        // be saved unchanged, as the name condition below shows.
        var page = await site.PostBackAsync(form.Html, Fields(("txtShortedForm", "新名"), ("ddl_Area1", "112"), ("txtEmail", "new@mail.example")), "ButtonAdd");
        Assert.Equal("更新个人客户信息成功！", Message(page));
        Assert.Equal(1, Count("select count(*) from HL_Client where ClientID=@c and ClientName=@n and ShortedForm='新名' and Area='112'", ("c", id), ("n", name)));
        // The contact's TrueName follows the new short form and its Email follows the form, so
        // editing a person also rewrites its contact.
        Assert.Equal(1, Count("select count(*) from HL_ClientContacter where ContacterID=@c and TrueName='新名' and Email='new@mail.example'", ("c", contact)));

        // another member neither sees nor saves the customer
        var (other, _, _) = SignedIn.Member(2);
        string path = Dir + $"ClientManage.aspx?TabMenu=Addpsn&action=editinfo&clientID={id}";
        Assert.DoesNotContain(name, (await other.GetAsync(path)).Html);
        // The other member's save is posted without checking any message; the next line shows that
        // the row still holds the owner's name and short form.
        await other.PostBackAsync(path, Fields(("txtClientName", Unique("他改")), ("txtShortedForm", "他改")), "ButtonAdd");
        Assert.Equal(1, Count("select count(*) from HL_Client where ClientID=@c and ClientName=@n and ShortedForm='新名'", ("c", id), ("n", name)));
    }

    [Fact]
    public async Task ListShowsOnlyTheOwnersCustomersAndFiltersThem()
    {
        var (site, uid, _) = SignedIn.Member(2);
        // Only the second member's uid is needed, to own the customer that must stay hidden.
        var (_, other, _) = SignedIn.Member(2);
        string person = Unique("甲"), company = Unique("乙"), foreign = Unique("丙");
        AddClient(uid, person, "101", "111", "171");
        AddClient(uid, company, "102", "112");
        AddClient(other, foreign);

        var all = await site.GetAsync(Dir + "ClientManage.aspx?TabMenu=Myclient");
        Assert.Contains(person, all.Html);
        Assert.Contains(company, all.Html);
        Assert.DoesNotContain(foreign, all.Html);
        // The list's total counts only this member's two customers.
        Assert.Contains("共 2 条记录", all.Html);
        // The person was seeded with group 171, and the list is expected to show that group as
        // VIP客户.
        Assert.Contains("VIP客户", all.Html);
        // ClientType in the query string filters the list: 102 keeps the company and drops the
        // person.
        var companies = await site.GetAsync(Dir + "ClientManage.aspx?TabMenu=Myclient&ClientType=102");
        Assert.DoesNotContain(person, companies.Html);
        Assert.Contains(company, companies.Html);
        // SeachBut with the person's unique name narrows the list to a single record.
        var byName = await site.PostBackAsync(Dir + "ClientManage.aspx?TabMenu=Myclient", Fields(("txtSearchClientName", person)), "SeachBut");
        Assert.Contains("共 1 条记录", byName.Html);
        Assert.Contains(person, byName.Html);
    }

    /// <summary>
    /// Covers deleting with nothing ticked, deleting one row by its link, and deleting several
    /// ticked ids. One of those ids belongs to another member's customer, which must survive.
    /// </summary>
    [Fact]
    public async Task CustomersAreDeletedOneOrTickedTogetherWithTheirContacts()
    {
        var (site, uid, _) = SignedIn.Member(2);
        int a = AddClient(uid, Unique("删甲")), b = AddClient(uid, Unique("删乙")), c = AddClient(uid, Unique("删丙"));
        AddContact(a, uid, "a1"); AddContact(b, uid, "b1"); AddContact(c, uid, "c1");
        string path = Dir + "ClientManage.aspx?TabMenu=Myclient";

        // No IdSelect field is posted, so the batch delete receives no ids.
        var none = await site.PostBackAsync(path, null, "btnMoreDelete");
        Assert.Equal("请选您要删除的信息", Message(none));
        var list = await site.GetAsync(path);
        // ctl02 is row 1, and the list sorts newest first, so this click deletes c.
        var one = await site.PostBackAsync(list.Html, null, "gvClient$ctl02$lbtnDel", "");
        Assert.Equal("删除成功！", Message(one));
        Assert.Equal(0, Count("select count(*) from HL_Client where ClientID=@c", ("c", c)));   // newest first: c is row 1
        var (_, other, _) = SignedIn.Member(2);
        int foreign = AddClient(other, Unique("删丁"));
        // IdSelect carries comma-separated ids, for example "41,57,42". Placing another member's
        // id among them checks ownership for each id separately.
        var ticked = await site.PostBackAsync(path, Fields(("IdSelect", $"{a},{foreign},{b}")), "btnMoreDelete");
        Assert.Equal("批量信息删除成功！", Message(ticked));
        Assert.Equal(1, Count("select count(*) from HL_Client where ClientID=@c", ("c", foreign)));
        // All three of this member's customers are gone (a and b here, c earlier), and the next
        // line shows their contacts went with them.
        Assert.Equal(0, Count("select count(*) from HL_Client where Owner=@o", ("o", uid)));
        Assert.Equal(0, Count("select count(*) from HL_ClientContacter where Owner=@o", ("o", uid)));
    }

    /// <summary>
    /// A merge names the main and secondary customers in hidden fields. The secondary's contact,
    /// contact records and reminders move to the main customer, and the secondary is deleted.
    /// </summary>
    [Fact]
    public async Task MergeMovesContactsRecordsAndRemindersToTheMainCustomerAndDeletesTheOther()
    {
        var (site, uid, user) = SignedIn.Member(2);
        string main = Unique("主"), second = Unique("从");
        // The main customer is a company and the secondary a person; the reverse pairing is
        // refused in the next test.
        int zhu = AddClient(uid, main, "102"), ci = AddClient(uid, second, "101");
        int contact = AddContact(ci, uid, "从联系人");
        // Two records and two reminders are seeded so the counts below show that every row moved,
        // not just the first.
        for (int i = 0; i < 2; i++)
            Db.Execute("insert into HL_ClientAnnal(ClientID,Contacter,RelationTime,Inputer) values(@c,'从联系人',getdate(),@u)", ("c", ci), ("u", user));
        Db.Execute("insert into HL_ClientRemindItem(CorrelativeClient,Creater,RemindTime) values(@c,@u,getdate())", ("c", ci), ("u", user));
        Db.Execute("insert into HL_ClientRemindItem(CorrelativeClient,Creater,RemindTime) values(@c,@u,getdate())", ("c", ci), ("u", user));

        // hfZhuKehu and hfCiKehu carry customer names, not ids, so the merge depends on the unique
        // names.
        var page = await site.PostBackAsync(Dir + "ClientManage.aspx?TabMenu=Merge", Fields(("hfZhuKehu", main), ("hfCiKehu", second)), "ButtonMerge");

        Assert.Equal("客户合并成功!", Message(page));
        Assert.Equal(0, Count("select count(*) from HL_Client where ClientID=@c", ("c", ci)));
        // The contact keeps its ContacterID and now points at the main customer.
        Assert.Equal(1, Count("select count(*) from HL_ClientContacter where ContacterID=@k and ClientID=@c", ("k", contact), ("c", zhu)));
        Assert.Equal(2, Count("select count(*) from HL_ClientAnnal where ClientID=@c", ("c", zhu)));
        Assert.Equal(2, Count("select count(*) from HL_ClientRemindItem where CorrelativeClient=@c", ("c", zhu)));
    }

    /// <summary>
    /// Two merges are refused by alert: the same customer on both sides, and a person main with a
    /// company secondary. Afterwards both customers still exist.
    /// </summary>
    [Fact]
    public async Task MergeRefusesOneCustomerTwiceAndAPersonMainWithACompanySecondary()
    {
        var (site, uid, _) = SignedIn.Member(2);
        string person = Unique("人"), company = Unique("企");
        AddClient(uid, person, "101");
        AddClient(uid, company, "102");
        string path = Dir + "ClientManage.aspx?TabMenu=Merge";

        var same = await site.PostBackAsync(path, Fields(("hfZhuKehu", person), ("hfCiKehu", person)), "ButtonMerge");
        Assert.Contains("主客户和从客户是同一客户，不允许合并。", Alerts(same));
        var mixed = await site.PostBackAsync(path, Fields(("hfZhuKehu", person), ("hfCiKehu", company)), "ButtonMerge");
        Assert.Contains("主客户是个人客户，从客户是企业客户，不允许合并。", Alerts(mixed));
        Assert.Equal(2, Count("select count(*) from HL_Client where Owner=@o", ("o", uid)));
    }

    [Fact]
    public async Task MembersWithoutTheCustomerPowerAreRefused()
    {
        // Group 1 lacks the customer power, so each of the seven pages must answer GET and
        // postback alike with the no-permission message.
        var (site, _, _) = SignedIn.Member(1);
        foreach (string page in new[] { "ClientManage.aspx?TabMenu=Myclient", "ClientDetailInfo.aspx?clientType=PersonType&clientID=1",
            "AnnalManage.aspx?TabMenu=tabMnage", "RemindManage.aspx?TabMenu=tabMnage", "ContacterManage.aspx?TabMenu=tabMnage",
            "ContacterDetailInfo.aspx?contacterID=1", "ServiceManage.aspx?TabMenu=tabMnage" })
        {
            Assert.Equal("对不起，您没有此操作的权限！", Message(await site.GetAsync(Dir + page)));
            // The form comes from a new group-2 member's session and is posted with this group-1
            // session, so the refusal must hold for postbacks as well as for plain loads.
            Assert.Equal("对不起，您没有此操作的权限！", Message(await site.PostBackFormOfAsync(SignedIn.Member(2).site, Dir + page, null, null)));
        }
        // The picker refuses differently from the other pages: it uses its own wording and
        // includes a window.close() call in the page.
        var picker = await site.GetAsync(Dir + "ClientList.aspx");
        Assert.Contains("对不起，您没有执行此操作的权限！", picker.Html);
        Assert.Contains("window.close()", picker.Html);
    }

    // ---- ClientList: the picker ------------------------------------------------------------------

    [Fact]
    public async Task PickerListsTheOwnersCustomersAndKeepsTheSearchWhenPaging()
    {
        // Twelve customers share the search word and one does not; the search must still apply
        // after following the next-page link.
        var (site, uid, _) = SignedIn.Member(2);
        string word = Unique("搜");
        // Names run from word-0 to word-11. The list sorts newest first, so word-11 is expected on
        // the first page and word-0 on the second.
        for (int i = 0; i < 12; i++) AddClient(uid, word + "-" + i);
        string unrelated = Unique("无关");
        AddClient(uid, unrelated);

        // TypeSelectZhuCi=Zhu makes the picker show the main-customer heading checked below.
        var first = await site.PostBackAsync(Dir + $"ClientList.aspx?ClientOwner={uid}&TypeSelectZhuCi=Zhu", Fields(("txtClientName", word)), "SeachBut");
        Assert.Contains("选择主客户名称", first.Html);
        Assert.Contains("共 12 条记录", first.Html);
        // Each listed row carries its name in a data-name attribute. Matching on that attribute
        // tells listed rows apart from the search box, which also holds the word.
        Assert.Contains($"data-name=\"{word}-11\"", first.Html);
        // Takes the href of the 下一页 link and decodes entities such as &amp;. The href is a query
        // string, so it is appended to ClientList.aspx.
        string next = System.Net.WebUtility.HtmlDecode(Regex.Match(first.Html, "<a href=\"([^\"]+)\">下一页</a>").Groups[1].Value);
        var second = await site.GetAsync(Dir + "ClientList.aspx" + next);
        // The count stays at 12 and the unrelated customer is absent, so the search word travels
        // with the paging link.
        Assert.Contains("共 12 条记录", second.Html);
        Assert.Contains($"data-name=\"{word}-0\"", second.Html);
        Assert.DoesNotContain(unrelated, second.Html);
    }

    [Fact]
    public async Task PickerFiltersByTypeAndListsOnlyTheMembersOwnCustomers()
    {
        var (site, uid, _) = SignedIn.Member(2);
        var (_, other, _) = SignedIn.Member(2);
        string mine = Unique("我的"), theirs = Unique("他的");
        AddClient(uid, mine, "102");
        AddClient(other, theirs, "102");

        // With TypeSelect, the heading becomes 选择对应客户 and the list keeps only that customer type
        // for the given owner.
        var own = await site.GetAsync(Dir + $"ClientList.aspx?ClientOwner={uid}&TypeSelect=102");
        Assert.Contains("选择对应客户", own.Html);
        Assert.Contains(mine, own.Html);
        Assert.DoesNotContain(theirs, own.Html);
        var persons = await site.GetAsync(Dir + $"ClientList.aspx?ClientOwner={uid}&TypeSelect=101");
        Assert.DoesNotContain(mine, persons.Html);
        // Without ClientOwner, searching for another member's customer name lists no row of
        // theirs.
        var anyOwner = await site.PostBackAsync(Dir + "ClientList.aspx", Fields(("txtClientName", theirs)), "SeachBut");
        Assert.DoesNotContain($"data-name=\"{theirs}\"", anyOwner.Html);
        // Putting another member's uid in ClientOwner does not reveal their customers either.
        Assert.DoesNotContain($"data-name=\"{theirs}\"", (await site.GetAsync(Dir + $"ClientList.aspx?ClientOwner={other}")).Html);
    }

    // ---- ClientDetailInfo ------------------------------------------------------------------------

    [Fact]
    public async Task DetailsShowAPersonOrACompanyWithDictionaryTexts()
    {
        var (site, uid, _) = SignedIn.Member(2);
        string person = Unique("详人"), company = Unique("详企");
        // The person is seeded with area 113 and group 172, which the details page is expected to
        // show as 华北 and 普通客户.
        int p = AddClient(uid, person, "101", "113", "172");
        AddContact(p, uid, "孙七", "sun@localhost", "13700000000");
        int c = AddClient(uid, company, "102");
        Db.Execute("insert into HL_ClientCompany(ClientID,CompanyName,CompanySize,BankOfDeposit) values(@c,'七七公司','273','工商银行')", ("c", c));
        AddContact(c, uid, "周八", "zhou@localhost");

        var list = await site.GetAsync(Dir + "ClientManage.aspx?TabMenu=Myclient");
        var view = await site.PostBackAsync(list.Html, null, "gvClient$ctl03$lbtnCheck", "");   // row 2: the person
        // The details link redirects with clientType=PersonType. The company, seeded later, took
        // row 1 of the newest-first list.
        Assert.Contains($"clientType=PersonType&clientID={p}", view.Url.ToString());
        Assert.Contains(person, view.Html);
        Assert.Contains("华北", view.Html);
        Assert.Contains("普通客户", view.Html);
        // 女 and 已婚 come from the Sex 212 and Marriage 222 that AddContact writes.
        Assert.Contains("女", view.Html);
        Assert.Contains("已婚", view.Html);
        Assert.Contains("sun@localhost", view.Html);
        // The person view has no contact grid, and the company view below has no person table.
        Assert.DoesNotContain("id=\"gvContact\"", view.Html);

        var firm = await site.GetAsync(Dir + $"ClientDetailInfo.aspx?clientType=CompanyType&clientID={c}");
        Assert.Contains("企业客户", firm.Html);
        Assert.Contains("七七公司", firm.Html);
        // 500人以上 is the text expected for the CompanySize '273' seeded above.
        Assert.Contains("500人以上", firm.Html);
        Assert.Contains("工商银行", firm.Html);
        Assert.Contains("zhou@localhost", firm.Html);
        Assert.DoesNotContain("id=\"tb_person\"", firm.Html);
        var (stranger, _, _) = SignedIn.Member(2);
        // A member who does not own the company gets a details page without its data.
        Assert.DoesNotContain("七七公司", (await stranger.GetAsync(Dir + $"ClientDetailInfo.aspx?clientType=CompanyType&clientID={c}")).Html);
    }

    // ---- AnnalManage: records of contact ---------------------------------------------------------

    [Fact]
    public async Task ContactRecordIsKeptWithANextReminderByMailAndSms()
    {
        var (site, uid, user) = SignedIn.Member(2);
        string name = Unique("记"), content = Unique("谈了合同");
        int id = AddClient(uid, name);
        // Builds an 11-digit mobile from the run stamp; for example, Stamp "123456789" gives
        // "13923456789". The SMS log line can then be traced to this run.
        string mobile = "139" + Stamp[^8..];
        int contact = AddContact(id, uid, "钱九", $"q{Stamp}@localhost", mobile);
        // Yesterday, to the minute, keeps the time in the past, since future times are refused.
        // The same string is later compared with LastRelationTime.
        string when = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd HH:mm");

        // The ticked ckbNextAnnal with ddlRemindTime "tomorrow" requests a follow-up reminder,
        // sent by both email and SMS.
        var page = await site.PostBackAsync(Dir + "AnnalManage.aspx?TabMenu=tabAdd&action=addinfo", Fields(
            ("hfClientName", name), ("hfContacterID", contact.ToString()), ("ddlRelationType", "331"), ("txtRelationTime", when),
            ("txtAnnalContent", content), ("ckbNextAnnal", "on"), ("ddlRemindTime", "tomorrow"), ("ddlRemindRelationType", "332"),
            ("txtRemindContent", "再谈"), ("ckbRemindByEmail", "on"), ("ckbRemindBySms", "on")), "btnSave");

        Assert.Equal("添加联系记录信息成功！", Message(page));
        Assert.Equal(1, Count("select count(*) from HL_ClientAnnal where ClientID=@c and Contacter='钱九' and RelationType='331' and AnnalContent=@t and Inputer=@u",
            ("c", id), ("t", content), ("u", user)));
        // Adding a record also sets the customer's LastRelationTime. The ::timestamp cast makes
        // the text compare as a time value.
        Assert.Equal(1, Count("select count(*) from HL_Client where ClientID=@c and LastRelationTime=@w::timestamp", ("c", id), ("w", when)));
        // The reminder carries the contact's name and the reminder's own relation type, starts
        // unhandled with Status 0, and falls after the current time.
        Assert.Equal(1, Count("select count(*) from HL_ClientRemindItem where CorrelativeClient=@c and CorrelativeContacter='钱九' and RelationType='332'"
            + " and RemindByEmail=1 and RemindBySms=1 and Status=0 and Creater=@u and RemindTime > getdate()", ("c", id), ("u", user)));
        // One of the mail files under MAIL_DIR/new must contain the contact's address, which is
        // unique to this run.
        Assert.Contains(Directory.GetFiles(Environment.GetEnvironmentVariable("MAIL_DIR") + "/new"), f => File.ReadAllText(f).Contains($"q{Stamp}@localhost"));
        // One line of the SMS log must hold both this run's mobile number and the contact's name.
        Assert.Contains(File.ReadAllLines(Environment.GetEnvironmentVariable("SMS_LOG")), l => l.Contains(mobile) && l.Contains("钱九"));
    }

    [Fact]
    public async Task ContactRecordIsRefusedForAFutureTimeOrAMissingReminderDate()
    {
        var (site, uid, _) = SignedIn.Member(2);
        string name = Unique("拒");
        int id = AddClient(uid, name);
        string path = Dir + "AnnalManage.aspx?TabMenu=tabAdd&action=addinfo";

        // A relation time two days ahead is refused by alert.
        var future = await site.PostBackAsync(path, Fields(("hfClientName", name), ("txtRelationTime", DateTime.Now.AddDays(2).ToString("yyyy-MM-dd"))), "btnSave");
        Assert.Contains("联系时间不能大于当前时间！", Alerts(future));
        // With ddlRemindTime set to "detail" and txtRemindTime left empty, the save is refused for
        // lacking a reminder time.
        var noDate = await site.PostBackAsync(path, Fields(("hfClientName", name), ("txtRelationTime", "2020-01-01"), ("ckbNextAnnal", "on"),
            ("ddlRemindTime", "detail"), ("txtRemindTime", "")), "btnSave");
        Assert.Contains("提醒时间不能为空！", Alerts(noDate));
        // Neither refused post left a record for this customer.
        Assert.Equal(0, Count("select count(*) from HL_ClientAnnal where ClientID=@c", ("c", id)));
    }

    [Fact]
    public async Task ContactRecordsAreListedFilteredViewedAndDeleted()
    {
        var (site, uid, user) = SignedIn.Member(2);
        string name = Unique("列"), old = Unique("旧事"), today = Unique("今事");
        int id = AddClient(uid, name);
        // The old record lies 40 days back with type 333, and the current one is from now with
        // type 331; only the current one passes the today filter.
        Db.Execute("insert into HL_ClientAnnal(ClientID,Contacter,RelationType,RelationTime,AnnalContent,Inputer) values(@c,'甲','333',getdate()-interval '40 day',@t,@u)", ("c", id), ("t", old), ("u", user));
        int now = Convert.ToInt32(Db.Scalar("insert into HL_ClientAnnal(ClientID,Contacter,RelationType,RelationTime,AnnalContent,Inputer) values(@c,'乙','331',getdate(),@t,@u) returning ClientAnnalID",
            ("c", id), ("t", today), ("u", user)));

        var list = await site.GetAsync(Dir + $"AnnalManage.aspx?TabMenu=tabMnage&KeHuName={name}");
        Assert.Contains("共 2 条记录", list.Html);
        // The list shows the relation type as dictionary text.
        Assert.Contains("邮件联系", list.Html);
        var todays = await site.GetAsync(Dir + $"AnnalManage.aspx?TabMenu=tabMnage&KeHuName={name}&RelationTime=today");
        Assert.Contains("共 1 条记录", todays.Html);
        // The today-filtered list has a single row, so ctl02 is the current record.
        var view = await site.PostBackAsync(todays.Html, null, "gvManage$ctl02$lbtnCheck", "");
        Assert.Contains(today, view.Html);
        Assert.Contains("电话联系", view.Html);
        // An end date earlier than the begin date yields the message page instead of a list; the
        // reminder and service lists below give the same message.
        var wrongRange = await site.GetAsync(Dir + "AnnalManage.aspx?TabMenu=tabMnage&BeginTime=2026-02-01&EndTime=2026-01-01");
        Assert.Equal("结束日期不能早于开始日期！", Message(wrongRange));

        // Deleting through the filtered page's first row removes the current record and leaves the
        // old one.
        var deleted = await site.PostBackAsync(todays.Html, null, "gvManage$ctl02$lbtnDel", "");
        Assert.Equal("删除成功！", Message(deleted));
        Assert.Equal(0, Count("select count(*) from HL_ClientAnnal where ClientAnnalID=@a", ("a", now)));
        var none = await site.PostBackAsync(Dir + "AnnalManage.aspx?TabMenu=tabMnage", null, "btnMoreDelete");
        Assert.Equal("请选您要删除的信息", Message(none));
    }

    [Fact]
    public async Task ContactRecordIsEditedAndBackLeadsToTheList()
    {
        var (site, uid, user) = SignedIn.Member(2);
        string name = Unique("改记");
        int id = AddClient(uid, name);
        AddContact(id, uid, "郑一");
        int annal = Convert.ToInt32(Db.Scalar("insert into HL_ClientAnnal(ClientID,Contacter,RelationType,RelationTime,AnnalContent,Inputer) values(@c,'郑一','331','2026-01-02',@t,@u) returning ClientAnnalID",
            ("c", id), ("t", "初谈"), ("u", user)));
        string path = Dir + $"AnnalManage.aspx?TabMenu=tabAdd&action=editinfo&annalID={annal}";

        // btnBack returns to the list tab without saving, and that list shows this customer.
        var back = await site.PostBackAsync(path, null, "btnBack");
        Assert.Contains("TabMenu=tabMnage", back.Url.ToString());
        Assert.Contains(name, back.Html);
        var form = await site.GetAsync(path);
        Assert.Contains("修改联系记录", form.Html);
        // Dropping CRLF lets the match succeed even when a line break is rendered after the
        // opening textarea tag.
        Assert.Contains(">初谈</textarea>", form.Html.Replace("\r\n", ""));
        // The contact is not posted here; the check below expects it to stay unchanged.
        var page = await site.PostBackAsync(form.Html, Fields(("txtAnnalContent", "再谈"), ("txtRelationTime", "2026-01-05 10:00"), ("ddlRelationType", "332")), "btnSave");
        Assert.Equal("更新联系记录信息成功！", Message(page));
        Assert.Equal(1, Count("select count(*) from HL_ClientAnnal where ClientAnnalID=@a and AnnalContent='再谈' and RelationType='332' and Contacter='郑一'", ("a", annal)));
        // The customer's LastRelationTime follows the edited relation time.
        Assert.Equal(1, Count("select count(*) from HL_Client where ClientID=@c and LastRelationTime='2026-01-05 10:00'", ("c", id)));
    }

    // ---- RemindManage: appointment reminders -----------------------------------------------------

    [Fact]
    public async Task ReminderIsAddedListedAndMarkedHandled()
    {
        var (site, uid, user) = SignedIn.Member(2);
        string name = Unique("提"), content = Unique("带样品");
        int id = AddClient(uid, name);
        int contact = AddContact(id, uid, "吴十", $"w{Stamp}@localhost");

        // Only the email box is ticked, so the row is expected with RemindByEmail 1 and
        // RemindBySms 0.
        var page = await site.PostBackAsync(Dir + "RemindManage.aspx?TabMenu=tabAdd&action=addinfo", Fields(("hfClientName", name),
            ("hfContacterID", contact.ToString()), ("ddlRelationType", "332"), ("txtRemindTime", "2030-05-01 09:30"),
            ("txtRemindContent", content), ("ckbRemindByEmail", "on")), "btnSave");
        Assert.Equal("添加预约提醒记录信息成功！", Message(page));
        int remind = Convert.ToInt32(Db.Scalar("select RemindId from HL_ClientRemindItem where CorrelativeClient=@c and CorrelativeContacter='吴十' and Creater=@u"
            + " and RemindTime='2030-05-01 09:30' and RemindContent=@t and RemindByEmail=1 and RemindBySms=0 and Status=0", ("c", id), ("u", user), ("t", content)));

        var list = await site.GetAsync(Dir + $"RemindManage.aspx?TabMenu=tabMnage&KeHuName={name}");
        Assert.Contains("未处理", list.Html);
        // The mail icon marks a reminder sent by email.
        Assert.Contains("Images/Client/mail.gif", list.Html);
        // lbtnUPStatus on the first row marks the reminder handled, and the redrawn page shows the
        // new status.
        var handled = await site.PostBackAsync(list.Html, null, "gvManage$ctl02$lbtnUPStatus", "");
        Assert.Contains("已处理", handled.Html);
        // Count returns the Status value itself here, so expecting 1 means the status became 1.
        Assert.Equal(1, Count("select Status from HL_ClientRemindItem where RemindId=@r", ("r", remind)));
        // Filtering on Status=0 leaves nothing, because the only reminder is now handled.
        var pending = await site.GetAsync(Dir + $"RemindManage.aspx?TabMenu=tabMnage&KeHuName={name}&Status=0");
        Assert.Contains("共 0 条记录", pending.Html);
    }

    [Fact]
    public async Task ReminderIsViewedEditedAndDeleted()
    {
        var (site, uid, user) = SignedIn.Member(2);
        string name = Unique("看提");
        int id = AddClient(uid, name);
        AddContact(id, uid, "冯二");
        // An SMS-only reminder with type 333 and a fixed future time.
        int remind = Convert.ToInt32(Db.Scalar("insert into HL_ClientRemindItem(CorrelativeClient,CorrelativeContacter,Creater,RemindTime,RelationType,RemindContent,RemindBySms)"
            + " values(@c,'冯二',@u,'2030-01-01 08:00','333','送货',1) returning RemindId", ("c", id), ("u", user)));

        var list = await site.GetAsync(Dir + $"RemindManage.aspx?TabMenu=tabMnage&KeHuName={name}");
        // The phone icon marks a reminder sent by SMS.
        Assert.Contains("Images/Client/phone.gif", list.Html);
        var view = await site.PostBackAsync(list.Html, null, "gvManage$ctl02$lbtnCheck", "");
        Assert.Contains("送货", view.Html);
        // The view shows the relation type's text, the SMS option and the unhandled status.
        Assert.Contains("邮件联系", view.Html);
        Assert.Contains("手机短信提醒", view.Html);
        Assert.Contains("未处理", view.Html);
        // The edit form is opened from the same list. The contact and the SMS flag are not posted
        // on save, yet the check below expects both unchanged.
        var form = await site.PostBackAsync(list.Html, null, "gvManage$ctl02$lbtnEdit", "");
        Assert.Contains("修改预约提醒记录", form.Html);
        var page = await site.PostBackAsync(form.Html, Fields(("txtRemindTime", "2030-02-02 09:00"), ("txtRemindContent", "改期")), "btnSave");
        Assert.Equal("更新预约提醒记录信息成功！", Message(page));
        Assert.Equal(1, Count("select count(*) from HL_ClientRemindItem where RemindId=@r and RemindContent='改期' and RemindTime='2030-02-02 09:00' and CorrelativeContacter='冯二' and RemindBySms=1",
            ("r", remind)));
        // The delete link is clicked on a freshly loaded list.
        var deleted = await site.PostBackAsync((await site.GetAsync(Dir + $"RemindManage.aspx?TabMenu=tabMnage&KeHuName={name}")).Html, null, "gvManage$ctl02$lbtnDel", "");
        Assert.Equal("删除成功！", Message(deleted));
        Assert.Equal(0, Count("select count(*) from HL_ClientRemindItem where RemindId=@r", ("r", remind)));
    }

    [Fact]
    public async Task ReminderWithoutACustomerIsNotSavedAndWrongRangesAreRefused()
    {
        var (site, uid, user) = SignedIn.Member(2);
        string content = Unique("无主");
        // No customer is chosen and no message is checked; the count below shows that nothing with
        // this content was saved.
        await site.PostBackAsync(Dir + "RemindManage.aspx?TabMenu=tabAdd&action=addinfo", Fields(("hfClientName", ""),
            ("txtRemindTime", "2030-05-01"), ("txtRemindContent", content)), "btnSave");
        Assert.Equal(0, Count("select count(*) from HL_ClientRemindItem where RemindContent=@t", ("t", content)));

        var wrongRange = await site.GetAsync(Dir + "RemindManage.aspx?TabMenu=tabMnage&BeginTime=2026-02-01&EndTime=2026-01-01");
        Assert.Equal("结束日期不能早于开始日期！", Message(wrongRange));
        int a = AddClient(uid, Unique("提删"));
        for (int i = 0; i < 2; i++) Db.Execute("insert into HL_ClientRemindItem(CorrelativeClient,Creater,RemindTime) values(@c,@u,getdate())", ("c", a), ("u", user));
        // string_agg joins this customer's two reminder ids into one comma-separated value such as
        // "8,9", the form RemindIdSelect is posted in.
        string ids = Db.Scalar("select string_agg(RemindId::text, ',') from HL_ClientRemindItem where CorrelativeClient=@c", ("c", a)).ToString();
        var ticked = await site.PostBackAsync(Dir + "RemindManage.aspx?TabMenu=tabMnage", Fields(("RemindIdSelect", ids)), "btnMoreDelete");
        Assert.Equal("批量信息删除成功！", Message(ticked));
        Assert.Equal(0, Count("select count(*) from HL_ClientRemindItem where CorrelativeClient=@c", ("c", a)));
    }

    // ---- ContacterManage, ContacterDetailInfo: contacts ------------------------------------------

    [Fact]
    public async Task ContactIsAddedToTheChosenCustomer()
    {
        var (site, uid, _) = SignedIn.Member(2);
        string client = Unique("联");
        int id = AddClient(uid, client);

        // hfDuiYingKeHu names the customer, and the new contact is filed under that customer and
        // this member.
        var page = await site.PostBackAsync(Dir + "ContacterManage.aspx?TabMenu=tabAdd&action=addinfo", Fields(("hfDuiYingKeHu", client),
            ("txtTrueName", "陈一"), ("txtPosition", "经理"), ("txtOfficePhone", "010-12345678"), ("txtMobile", "13812345678"),
            ("txtEmail", "chen@mail.example"), ("txtIDCard", "11010119900307123X"), ("rblSex", "212"), ("ddlEducation", "252"), ("txtBirthday", "1990-03-07")), "btnSave");

        Assert.Equal("添加联系人信息成功！", Message(page));
        Assert.Equal(1, Count("select count(*) from HL_ClientContacter where ClientID=@c and Owner=@o and TrueName='陈一' and Position='经理'"
            + " and OfficePhone='010-12345678' and Mobile='13812345678' and Sex=212 and Education='252' and Birthday='1990-03-07'", ("c", id), ("o", uid)));
    }

    [Fact]
    public async Task ContactIsRefusedForBadFormatsOrAnUnknownCustomer()
    {
        var (site, uid, _) = SignedIn.Member(2);
        string client = Unique("格联");
        int id = AddClient(uid, client);
        string path = Dir + "ContacterManage.aspx?TabMenu=tabAdd&action=addinfo";

        // Five fields are malformed in one post.
        var bad = await site.PostBackAsync(path, Fields(("hfDuiYingKeHu", client), ("txtTrueName", "错一"), ("txtOfficePhone", "abc"),
            ("txtHomePhone", "12"), ("txtMobile", "123"), ("txtEmail", "no-mail"), ("txtIDCard", "12345")), "btnSave");
        // Alerts joins the alert texts in page order with "|", so the exact string fixes the order
        // of the five checks: office phone, home phone, mobile, email, ID card.
        Assert.Equal("办公电话格式不对|住宅电话格式不对|移动电话格式不对|Email地址格式不对|证件号码格式不对", Alerts(bad));
        // A customer name no row has: the contact is neither saved nor answered with a message.
        var unknown = await site.PostBackAsync(path, Fields(("hfDuiYingKeHu", Unique("没有的客户")), ("txtTrueName", "错二")), "btnSave");
        // Message yields an empty string when the page has no message paragraph.
        Assert.Equal("", Message(unknown));   // nothing is saved and nothing said
        Assert.Equal(0, Count("select count(*) from HL_ClientContacter where Owner=@o", ("o", uid)));
    }

    [Fact]
    public async Task ContactsAreListedFilteredEditedAndDeletedOnlyByTheirOwner()
    {
        var (site, uid, _) = SignedIn.Member(2);
        var (_, other, _) = SignedIn.Member(2);
        string person = Unique("列人"), company = Unique("列企");
        int p = AddClient(uid, person, "101"), c = AddClient(uid, company, "102");
        // Contact a has a mobile, which the list shows after 手机：; contact b belongs to the
        // company.
        int a = AddContact(p, uid, "褚甲", mobile: "13811112222"), b = AddContact(c, uid, "卫乙");
        // This contact belongs to another member and must stay hidden and undeletable.
        int foreign = AddContact(AddClient(other, Unique("他客")), other, "蒋丙");

        var list = await site.GetAsync(Dir + "ContacterManage.aspx?TabMenu=tabMnage");
        Assert.Contains("共 2 条记录", list.Html);
        Assert.Contains("手机：13811112222", list.Html);
        Assert.DoesNotContain("蒋丙", list.Html);
        // ClientType=102 keeps the contacts of company customers only.
        Assert.Contains("卫乙", (await site.GetAsync(Dir + "ContacterManage.aspx?TabMenu=tabMnage&ClientType=102")).Html);
        // Searching on the first character of a name is enough to find the contact.
        var byName = await site.PostBackAsync(list.Html, Fields(("txtSearchTrueName", "褚")), "SeachBut");
        Assert.Contains("共 1 条记录", byName.Html);
        Assert.Contains("个人客户", byName.Html);

        // edit: the form is filled in; saving with the customer picked again updates the row
        var form = await site.PostBackAsync(byName.Html, null, "gvContacterManage$ctl02$lbtnEdit", "");
        // The edit link redirects to the form in edit mode for contact a.
        Assert.Contains($"action=editinfo&contacterID={a}", form.Url.ToString());
        Assert.Contains("value=\"褚甲\"", form.Html);
        // The customer is picked again on save. The mobile is not posted but is expected to be
        // kept.
        var saved = await site.PostBackAsync(form.Html, Fields(("hfDuiYingKeHu", person), ("txtTitle", "先生"), ("txtQQ", "8888")), "btnSave");
        Assert.Equal("更新联系人信息成功！", Message(saved));
        Assert.Equal(1, Count("select count(*) from HL_ClientContacter where ContacterID=@k and Title='先生' and QQ='8888' and Mobile='13811112222'", ("k", a)));
        // Another member's contact, addressed by id in both the URL and the hidden field, fails to
        // save; the end of the test shows it still exists.
        var notMine = await site.PostBackAsync(Dir + $"ContacterManage.aspx?TabMenu=tabAdd&action=editinfo&contacterID={foreign}", Fields(("hfDuiYingKeHu", person), ("hfContacterID", foreign.ToString()), ("txtTrueName", "改")), "btnSave");
        Assert.Equal("更新联系人信息失败！", Message(notMine));

        var none = await site.PostBackAsync(Dir + "ContacterManage.aspx?TabMenu=tabMnage", null, "btnMoreDelete");
        Assert.Equal("请选您要删除的信息", Message(none));
        // list.Html was loaded before the edits, and its first row is still b.
        var one = await site.PostBackAsync(list.Html, null, "gvContacterManage$ctl02$lbtnDel", "");   // newest first: b
        Assert.Equal("删除成功！", Message(one));
        // The contact list ticks ids in contacterSelect rather than IdSelect. Only a is removed;
        // the other member's id is ignored.
        var ticked = await site.PostBackAsync(Dir + "ContacterManage.aspx?TabMenu=tabMnage", Fields(("contacterSelect", $"{a},{foreign}")), "btnMoreDelete");
        Assert.Equal("批量信息删除成功！", Message(ticked));
        Assert.Equal(0, Count("select count(*) from HL_ClientContacter where ContacterID in (@a,@b)", ("a", a), ("b", b)));
        Assert.Equal(1, Count("select count(*) from HL_ClientContacter where ContacterID=@f", ("f", foreign)));
    }

    [Fact]
    public async Task ContactDetailsShowTheCustomerAndDictionaryTextsToTheOwnerOnly()
    {
        var (site, uid, _) = SignedIn.Member(2);
        var (otherSite, _, _) = SignedIn.Member(2);
        string client = Unique("详联");
        int k = AddContact(AddClient(uid, client), uid, "杨丁", "yang@localhost");
        // Education, income and address are set directly so the details page has known values to
        // show.
        Db.Execute("update HL_ClientContacter set Education='253',Income='243',Address='湖滨路2号' where ContacterID=@k", ("k", k));

        var list = await site.GetAsync(Dir + "ContacterManage.aspx?TabMenu=tabMnage");
        // The member has only this contact, so row 1 is it.
        var view = await site.PostBackAsync(list.Html, null, "gvContacterManage$ctl02$lbtnCheck", "");
        Assert.Contains($"ContacterDetailInfo.aspx?contacterID={k}", view.Url.ToString());
        // The angle brackets make each check match a whole cell's text rather than the same
        // characters inside longer words.
        foreach (string text in new[] { client, "杨丁", "yang@localhost", "湖滨路2号", ">女<", ">已婚<", ">研究生<", ">8000元以上<" })
            Assert.Contains(text, view.Html);
        // Another member loading the details by id gets a page without the contact's name.
        var other = await otherSite.GetAsync(Dir + $"ContacterDetailInfo.aspx?contacterID={k}");
        Assert.DoesNotContain("杨丁", other.Html);
    }

    [Fact]
    public async Task AContactsCountryIsShownAndAnEditSavesWithoutPickingTheCustomerAgain()
    {
        var (site, uid, _) = SignedIn.Member(2);
        int k = AddContact(AddClient(uid, Unique("国联")), uid, "孔丙");
        Db.Execute("update HL_ClientContacter set Country='其他',Company='孔氏公司' where ContacterID=@k", ("k", k));

        // The stored country is shown as is in lblCountry.
        Assert.Contains("<span id=\"lblCountry\">其他</span>", (await site.GetAsync(Dir + $"ContacterDetailInfo.aspx?contacterID={k}")).Html);
        var form = await site.GetAsync(Dir + $"ContacterManage.aspx?TabMenu=tabAdd&action=editinfo&contacterID={k}");
        // The edit form's country list preselects the stored value.
        Assert.Contains("<option selected=\"selected\" value=\"其他\">", form.Html);
        // Only the title is posted and no customer is picked again, yet the save succeeds and
        // keeps Country.
        var saved = await site.PostBackAsync(form.Html, Fields(("txtTitle", "女士")), "btnSave");
        Assert.Equal("更新联系人信息成功！", Message(saved));
        Assert.Equal(1, Count("select count(*) from HL_ClientContacter where ContacterID=@k and Title='女士' and Country='其他'", ("k", k)));
    }

    // ---- ServiceManage: services ------------------------------------------------------------------

    [Fact]
    public async Task ServiceIsLoggedForTheChosenCustomerAndContact()
    {
        var (site, uid, user) = SignedIn.Member(2);
        string client = Unique("服"), title = Unique("上门维修");
        int id = AddClient(uid, client);
        int contact = AddContact(id, uid, "秦戊");

        // The service names its customer by name in hfClientName and its contact by id in
        // hfContacterID.
        var page = await site.PostBackAsync(Dir + "ServiceManage.aspx?TabMenu=tabAdd&action=addinfo", Fields(("txtServiceTitle", title),
            ("hfClientName", client), ("hfContacterID", contact.ToString()), ("ddlServiceType", "293"), ("ddlServiceMode", "302"),
            ("txtServiceTime", "2026-01-10 14:00"), ("ddlTakeTime", "312"), ("txtServiceContent", "换了零件"), ("ddlServiceResult", "321"), ("txtRemark", "满意")), "btnSave");

        Assert.Equal("添加服务记录信息成功！", Message(page));
        // Both Processor and Inputer are set to the signed-in member.
        Assert.Equal(1, Count("select count(*) from HL_ClientServiceItem where ClientID=@c and ContacterID=@k and ServiceTitle=@t and ServiceType='293'"
            + " and ServiceMode='302' and ServiceTime='2026-01-10 14:00' and TakeTime='312' and ServiceContent='换了零件' and ServiceResult='321'"
            + " and Remark='满意' and Processor=@u and Inputer=@u", ("c", id), ("k", contact), ("t", title), ("u", user)));
        // A second service is posted with only a title, a customer and a time.
        var noResult = await site.PostBackAsync(Dir + "ServiceManage.aspx?TabMenu=tabAdd&action=addinfo", Fields(("txtServiceTitle", title + "2"),
            ("hfClientName", client), ("txtServiceTime", "2026-01-11")), "btnSave");
        Assert.Equal("添加服务记录信息成功！", Message(noResult));
        // A service with no result is saved with ServiceResult 'Result_no', and one with no
        // contact gets ContacterID 0.
        Assert.Equal(1, Count("select count(*) from HL_ClientServiceItem where ServiceTitle=@t and ServiceResult='Result_no' and ContacterID=0", ("t", title + "2")));
    }

    [Fact]
    public async Task ServicesAreListedFilteredViewedEditedAndDeleted()
    {
        var (site, uid, user) = SignedIn.Member(2);
        string client = Unique("服列");
        int id = AddClient(uid, client);
        int contact = AddContact(id, uid, "尤己");
        // Local helper that seeds a service and returns its ItemID. The value of when is inserted
        // into the SQL text rather than passed as a parameter, so it can be an expression such as
        // getdate() for the database to evaluate.
        int Add(string title, string type, string when) => Convert.ToInt32(Db.Scalar("insert into HL_ClientServiceItem(ClientID,ContacterID,ServiceTitle,ServiceType,"
            + $"ServiceMode,ServiceTime,ServiceResult,Inputer) values(@c,@k,@t,@y,'301',{when},'Result_no',@u) returning ItemID", ("c", id), ("k", contact), ("t", title), ("y", type), ("u", user)));
        // The old service lies 50 days back with type 291, and the recent one is from now with
        // type 292.
        int old = Add("旧服务", "291", "getdate()-interval '50 day'"), recent = Add("新服务", "292", "getdate()");
        string path = Dir + $"ServiceManage.aspx?TabMenu=tabMnage&KeHuName={client}";

        var list = await site.GetAsync(path);
        Assert.Contains("共 2 条记录", list.Html);
        Assert.Contains("电话服务", list.Html);
        // The ServiceTime filter with value 10 keeps only one of the two services.
        Assert.Contains("共 1 条记录", (await site.GetAsync(path + "&ServiceTime=10")).Html);
        // ServiceType=292 keeps only the recent service.
        var complaints = await site.GetAsync(path + "&ServiceType=292");
        Assert.Contains("新服务", complaints.Html);
        Assert.DoesNotContain("旧服务", complaints.Html);
        // Searching for a title that no row has gives zero records.
        Assert.Contains("共 0 条记录", (await site.PostBackAsync(list.Html, Fields(("txtSearchServiceTitle", "没有这个")), "SeachBut")).Html);
        var wrongRange = await site.GetAsync(Dir + "ServiceManage.aspx?TabMenu=tabMnage&BeginTime=2026-02-01&EndTime=2026-01-01");
        Assert.Equal("结束日期不能早于开始日期！", Message(wrongRange));

        var view = await site.PostBackAsync(list.Html, null, "gvManage$ctl02$lbtnCheck", "");   // newest first: recent
        // The recent service's type 292 is expected as 投诉, and its 'Result_no' as 未解决.
        Assert.Contains("投诉", view.Html);
        Assert.Contains("尤己", view.Html);
        Assert.Contains("未解决", view.Html);
        // The edit link on the same first row opens the recent service.
        var form = await site.PostBackAsync(list.Html, null, "gvManage$ctl02$lbtnEdit", "");
        Assert.Contains("修改服务记录", form.Html);
        var saved = await site.PostBackAsync(form.Html, Fields(("txtServiceTitle", "已回访"), ("ddlServiceResult", "321")), "btnSave");
        Assert.Equal("更新服务记录信息成功！", Message(saved));
        // The edit keeps the service under the same customer.
        Assert.Equal(1, Count("select count(*) from HL_ClientServiceItem where ItemID=@i and ServiceTitle='已回访' and ServiceResult='321' and ClientID=@c", ("i", recent), ("c", id)));

        // A freshly loaded list, whose first row is still the recent service.
        var one = await site.PostBackAsync((await site.GetAsync(path)).Html, null, "gvManage$ctl02$lbtnDel", "");
        Assert.Equal("删除成功！", Message(one));
        var none = await site.PostBackAsync(path, null, "btnMoreDelete");
        Assert.Equal("请选您要删除的信息", Message(none));
        // The old service is removed through the ticked ids, leaving the customer with no
        // services.
        var ticked = await site.PostBackAsync(path, Fields(("IdSelect", old.ToString())), "btnMoreDelete");
        Assert.Equal("批量信息删除成功！", Message(ticked));
        Assert.Equal(0, Count("select count(*) from HL_ClientServiceItem where ClientID=@c", ("c", id)));
    }
}
