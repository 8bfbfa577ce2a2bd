/*
 * Arranges sellers, shops, products, orders and cart rows directly in the database through Goods,
 * then drives the shop's pages as a browser would and checks both the HTML and the rows they
 * leave. Goods makes names unique with a per-run stamp and an atomic counter, and retries member
 * inserts whose UserID collides. It also pulls the message text and the alert() texts out of a
 * page. The buy, delivery and rating tests reuse its Seller, Product and Order rows.
 * BuyTests.OpenBuyPage and NewAddress give the path to a ready buy form. Three classes share the
 * GroupBuys collection, so xUnit runs them one after another.
 */
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Shoppers find and buy: the sellers, shops and products the tests arrange.</summary>
public static class Goods
{
    /// <summary>
    /// The last nine digits of the clock ticks, taken once per run and shared by every Unique name.
    /// </summary>
    static readonly string Stamp = DateTime.Now.Ticks.ToString()[^9..];
    /// <summary>
    /// Shared by all tests in the run, and only ever changed through Interlocked.
    /// </summary>
    static int seq;
    /// <summary>
    /// The atomic increment keeps names distinct when tests run in parallel. For example,
    /// Unique("D") gives "D", then nine stamp digits, then 1, then 2 on the next call.
    /// </summary>
    public static string Unique(string prefix) => prefix + Stamp + Interlocked.Increment(ref seq);

    /// <summary>
    /// Reads the first column of the first row as an int; also used for IDs and whole-number
    /// prices, points and balances.
    /// </summary>
    public static int Count(string sql, params (string, object)[] ps) => Convert.ToInt32(Db.Scalar(sql, ps));

    /// <summary>
    /// Runs the insert again when its new UserID was just taken: registration (PassportTests, run
    /// alongside) gives its member max(UserID)+1 itself, which the serial may hand out as well.
    /// </summary>
    static T NewUser<T>(Func<T> insert)
    {
        // SqlState 23505 is PostgreSQL's unique violation. The filter swallows it while i is 0 to
        // 4, so there are at most six tries. The sixth failure, or any other error, reaches the
        // caller.
        for (int i = 0; ; i++)
        {
            try { return insert(); }
            catch (Npgsql.PostgresException ex) when (ex.SqlState == "23505" && i < 5) { }
        }
    }

    /// <summary>A new member signed in on a new Site (SignedIn.Member, again if its UserID was taken).</summary>
    public static (Site site, int userId, string name) Member(int groupId = 1) => NewUser(() => SignedIn.Member(groupId));

    /// <summary>A member with his details (HL_UserInfo) and an open shop.</summary>
    public static (int userId, int shopId, string name) Seller(string set = "")
    {
        // The same unique name is used for the member, for the shop's name with a suffix, and for
        // ShopOwnerName.
        string name = Unique("卖家");
        // The password 'x' is what a later test puts in a cookie to act as this seller.
        int id = NewUser(() => Convert.ToInt32(Db.Scalar("insert into HL_User(UserName,Password) values(@n,'x') returning UserID", ("n", name))));
        // The seller's details row with a phone number; the product page shows sellers from these
        // rows.
        Db.Execute("insert into HL_UserInfo(UserID,MobilePhone,OICQ) values(@u,'13900001111','10001')", ("u", id));
        // The shop is created with the seller as its owner and a fixed province and city.
        int shop = Convert.ToInt32(Db.Scalar("insert into HLShop_Shop(ShopName,ShopOwnerID,ShopOwnerName,Province,City) values(@n,@u,@o,'江苏','南京') returning ShopID",
            ("n", name + "的店"), ("u", id), ("o", name)));
        // The member row points back at the new shop, so member and shop reference each other.
        Db.Execute("update HL_User set ShopID=@s where UserID=@u", ("s", shop), ("u", id));
        return (id, shop, name);
    }

    /// <summary>A product of the seller on sale for three days, 10 in stock, with a picture; `set` sets more columns.</summary>
    public static int Product((int userId, int shopId, string name) seller, string name, decimal price, int type = 1, string set = "")
    {
        // Stand and current price both start at the given price. Stock is 10 and the product ends
        // three days after the insert. It starts in ClassID 1, with both ProductStandard and
        // DeliverPayType '0'.
        int id = Convert.ToInt32(Db.Scalar("insert into HLShop_Product(ProductName,ProductType,StandPrice,CurrentPrice,Stocks,EndDate,SalerID,ShopID,ClassID,PUnit,DeliverPayType,ProductStandard) " +
            "values(@n,@t,@p,@p,10,getdate()+interval '3 day',@u,@s,1,'件','0','0') returning ProductID",
            ("n", name), ("t", type), ("p", price), ("u", seller.userId), ("s", seller.shopId)));
        // A picture row, so that the product has an image path of its own.
        Db.Execute("insert into HLShop_ProductImg(ProductID,SalerID,ImgPath1) values(@p,@u,'/UploadFile/p.jpg')", ("p", id), ("u", seller.userId));
        // set is raw SQL assignment text such as "Hits=4,IsHot=1". It runs after the insert, so it
        // can override any column above, EndDate or Stocks for example.
        if (set != "") Db.Execute($"update HLShop_Product set {set} where ProductID={id}");
        return id;
    }

    /// <summary>A finished order (Status 2) of the buyer for the product; its OrderFormNum comes back.</summary>
    public static string Order(int buyer, string buyerName, (int userId, int shopId, string name) seller, int productId, int status = 2, string set = "")
    {
        // Order numbers come from Unique("D"), so they are distinct within a run.
        string num = Unique("D");
        // The order's money is a fixed 10 whatever the product costs. Its status defaults to 2
        // (finished) and PayStatus is 1.
        int order = Convert.ToInt32(Db.Scalar("insert into HLShop_Order(OrderFormNum,UserID,BuyerName,SalerID,SalerName,ShopID,Status,PayStatus,MoneyGoods,MoneyTotal) " +
            "values(@n,@b,@bn,@s,@sn,@shop,@st,1,10,10) returning OrderFormID",
            ("n", num), ("b", buyer), ("bn", buyerName), ("s", seller.userId), ("sn", seller.name), ("shop", seller.shopId), ("st", status)));
        // The item is copied from the product row with a quantity of 2 and a subtotal of twice
        // StandPrice; a product at 99 gives 198. If productId matches no product, no item row is
        // written.
        Db.Execute("insert into HLShop_OrderItem(OrderFormID,OrderFormNum,ProductID,ProductName,SalerID,Quantity,StandPrice,TruePrice,SubTotal) " +
            "select @o,@n,ProductID,ProductName,SalerID,2,StandPrice,StandPrice,StandPrice*2 from HLShop_Product where ProductID=@p",
            ("o", order), ("n", num), ("p", productId));
        // Like Product's set, this runs after the insert and can override any order column, Status
        // included.
        if (set != "") Db.Execute($"update HLShop_Order set {set} where OrderFormID={order}");
        return num;
    }

    /// <summary>The text of the message page (WriteSuccessMsg / WriteErrMsg), or "".</summary>
    public static string Message(PageResult page) => Regex.Match(page.Html, "<p id=\"message\">(.*?)</p>", RegexOptions.Singleline).Groups[1].Value;

    /// <summary>The texts of the page's alert() calls.</summary>
    public static string Alerts(PageResult page) => string.Join("|", Regex.Matches(page.Html, @"alert\('((?:[^'\\]|\\.)*)'\)").Select(m => Regex.Unescape(m.Groups[1].Value)));

    /// <summary>
    /// Builds a form dictionary from name/value pairs. A repeated name makes ToDictionary throw,
    /// and a null value is allowed and used for checkboxes below.
    /// </summary>
    public static Dictionary<string, string> Fields(params (string name, string value)[] f) => f.ToDictionary(x => x.name, x => x.value);
}

/// <summary>The product page (/ShowProduct.aspx) and the product list (/ProductList.aspx).</summary>
[Collection("GroupBuys")]   // they add running group buys, which the group-buy lists count
public class ProductPageTests
{
    [Fact]
    public async Task ProductPageShowsThePriceSellerAndRatingsAndCountsTheVisit()
    {
        var seller = Goods.Seller();
        // The Attributes text holds pairs separated by '|', and each pair is rendered as its own
        // list item. Hits starts at 4, so the visit below can be counted.
        int id = Goods.Product(seller, Goods.Unique("好物"), 99, set: "Attributes='颜色:红|尺码:L',Hits=4");
        var (site, buyer, buyerName) = Goods.Member();
        string num = Goods.Order(buyer, buyerName, seller, id);
        // The buyer gets a details row of his own before his rating is shown.
        Db.Execute("insert into HL_UserInfo(UserID) values(@u)", ("u", buyer));
        // A good rating (CreditScore 1) from the buyer on his finished order gives the seller
        // credit 1 and a 100% good rate in the page's seller line.
        Db.Execute("insert into HLMall_Credit(OrderFormNum,ValuerName,ValuerID,ByValuerID,JustSBCredit,JustValuerCredit,CreditScore,Comment) values(@n,@b,@u,@s,0,1,1,'很好的东西')",
            ("n", num), ("b", buyerName), ("u", buyer), ("s", seller.userId));

        // The buyer's Site is signed in, so this one visit both raises Hits and records him with
        // the seller.
        var page = await site.GetAsync("/ShowProduct.aspx?productid=" + id);

        Assert.Contains("<strong nctype='goods_price'>99.00</strong>", page.Html);
        Assert.Contains("<li>颜色:红</li><li>尺码:L</li>", page.Html);
        Assert.Contains("卖家：" + seller.name + " 信用：1 好评率：100%", page.Html);
        Assert.Contains("很好的东西", page.Html);
        Assert.Contains(buyerName + "</span>", page.Html);
        // The figure 2 equals the quantity of the single order item.
        Assert.Contains("id=\"buytimes\">2<", page.Html);
        // The single page load raised Hits from 4 to 5.
        Assert.Equal(5, Goods.Count("select Hits from HLShop_Product where ProductID=@p", ("p", id)));
        // the visit makes the signed-in buyer one of the owner's customers
        Assert.Equal(1, Goods.Count("select VisitTimes from HL_Client where Owner=@o and ClientName=@n", ("o", seller.userId), ("n", buyerName)));
        // the comment filter: only bad ratings leaves the good one out
        Assert.DoesNotContain("很好的东西", (await site.GetAsync($"/ShowProduct.aspx?productid={id}&type=-1")).Html);
    }

    [Fact]
    public async Task PriceBlockFollowsTheKindOfProduct()
    {
        var seller = Goods.Seller();
        // Makes a product of the given kind at 100 with the extra columns. It loads its page on a
        // fresh Site, blocking on .Result, and returns the inner HTML of the price div.
        string Price(int type, string set) => Regex.Match(new Site().GetAsync("/ShowProduct.aspx?productid=" + Goods.Product(seller, Goods.Unique("类"), 100, type, set))
            .Result.Html, "<div class=\"price\">(.*?)</div>", RegexOptions.Singleline).Groups[1].Value;

        // Kind 2 shows the ImcrementPrice step of 5 as its bid increment.
        Assert.Contains("加价幅度：<strong nctype='goods_price'>5.00</strong>", Price(2, "ImcrementPrice=5"));
        // The comma-separated TeamName is paired in order with TeamNumber1/TeamPrice1 and
        // TeamNumber2/TeamPrice2.
        string tuan = Price(3, "TeamNum=2,TeamName='小团,大团',TeamNumber1=2,TeamPrice1=90,TeamNumber2=5,TeamPrice2=80");
        Assert.Contains("小团：</dt><dd><strong nctype='goods_price'  style='font-size:13px;'>￥90.00</strong><b>&nbsp;&nbsp;至少2件", tuan);
        Assert.Contains("大团：</dt><dd><strong nctype='goods_price'  style='font-size:13px;'>￥80.00", tuan);
        // Kind 4 shows 100.00, the StandPrice, as its promotion price, and not the CurrentPrice of
        // 120 set on it.
        Assert.Contains("促销价：</dt><dd><strong nctype='goods_price'>100.00", Price(4, "CurrentPrice=120"));
        // Kind 5 shows the points needed, NeedPresentExp 30, in place of a money price.
        Assert.Contains("换购积分：</dt><dd><strong nctype='goods_price'>30</strong>分", Price(5, "NeedPresentExp=30"));
    }

    [Fact]
    public async Task MissingExpiredAndOffSaleProductsAreNotShown()
    {
        var seller = Goods.Seller();
        var site = new Site();
        // A ProductID no test creates, so the page finds no row.
        Assert.Equal("没有找到相关数据！", Goods.Message(await site.GetAsync("/ShowProduct.aspx?productid=999999")));
        // Moving EndDate a day into the past expires a product that is otherwise on sale.
        int old = Goods.Product(seller, Goods.Unique("旧"), 1, set: "EndDate=getdate()-interval '1 day'");
        var expired = await site.GetAsync("/ShowProduct.aspx?productid=" + old);
        Assert.Equal("该商品已到期!", Goods.Message(expired));
        // The expired page links back to the product list.
        Assert.Contains("href=\"/ProductList.aspx\"", expired.Html);
        // Off sale (EnableSale 0) and not yet approved (IsApprove 0) each get their own message.
        int off = Goods.Product(seller, Goods.Unique("下"), 1, set: "EnableSale=0");
        Assert.Equal("该商品已下架，暂不能购买！", Goods.Message(await site.GetAsync("/ShowProduct.aspx?productid=" + off)));
        int waiting = Goods.Product(seller, Goods.Unique("审"), 1, set: "IsApprove=0");
        Assert.Equal("该商品还未通过审核！", Goods.Message(await site.GetAsync("/ShowProduct.aspx?productid=" + waiting)));
    }

    [Fact]
    public async Task BuyAndCartButtonsCarryTheQuantityAndSpecOn()
    {
        var seller = Goods.Seller();
        int id = Goods.Product(seller, Goods.Unique("按钮"), 20);
        var site = new Site();

        // The buy button redirects to Buy.aspx, with the posted quantity carried over as count.
        var buy = await site.PostBackAsync("/ShowProduct.aspx?productid=" + id, Goods.Fields(("quantity", "3")), "BuyImage");
        Assert.EndsWith($"/Buy.aspx?ProductID={id}&count=3", buy.Url.ToString());

        // GuiGeValue carries the spec the shopper chose.
        var cart = await site.PostBackAsync("/ShowProduct.aspx?productid=" + id, Goods.Fields(("quantity", "2"), ("GuiGeValue", "红,L")), "ShoppingCartImage");
        Assert.EndsWith($"/ShoppingCart.aspx?ProductID={id}&count=2", cart.Url.ToString());
        // The chosen spec is written to the product's own row, not to a cart row.
        Assert.Equal("红,L", Db.Scalar("select ShoppingCarGuige from HLShop_Product where ProductID=@p", ("p", id)));
    }

    [Fact]
    public async Task AskingTheSellerNeedsASignedInBuyerAShortTextAndTheCode()
    {
        var seller = Goods.Seller();
        int id = Goods.Product(seller, Goods.Unique("问"), 20);
        string path = "/ShowProduct.aspx?productid=" + id;

        // A guest sees a login prompt in place of the message form.
        Assert.Contains("请先<a href=\"Passport/Login.aspx\">登录</a>再留言", (await new Site().GetAsync(path)).Html);
        var (site, _, _) = Goods.Member();
        // The check code 0000 is refused, so the message is not stored.
        var wrong = await site.PostBackAsync(path, Goods.Fields(("Message_Content", "有货吗？"), ("CheckCode", "0000")), "btnSubmitMsg");
        Assert.Contains("<span id=\"err_tips\" class=\"err\">验证码错误！</span>", wrong.Html);
        // 401 characters is one past the 400 limit.
        var tooLong = await site.PostBackAsync(path, Goods.Fields(("Message_Content", new string('问', 401)), ("CheckCode", "0000")), "btnSubmitMsg");
        Assert.Contains("内容字数不能超过400！", tooLong.Html);
        // Neither refused post left a message row.
        Assert.Equal(0, Goods.Count("select count(*) from HLShop_Message where M_ProductID=@p", ("p", id)));
    }

    /// <summary>
    /// Every class made here has RootID 1000. A root gets depth 0 and path "0"; a child of class 57
    /// would get depth 1 and path "0,57".
    /// </summary>
    static int AddClass(string name, int parentId) => Convert.ToInt32(Db.Scalar(
        "insert into HLShop_Class(ClassName,ParentID,RootID,Depth,ParentPath) values(@n,@p,1000,@d,@pp) returning ClassID",
        ("n", name), ("p", parentId), ("d", parentId == 0 ? 0 : 1), ("pp", parentId == 0 ? "0" : "0," + parentId)));

    [Fact]
    public async Task ListTakesTheClassWithItsChildrenAndFiltersByPriceAndName()
    {
        var seller = Goods.Seller();
        // The child class sits under the new root, so listing the root has to take in the child's
        // goods as well.
        int root = AddClass(Goods.Unique("类"), 0), child = AddClass(Goods.Unique("子类"), root);
        string cheap = Goods.Unique("便宜货"), dear = Goods.Unique("贵货"), other = Goods.Unique("别类货");
        Goods.Product(seller, cheap, 5, set: "ClassID=" + child);
        Goods.Product(seller, dear, 50, set: "ClassID=" + root);
        Goods.Product(seller, other, 5, set: "ClassID=1");
        var site = new Site();

        // The root's list holds the dear product and, through the child class, the cheap one. The
        // product in ClassID 1 is left out.
        var all = await site.GetAsync("/ProductList.aspx?classid=" + root + "&viewtype=1&sorttype=3");
        Assert.True(all.Html.IndexOf(dear) > 0 && all.Html.IndexOf(dear) < all.Html.IndexOf(cheap));   // price, highest first
        Assert.DoesNotContain(other, all.Html);
        // Both goods fit on one page, which is shown as 1/1.
        Assert.Contains(">1/1<", all.Html);
        // The band 0|8 keeps the cheap product at 5 and drops the dear one at 50.
        var band = await site.GetAsync("/ProductList.aspx?classid=" + root + "&sellprice=0|8");
        Assert.Contains(cheap, band.Html);
        Assert.DoesNotContain(dear, band.Html);
        // page=x and sellprice=abc|def don't parse as numbers, yet the page still renders and the
        // name filter still applies.
        var named = await site.GetAsync("/ProductList.aspx?productname=" + Uri.EscapeDataString(dear) + "&page=x&sellprice=abc|def");
        Assert.Contains(dear, named.Html);
        Assert.DoesNotContain(cheap, named.Html);
    }

    [Fact]
    public async Task ListButtonsRebuildTheQueryString()
    {
        var site = new Site();
        // An empty upper price becomes int.MaxValue; for example BeginPrice 5 gives
        // sellprice=5|2147483647.
        var page = await site.PostBackAsync("/ProductList.aspx?classid=1", Goods.Fields(("BeginPrice", "5"), ("EndPrice", "")), "SubmitPrice");
        Assert.Contains("sellprice=5|" + int.MaxValue, Uri.UnescapeDataString(page.Url.Query));
        // The MiddlePrice button keeps the class and adds the fixed 8|30 band, and the ticked
        // NoFare box becomes nofare=1.
        page = await site.PostBackAsync("/ProductList.aspx?classid=1", Goods.Fields(("NoFare", "on")), "MiddlePrice", "");
        Assert.Contains("classid=1", page.Url.Query);
        Assert.Contains("nofare=1&sellprice=8|30", Uri.UnescapeDataString(page.Url.Query));
    }

    [Fact]
    public async Task PointsGoodsListShowsThePointsAndLeavesOtherGoodsOut()
    {
        var seller = Goods.Seller();
        string points = Goods.Unique("积分货"), money = Goods.Unique("现金货");
        Goods.Product(seller, points, 10, 5, "NeedPresentExp=88");
        Goods.Product(seller, money, 10);
        // The first four characters of the name are its three-character prefix plus the first
        // stamp digit, which narrows the search to goods with that prefix. showProType=5 limits
        // the list to points goods.
        var page = await new Site().GetAsync("/ProductList.aspx?showProType=5&productname=" + Uri.EscapeDataString(points[..4]));
        Assert.Contains(points, page.Html);
        Assert.Contains("换购积分：88分", page.Html);
        Assert.DoesNotContain(money, page.Html);
        Assert.Contains("<a href=\"ProductList.aspx\">积分兑换商品</a>", page.Html);
    }
}

/// <summary>The cart (/ShoppingCart.aspx).</summary>
public class CartTests
{
    /// <summary>
    /// Each row is priced at 12 with stock 10 and money 12 times the quantity. A non-empty set is
    /// used as the InputTime expression, for example "getdate()-interval '11 day'" to age a row.
    /// </summary>
    static int CartRow(int user, int product, int num = 1, string set = "") => Convert.ToInt32(Db.Scalar(
        "insert into HLShop_ShoppingCarts(userID,productID,productStocks,productPrice,buyproductNum,productMoney" + (set == "" ? "" : ",InputTime") + ") " +
        "values(@u,@p,10,12,@n,12*@n" + (set == "" ? "" : "," + set) + ") returning CartID", ("u", user), ("p", product), ("n", num)));

    /// <summary>The full name of a row's control (e.g. GridView1$ctl02$cb_select) for the row holding the cart row's ID.</summary>
    static string RowField(string html, int cartId, string id)
    {
        // Finds the hidden hfCartID input whose value is the cart row's ID and keeps its name
        // prefix; "GridView1$ctl02$hfCartID" gives "GridView1$ctl02$" plus the control id. With no
        // match the result is just "$" plus the id.
        string hidden = Regex.Match(html, "name=\"([^\"]*)\\$hfCartID\" value=\"" + cartId + "\"").Groups[1].Value;
        return hidden + "$" + id;
    }

    [Fact]
    public async Task CartButtonPutsTheProductInTheCartAndAgainRaisesItsQuantity()
    {
        var seller = Goods.Seller();
        string name = Goods.Unique("购物车货");
        int id = Goods.Product(seller, name, 12.5m);
        var (site, uid, _) = Goods.Member();

        // The first press adds one row with 2 at 12.5 and money 25, and redirects to the cart
        // showing the product.
        var cart = await site.PostBackAsync("/ShowProduct.aspx?productid=" + id, Goods.Fields(("quantity", "2")), "ShoppingCartImage");
        Assert.Contains(name, cart.Html);
        Assert.Equal(1, Goods.Count("select count(*) from HLShop_ShoppingCarts where userID=@u and productID=@p and buyproductNum=2 and productPrice=12.5 and productMoney=25", ("u", uid), ("p", id)));
        // A second press for the same product adds 3 to the existing row (2 + 3 = 5) rather than
        // making a second row.
        await site.PostBackAsync("/ShowProduct.aspx?productid=" + id, Goods.Fields(("quantity", "3")), "ShoppingCartImage");
        Assert.Equal(5, Goods.Count("select buyproductNum from HLShop_ShoppingCarts where userID=@u and productID=@p", ("u", uid), ("p", id)));
    }

    [Fact]
    public async Task CartDropsGoodsNoLongerOnSaleAndRowsOlderThanTenDays()
    {
        var seller = Goods.Seller();
        var (site, uid, _) = Goods.Member();
        int good = CartRow(uid, Goods.Product(seller, Goods.Unique("在售"), 12));
        CartRow(uid, Goods.Product(seller, Goods.Unique("下架"), 12, set: "EnableSale=0"));
        CartRow(uid, Goods.Product(seller, Goods.Unique("无货"), 12, set: "Stocks=0"));
        CartRow(uid, Goods.Product(seller, Goods.Unique("过期"), 12, set: "EndDate=getdate()-interval '1 hour'"));
        // This row's InputTime is eleven days back, past the ten-day limit in the test name.
        CartRow(uid, Goods.Product(seller, Goods.Unique("久放"), 12), set: "getdate()-interval '11 day'");

        // Only opening the cart is needed for the four other rows to be removed.
        await site.GetAsync("/ShoppingCart.aspx");

        // Exactly one row is left, and it is the one for the product still on sale.
        Assert.Equal(good, Goods.Count("select CartID from HLShop_ShoppingCarts where userID=@u", ("u", uid)));
    }

    [Fact]
    public async Task CartTakesOnlyGoodsTheMemberCanBuy()
    {
        var seller = Goods.Seller();
        int id = Goods.Product(seller, Goods.Unique("检查"), 12);
        // A guest is stopped before any product check.
        Assert.Equal("请先登录！", Goods.Message(await new Site().GetAsync("/ShoppingCart.aspx?ProductID=" + id)));
        var (site, uid, _) = Goods.Member();
        // EnableSingleSell 0 gets the same off-sale message as EnableSale 0 on the product page.
        Assert.Equal("该商品已下架，暂不能购买！", Goods.Message(await site.GetAsync("/ShoppingCart.aspx?ProductID=" + Goods.Product(seller, Goods.Unique("下"), 1, set: "EnableSingleSell=0"))));
        Assert.Equal("该商品库存不足，暂不能购买！", Goods.Message(await site.GetAsync("/ShoppingCart.aspx?ProductID=" + Goods.Product(seller, Goods.Unique("缺"), 1, set: "Stocks=0"))));
        Assert.Equal("该商品还没有开始销售！", Goods.Message(await site.GetAsync("/ShoppingCart.aspx?ProductID=" + Goods.Product(seller, Goods.Unique("未"), 1, set: "BeginDate=getdate()+interval '1 day'"))));
        // Moving the product to the member himself makes it his own goods.
        Db.Execute("update HLShop_Product set SalerID=@u where ProductID=@p", ("u", uid), ("p", id));
        Assert.Equal("不能购买自己的商品！", Goods.Message(await site.GetAsync("/ShoppingCart.aspx?ProductID=" + id)));
        // None of the refused products reached the member's cart.
        Assert.Equal(0, Goods.Count("select count(*) from HLShop_ShoppingCarts where userID=@u", ("u", uid)));

        // a product goes in at its own price, not at that of the product put in before it
        int cheap = Goods.Product(seller, Goods.Unique("廉"), 1), dear = Goods.Product(seller, Goods.Unique("贵"), 99);
        // The cheap product goes in first through the product page, and the dear one then comes in
        // through the cart's query string.
        await site.PostBackAsync("/ShowProduct.aspx?productid=" + cheap, null, "ShoppingCartImage");
        await site.GetAsync("/ShoppingCart.aspx?ProductID=" + dear);
        // The dear row holds 99, its own price, and not the cheap product's 1.
        Assert.Equal(99, Goods.Count("select productPrice from HLShop_ShoppingCarts where userID=@u and productID=@p", ("u", uid), ("p", dear)));
    }

    [Fact]
    public async Task CartButtonsChangeQuantitiesDeleteTickedRowsAndGoOnToDelivery()
    {
        var seller = Goods.Seller();
        var (site, uid, _) = Goods.Member();
        int keep = CartRow(uid, Goods.Product(seller, Goods.Unique("留"), 12)), drop = CartRow(uid, Goods.Product(seller, Goods.Unique("删"), 12));
        var page = await site.GetAsync("/ShoppingCart.aspx");

        // Quantity 4 at 12 gives money 48.
        page = await site.PostBackAsync(page.Html, Goods.Fields((RowField(page.Html, keep, "txt_productNum"), "4")), "btn_changeNum");
        Assert.Equal(48, Goods.Count("select productMoney from HLShop_ShoppingCarts where CartID=@c and buyproductNum=4", ("c", keep)));
        // keep's checkbox is posted as null, while the drop row's box goes as the page holds it;
        // afterwards only keep is left.
        page = await site.PostBackAsync(page.Html, Goods.Fields((RowField(page.Html, keep, "cb_select"), null)), "btn_delete");
        Assert.Equal(keep, Goods.Count("select CartID from HLShop_ShoppingCarts where userID=@u", ("u", uid)));
        // With keep's box posted as null again, the next step has no row to take and refuses.
        var none = await site.PostBackAsync(page.Html, Goods.Fields((RowField(page.Html, keep, "cb_select"), null)), "btn_next");
        Assert.Equal("未选中购物车中的商品项，请您选择要购买的商品项！", Goods.Message(none));
        // Posted as the page holds it, the next step takes keep's row to the delivery page.
        var next = await site.PostBackAsync(page.Html, null, "btn_next");
        Assert.EndsWith("/setSendAndPayment.aspx?shopcartID=" + keep, next.Url.ToString());
        // Going on shopping leads to the market product list.
        var more = await site.PostBackAsync(page.Html, null, "btn_buyagain");
        Assert.EndsWith("/ProductList.aspx?Type=market", more.Url.ToString());
    }
}

/// <summary>Buying one product (/Buy.aspx).</summary>
[Collection("GroupBuys")]   // they add running group buys, which the group-buy lists count
public class BuyTests
{
    /// <summary>The buy page for the product as the member reaches it from the product page, with the province chosen (its cities then load).</summary>
    internal static async Task<PageResult> OpenBuyPage(Site site, int productId, int count, string province = "江苏省")
    {
        // The product page is loaded first because the buy postback is made from site.Last's HTML.
        await site.GetAsync("/ShowProduct.aspx?productid=" + productId);
        // The quantity is posted through the product page's buy button, which lands on Buy.aspx.
        var page = await site.PostBackAsync(site.Last.Html, Goods.Fields(("quantity", count.ToString())), "BuyImage");
        // Posting back the province list loads that province's cities; NewAddress's ddlCity value
        // needs that list to be in the form.
        return await site.PostBackAsync(page.Html, Goods.Fields(("ddlProvince", province)), "ddlProvince", "");
    }

    /// <summary>
    /// A complete delivery form. Callers override single fields by copying it into a new
    /// Dictionary.
    /// </summary>
    internal static Dictionary<string, string> NewAddress(string name = "张三", string city = "南京市") => Goods.Fields(("ContacterName", name), ("ddlCity", city),
        ("Address", "中山路1号"), ("zipCode", "210000"), ("mobilePhone", "13700001111"), ("Email", "zs@example.com"), ("Remark", "请尽快发货"));

    [Fact]
    public async Task MemberOrdersAFixedPriceProductWithANewAddress()
    {
        var seller = Goods.Seller();
        int id = Goods.Product(seller, Goods.Unique("买"), 30);
        var (site, uid, name) = Goods.Member();
        var page = await OpenBuyPage(site, id, 2);

        // ImageButton1 submits the order.
        var done = await site.PostBackAsync(page.Html, NewAddress(), "ImageButton1");

        Assert.Equal("下单成功！请尽快付款。", Goods.Message(done));
        string num = Db.Scalar("select OrderFormNum from HLShop_Order where UserID=@u", ("u", uid)).ToString();
        Assert.Contains("/Member/Index.aspx?mainurl=Shop_BuyOrder.aspx?OrderFormNum=" + num, done.Html);
        // Worked through: 2 × 30 gives 60 for both the goods and the total, so no freight is
        // added. The new order has Status 0 and TradeType 1.
        Assert.Equal(1, Goods.Count("select count(*) from HLShop_Order where OrderFormNum=@n and SalerID=@s and ShopID=@shop and BuyerName=@b and TradeType=1 " +
            "and MoneyGoods=60 and MoneyTotal=60 and ContacterName='张三' and Province='江苏省' and City='南京市' and Address='中山路1号' and Mobile='13700001111' and Remark='请尽快发货' and Status=0",
            ("n", num), ("s", seller.userId), ("shop", seller.shopId), ("b", name)));
        Assert.Equal(1, Goods.Count("select count(*) from HLShop_OrderItem where OrderFormNum=@n and ProductID=@p and Quantity=2 and TruePrice=30 and SubTotal=60", ("n", num), ("p", id)));
        // the buyer became one of the seller's customers
        Assert.Equal(1, Goods.Count("select count(*) from HL_Client where Owner=@o and ClientName=@n and LastRelationTime is not null", ("o", seller.userId), ("n", name)));
    }

    [Fact]
    public async Task GoodsPublishedWithTheSellerBearingTheFreightAreBoughtWithFreightZero()
    {
        var s = Selling.Seller();   // no freight template: the page's default 卖家承担运费 stays chosen
        string name = Goods.Unique("包邮");
        // The product is published through the seller's own page with no freight settings, under a
        // class from PublishProductTests.
        var published = await s.site.PostBackAsync("/SaleProduct.aspx", Goods.Fields(("ClassID", PublishProductTests.Class().ToString()), ("ProductName", name),
            ("TxtPuint", "件"), ("ProductStock", "5"), ("StandPrice", "20")), "Button_Submit");
        Assert.StartsWith("成功发布产品！", Goods.Message(published));
        // The unique name is the only way here to find the new ProductID.
        int id = Goods.Count("select ProductID from HLShop_Product where ProductName=@n", ("n", name));
        var (site, uid, _) = Goods.Member();

        // The buy page is opened for one item and submitted with the default address.
        var done = await site.PostBackAsync((await OpenBuyPage(site, id, 1)).Html, NewAddress(), "ImageButton1");
        Assert.Equal("下单成功！请尽快付款。", Goods.Message(done));
        // One item at 20 gives a total of 20 with freight 0.
        Assert.Equal(1, Goods.Count("select count(*) from HLShop_Order where UserID=@u and Deliver_TotalPrice=0 and MoneyTotal=20", ("u", uid)));
        // an edit keeps the product buyable
        Assert.Equal("商品修改成功！", Goods.Message(await s.site.PostBackAsync("/EditProduct.aspx?ProductID=" + id, Goods.Fields(), "Button_Submit")));
        // DeliverType is still "0" after the edit.
        Assert.Equal("0", Selling.Cell("select DeliverType from HLShop_Product where ProductID=@p", ("p", id)));
    }

    [Fact]
    public async Task BuyingChecksTheBuyerTheProductAndTheForm()
    {
        var seller = Goods.Seller();
        int id = Goods.Product(seller, Goods.Unique("查"), 30);
        // A guest is sent to the login page with the buy page as ComeUrl.
        var guest = await new Site().GetAsync($"/Buy.aspx?ProductID={id}&count=1");
        Assert.Equal("请先登录！", Goods.Message(guest));
        Assert.Contains("Passport/Login.aspx?ComeUrl=", guest.Html);
        var (site, uid, _) = Goods.Member();
        Assert.Equal("该商品已下架，暂不能购买！", Goods.Message(await site.GetAsync("/Buy.aspx?ProductID=" + Goods.Product(seller, Goods.Unique("下"), 1, set: "EnableSale=0"))));
        Assert.Equal("该商品不在销售时间内！", Goods.Message(await site.GetAsync("/Buy.aspx?ProductID=" + Goods.Product(seller, Goods.Unique("未"), 1, set: "BeginDate=getdate()+interval '1 day'"))));
        // The tuple gives the product the member himself as seller and shop 0.
        Assert.Equal("不能购买自己的商品！", Goods.Message(await site.GetAsync("/Buy.aspx?ProductID=" + Goods.Product((uid, 0, ""), Goods.Unique("自"), 1))));

        // 11 is one more than the 10 in stock from Goods.Product.
        var page = await OpenBuyPage(site, id, 11);
        Assert.Equal("购买数量超过了库存！", Goods.Message(await site.PostBackAsync(page.Html, NewAddress(), "ImageButton1")));
        // The posted Amount field overrides the page's quantity, and 0 is refused.
        Assert.Equal("购买数量必须大于0！", Goods.Message(await site.PostBackAsync(page.Html, new Dictionary<string, string>(NewAddress()) { ["Amount"] = "0" }, "ImageButton1")));
        // An empty contact name is refused before any order is written.
        Assert.Equal("请填写收货人和收货地址！", Goods.Message(await site.PostBackAsync(page.Html, new Dictionary<string, string>(NewAddress()) { ["ContacterName"] = "" }, "ImageButton1")));
        // None of the refused submits created an order.
        Assert.Equal(0, Goods.Count("select count(*) from HLShop_Order where UserID=@u", ("u", uid)));
    }

    [Fact]
    public async Task BuyerSavesAddressesNeedingAPhoneAndBuysWithOne()
    {
        var seller = Goods.Seller();
        int id = Goods.Product(seller, Goods.Unique("址"), 30);
        var (site, uid, _) = Goods.Member();
        var page = await OpenBuyPage(site, id, 1);

        // With the mobile number empty and no other phone sent, an alert is shown and no address
        // row is written.
        var noPhone = await site.PostBackAsync(page.Html, new Dictionary<string, string>(NewAddress()) { ["mobilePhone"] = "" }, "CmdNewAddress");
        Assert.Contains("手机号码和电话号码至少填写一个！", Goods.Alerts(noPhone));
        Assert.Equal(0, Goods.Count("select count(*) from HLShop_Address where UserID=@u", ("u", uid)));
        // The saved address is written with the new name and the form's city and mobile.
        var saved = await site.PostBackAsync(page.Html, NewAddress("李四"), "CmdNewAddress");
        int address = Goods.Count("select AddressID from HLShop_Address where UserID=@u and UserName='李四' and City='南京市' and MobilePhone='13700001111'", ("u", uid));
        // The returned page shows the new address's radio button already checked.
        Assert.Contains("value=\"" + address + "\" checked=\"checked\"", saved.Html);

        // Submitted with only an empty remark, the order takes the name and street of the checked
        // saved address.
        var done = await site.PostBackAsync(saved.Html, Goods.Fields(("Remark", "")), "ImageButton1");
        Assert.Equal("下单成功！请尽快付款。", Goods.Message(done));
        Assert.Equal(1, Goods.Count("select count(*) from HLShop_Order where UserID=@u and ContacterName='李四' and Address='中山路1号'", ("u", uid)));
        // One saved address plus nine inserted makes ten.
        for (int i = 0; i < 9; i++) Db.Execute("insert into HLShop_Address(UserID,UserName) values(@u,'满')", ("u", uid));
        // Opens the new-address form on a fresh buy page; the second postback below tries to save
        // an eleventh address.
        await site.PostBackAsync((await OpenBuyPage(site, id, 1)).Html, NewAddress("王五"), "imgbtnNewAddAddress");
        await site.PostBackAsync(site.Last.Html, NewAddress("王五"), "CmdNewAddress");
        // The count stays at ten, so the eleventh was not saved.
        Assert.Equal(10, Goods.Count("select count(*) from HLShop_Address where UserID=@u", ("u", uid)));
    }

    [Fact]
    public async Task AnAuctionBidMustBeatThePriceAndTheLeaderCannotBidAgain()
    {
        var seller = Goods.Seller();
        // Kind 2 starts at 50 and rises in steps of 5.
        int id = Goods.Product(seller, Goods.Unique("拍"), 50, 2, "AuctionStartPrice=50,ImcrementPrice=5,CurrentPrice=50");
        var (site, uid, _) = Goods.Member();
        var page = await OpenBuyPage(site, id, 1);
        // The page asks for at least the current price plus one step: 50 + 5 = 55.
        Assert.Contains("id=\"AuctionCurrentPrice\">55", page.Html);

        // 52 is below the 55 minimum.
        Assert.Equal("您的出价太低！", Goods.Message(await site.PostBackAsync(page.Html, new Dictionary<string, string>(NewAddress()) { ["AuctionEndPrice"] = "52" }, "ImageButton1")));
        // Worked through: from 72, (72 - 50) / 5 = 4.4, which gives four whole steps and a highest
        // of 70.
        var bid = await site.PostBackAsync(page.Html, new Dictionary<string, string>(NewAddress()) { ["AuctionEndPrice"] = "72" }, "ImageButton1");
        Assert.Equal("出价成功，您是当前的领先者！", Goods.Message(bid));
        // the bid stands at the start price plus one step, 70 being his highest (whole steps only)
        Assert.Equal(1, Goods.Count("select count(*) from HLShop_Order where UserID=@u and TradeType=2 and Status=1 and AuctionEndPrice=70", ("u", uid)));
        // The product's CurrentPrice also moves to 55.
        Assert.Equal(55, Goods.Count("select CurrentPrice from HLShop_Product where ProductID=@p", ("p", id)));
        // Reopening the buy page as the current leader, any new bid is refused.
        var again = await OpenBuyPage(site, id, 1);
        Assert.Equal("您已经是领先者，不用再出价！", Goods.Message(await site.PostBackAsync(again.Html, new Dictionary<string, string>(NewAddress()) { ["AuctionEndPrice"] = "90" }, "ImageButton1")));
    }

    [Fact]
    public async Task AGroupBuyNeedsATierAndCountsTheBuyers()
    {
        var seller = Goods.Seller();
        // Kind 3 with two tiers: 2 or more at 90, 5 or more at 80.
        int id = Goods.Product(seller, Goods.Unique("团"), 100, 3, "TeamNum=2,TeamName='小团,大团',TeamNumber1=2,TeamPrice1=90,TeamNumber2=5,TeamPrice2=80");
        var (site, uid, _) = Goods.Member();
        var page = await OpenBuyPage(site, id, 1);
        // The page offers a radio for tier 2.
        Assert.Contains("name=\"TeamBuyLeavel\" value=\"2\"", page.Html);

        // otherChoice 1 without a tier is refused.
        var noTier = await site.PostBackAsync(page.Html, new Dictionary<string, string>(NewAddress()) { ["otherChoice"] = "1" }, "ImageButton1");
        Assert.Equal("请选择团购时的巴士价项！", Goods.Message(noTier));
        // Tier 1 for one item gives goods of 90.
        var joined = await site.PostBackAsync(page.Html, new Dictionary<string, string>(NewAddress()) { ["otherChoice"] = "1", ["TeamBuyLeavel"] = "1" }, "ImageButton1");
        Assert.Equal("参团成功！", Goods.Message(joined));
        Assert.Equal(1, Goods.Count("select count(*) from HLShop_Order where UserID=@u and TradeType=3 and TeamBuyLeavel=1 and MoneyGoods=90", ("u", uid)));
        // The product's tier-1 counter and the TeamRecords row both count this one buyer.
        Assert.Equal(1, Goods.Count("select TeamCurrentNumber1 from HLShop_Product where ProductID=@p", ("p", id)));
        Assert.Equal(1, Goods.Count("select TeamNum1 from HLShop_TeamRecords where ProductID=@p", ("p", id)));
    }

    [Fact]
    public async Task SeckillAndPointsGoodsCutTheStockAndArePaidInPointsOnce()
    {
        var seller = Goods.Seller();
        // Kind 4 at 9 starts with stock 10, so one order leaves 9.
        int kill = Goods.Product(seller, Goods.Unique("秒"), 9, 4);
        var (site, uid, name) = Goods.Member();
        Assert.Equal("下单成功！请尽快付款。", Goods.Message(await site.PostBackAsync((await OpenBuyPage(site, kill, 1)).Html, NewAddress(), "ImageButton1")));
        Assert.Equal(9, Goods.Count("select Stocks from HLShop_Product where ProductID=@p", ("p", kill)));
        // A second seckill order from the same member is refused.
        Assert.Equal("秒杀商品不能重复购买！", Goods.Message(await site.PostBackAsync((await OpenBuyPage(site, kill, 1)).Html, NewAddress(), "ImageButton1")));

        // Kind 5 needs 40 points per item.
        int points = Goods.Product(seller, Goods.Unique("换"), 5, 5, "NeedPresentExp=40");
        await site.GetAsync("/ShowProduct.aspx?productid=" + points);
        // The member has 0 points: short by 40 - 0 = 40.
        var poor = await site.GetAsync($"/Buy.aspx?ProductID={points}&count=1");
        Assert.Equal("您的积分不足!您当前的积分为0，所需积分是40，还差40积分!", Goods.Message(poor));
        Db.Execute("update HL_User set UserEP=100 where UserID=@u", ("u", uid));
        // count=2 needs 80 points. The province is chosen so that the address form can be
        // submitted.
        var page = await site.PostBackAsync((await site.GetAsync($"/Buy.aspx?ProductID={points}&count=2")).Html, Goods.Fields(("ddlProvince", "江苏省")), "ddlProvince", "");
        // a quantity raised on the form past the points is refused
        Assert.Equal("您的积分不足!您当前的积分为100，所需积分是120，还差20积分!",
            Goods.Message(await site.PostBackAsync(page.Html, new Dictionary<string, string>(NewAddress()) { ["Amount"] = "3" }, "ImageButton1")));
        // Worked through: 2 × 40 = 80 points move, so the buyer goes from 100 to 20, the seller
        // ends at 80, and stock drops from 10 to 8.
        Assert.Equal("下单成功！请尽快付款。", Goods.Message(await site.PostBackAsync(page.Html, NewAddress(), "ImageButton1")));
        Assert.Equal(20, Goods.Count("select UserEP from HL_User where UserID=@u", ("u", uid)));
        Assert.Equal(80, Goods.Count("select UserEP from HL_User where UserID=@u", ("u", seller.userId)));
        Assert.Equal(8, Goods.Count("select Stocks from HLShop_Product where ProductID=@p", ("p", points)));
    }

    [Fact]
    public async Task AGroupBuyDepositIsFrozenFromTheBalanceAndNeedsEnough()
    {
        var seller = Goods.Seller();
        // One tier at 90 for 2 or more items, with a deposit rate of 10.
        int id = Goods.Product(seller, Goods.Unique("定"), 100, 3, "TeamNum=1,TeamName='一团',TeamNumber1=2,TeamPrice1=90,TempSubScriptionRate=10");
        var (site, uid, _) = Goods.Member();
        var page = await OpenBuyPage(site, id, 2);
        // The member's balance cannot cover the deposit, so he cannot join.
        Assert.Equal("您的帐户余额不足，请先充值！", Goods.Message(await site.PostBackAsync(page.Html, NewAddress(), "ImageButton1")));
        Db.Execute("update HL_User set Balance=50 where UserID=@u", ("u", uid));
        // The buy page is reopened after the balance is raised to 50.
        page = await OpenBuyPage(site, id, 2);
        Assert.Equal("参团成功！", Goods.Message(await site.PostBackAsync(page.Html, NewAddress(), "ImageButton1")));
        // 10% of 2 x 90 leaves the balance and is frozen
        Assert.Equal(1, Goods.Count("select count(*) from HL_User where UserID=@u and Balance=32 and FreezeMoney=18", ("u", uid)));
        // Worked through: 50 - 18 leaves a balance of 32. The order records the 18 received, with
        // PayStatus 2.
        Assert.Equal(1, Goods.Count("select count(*) from HLShop_Order where UserID=@u and MoneyReceipt=18 and PayStatus=2", ("u", uid)));
    }

    [Fact]
    public async Task ACouponLowersTheOrderAndTheBuyerIsToldBySiteMessageMailAndText()
    {
        var seller = Goods.Seller();
        Db.Execute("update HL_User set GroupID=2 where UserID=@u", ("u", seller.userId));
        int id = Goods.Product(seller, Goods.Unique("券"), 30);
        var (site, uid, name) = Goods.Member();
        // "139" plus the last eight characters of a unique name, which are digits, so each run
        // gets a different mobile number.
        string mobile = "139" + Goods.Unique("")[^8..];
        Db.Execute("insert into HL_UserInfo(UserID,MobilePhone) values(@u,@m)", ("u", uid), ("m", mobile));
        // The coupon takes 5 off once 20 is spent. It belongs to the seller and is valid for one
        // more day.
        int coupon = Convert.ToInt32(Db.Scalar("insert into HLShop_Coupon(CouponName,CouponParvalue,NeedsMoney,SalerID,EndDate) values('满减',5,20,@s,getdate()+interval '1 day') returning CouponID", ("s", seller.userId)));
        string couponNum = Goods.Unique("Q");
        // The coupon item is tied to the buyer by his user name.
        int item = Convert.ToInt32(Db.Scalar("insert into HLShop_CouponItem(CouponID,CouponNum,UserName) values(@c,@n,@u) returning CouponItemID", ("c", coupon), ("n", couponNum), ("u", name)));
        var page = await OpenBuyPage(site, id, 1);
        // The coupon list shows the number with its face value.
        Assert.Contains(couponNum + " -- 5.00", page.Html);

        var done = await site.PostBackAsync(page.Html, new Dictionary<string, string>(NewAddress()) { ["ddlCoupon"] = item.ToString() }, "ImageButton1");

        Assert.Equal("下单成功！请尽快付款。", Goods.Message(done));
        // 30 - 5 leaves a total of 25, and the order records the coupon item.
        int order = Goods.Count("select OrderFormID from HLShop_Order where UserID=@u and MoneyGoods=30 and MoneyTotal=25 and CouponItemID=@i", ("u", uid), ("i", item));
        // The coupon item records the order it was used on, and all three notice flags are set.
        Assert.Equal(1, Goods.Count("select count(*) from HLShop_CouponItem where CouponItemID=@i and UseOrderID=@o and MessageStatus=1 and EmailStatus=1 and MobileStatus=1", ("i", item), ("o", order)));
        Assert.Equal(1, Goods.Count("select count(*) from HL_Message where Receiver=@b and Sender=@s and Title='使用优惠券通知' and Content like '%'||@n||'%'", ("b", name), ("s", seller.name), ("n", couponNum)));
        // The mail goes to the buyer's name at localhost; MAIL_DIR is read as a Maildir whose new
        // subfolder holds undelivered messages.
        Assert.Contains(Directory.GetFiles(Environment.GetEnvironmentVariable("MAIL_DIR") + "/new"), f => File.ReadAllText(f).Contains(name + "@localhost"));
        // The text-message log must hold a line with the buyer's mobile number.
        Assert.Contains(File.ReadAllLines(Environment.GetEnvironmentVariable("SMS_LOG")), l => l.Contains(mobile));
    }
}

/// <summary>Choosing, per shop, how the cart's goods are sent and paid (/setSendAndPayment.aspx with its PayMent and productGV controls).</summary>
public class DeliveryChoiceTests
{
    /// <summary>
    /// One delivery method with a default of 10 plus 5 per extra item. The listed provinces pay 20
    /// plus 8 per extra item instead.
    /// </summary>
    const string Araa = "<root><project><deliver name=\"平邮\" default=\"10\" defIncrement=\"5\"><item><area>北京市,天津市</area><price>20</price><increment>8</increment></item></deliver></project></root>";

    /// <summary>A seller whose product is sent at the buyer's cost by a freight template, in the member's cart (2 of them at 15).</summary>
    static (int cart, int product, int shop, int template) CartOfFreightGoods(int uid)
    {
        // Makes a seller whose product is sent at the buyer's cost with the template above. It
        // gives the seller one pay type and puts 2 of the product at 15 (money 30) in the member's
        // cart.
        var seller = Goods.Seller();
        int template = Convert.ToInt32(Db.Scalar("insert into HLShop_DeliverType(UserID,TypeName,DeliverAraa) values(@u,'运费模板',@a) returning TypeID", ("u", seller.userId), ("a", Araa)));
        // DeliverPayType '1' with DeliverType holding the template's ID ties the product's freight
        // to the template.
        int product = Goods.Product(seller, Goods.Unique("运"), 15, set: $"DeliverPayType='1',DeliverType='{template}'");
        // The seller's pay type is the one the delivery page lists.
        Db.Execute("insert into HLShop_PayType(UserID,TypeName,PayType) values(@u,'银行汇款',2)", ("u", seller.userId));
        int cart = Convert.ToInt32(Db.Scalar("insert into HLShop_ShoppingCarts(userID,productID,productPrice,buyproductNum,productMoney) values(@u,@p,15,2,30) returning CartID",
            ("u", uid), ("p", product)));
        return (cart, product, seller.shopId, template);
    }

    /// <summary>
    /// The province is stored as the city as well, so the address matches the template's province
    /// list.
    /// </summary>
    static int SavedAddress(int uid, string province) => Convert.ToInt32(Db.Scalar(
        "insert into HLShop_Address(UserID,UserName,Province,City,Address,MobilePhone) values(@u,'赵六',@p,@p,'长安街1号','13600001111') returning AddressID", ("u", uid), ("p", province)));

    [Fact]
    public async Task MemberChoosesTheFreightForHisAddressAndGoesOnToSubmitTheOrder()
    {
        var (site, uid, _) = Goods.Member();
        var c = CartOfFreightGoods(uid);
        int address = SavedAddress(uid, "北京市");

        // The cart row shows a price of 15, a quantity of 2 and 30 in total.
        var page = await site.GetAsync("/setSendAndPayment.aspx?shopcartID=" + c.cart);
        Assert.Contains(">15.00</td><td>2</td><td>30.00</td>", page.Html);
        Assert.Contains("银行汇款", page.Html);
        // the freight for the address's province is chosen
        Assert.Matches("checked=\"checked\" /><label[^>]*>平邮（北京市,天津市）：20元，每多一件加8元", page.Html);

        // With the defaults the page chose, the next step takes this shop, template, address and
        // cart row.
        var next = await site.PostBackAsync(page.Html, null, "btn_next");
        // Parameters are joined by "&&". The product, count and price each carry a trailing "|",
        // and the price keeps two decimals.
        Assert.EndsWith($"/ShopCartOrderSumbit.aspx?shopID={c.shop}&&deliverType={c.template}&&address={address}&&productID={c.product}|&&productNum=2|&&productPrice=15.00|&&shopcartID={c.cart}",
            Uri.UnescapeDataString(next.Url.ToString()));
    }

    [Fact]
    public async Task ThePageNeedsASignedInMemberHisOwnCartRowsAndAnAddress()
    {
        // A guest is stopped before the cart rows are looked at.
        Assert.Equal("请先登录！", Goods.Message(await new Site().GetAsync("/setSendAndPayment.aspx?shopcartID=1")));
        var (site, uid, _) = Goods.Member();
        // A non-numeric shopcartID finds no rows, and the page sends the member back to the cart.
        var empty = await site.GetAsync("/setSendAndPayment.aspx?shopcartID=x");
        Assert.Contains("alert('请检查购物车中有无商品！');window.location.href='ShoppingCart.aspx';", empty.Html);
        var (other, otherId, _) = Goods.Member();
        var c = CartOfFreightGoods(otherId);
        // Another member's cart row shows 0 in Label2, so it is not taken as his.
        Assert.Contains("id=\"Label2\">0<", (await site.GetAsync("/setSendAndPayment.aspx?shopcartID=" + c.cart)).Html);

        var own = CartOfFreightGoods(uid);
        var page = await site.GetAsync("/setSendAndPayment.aspx?shopcartID=" + own.cart);
        // With no saved address, the next step is refused.
        Assert.Equal("请认真填写各项信息", Goods.Message(await site.PostBackAsync(page.Html, null, "btn_next")));
    }

    [Fact]
    public async Task AnAddressAddedOnThePageIsSavedUpToTen()
    {
        var (site, uid, _) = Goods.Member();
        var c = CartOfFreightGoods(uid);
        var page = await site.GetAsync("/setSendAndPayment.aspx?shopcartID=" + c.cart);
        // Choosing the province posts back so that its cities load.
        page = await site.PostBackAsync(page.Html, Goods.Fields(("Province", "浙江省")), "Province", "");
        // The TelBox value is stored as the address's MobilePhone.
        var added = await site.PostBackAsync(page.Html, Goods.Fields(("ContacterName", "钱七"), ("City", "杭州市"), ("Address", "西湖路2号"), ("TelBox", "13500001111")), "CmdNewAddress");
        Assert.Equal(1, Goods.Count("select count(*) from HLShop_Address where UserID=@u and UserName='钱七' and Province='浙江省' and City='杭州市' and MobilePhone='13500001111'", ("u", uid)));
        // The label joins the name, province and city, any further word characters, and then the
        // street.
        Assert.Matches("钱七 浙江省杭州市\\w*西湖路2号</label>", added.Html);

        // The address added above plus nine more makes ten.
        for (int i = 0; i < 9; i++) SavedAddress(uid, "北京市");
        page = await site.GetAsync("/setSendAndPayment.aspx?shopcartID=" + c.cart);
        page = await site.PostBackAsync(page.Html, null, "LinkAddress", "");   // hides the selected address's form
        page = await site.PostBackAsync(page.Html, null, "LinkAddress", "");   // shows it empty, to add
        // The eleventh address is refused and the count stays at ten.
        var full = await site.PostBackAsync(page.Html, Goods.Fields(("ContacterName", "孙八"), ("Address", "某路")), "CmdNewAddress");
        Assert.Contains("最多只能添加10条记录!", full.Html);
        Assert.Equal(10, Goods.Count("select count(*) from HLShop_Address where UserID=@u", ("u", uid)));
    }
}

/// <summary>Comparing favourite products (/ProductCompare.aspx).</summary>
[Collection("GroupBuys")]   // they add running group buys, which the group-buy lists count
public class CompareTests
{
    [Fact]
    public async Task FavouritesAreComparedSideBySideWithTheSellersPayTypes()
    {
        var seller = Goods.Seller();
        // An enabled pay type with an Intro, which becomes the link's title.
        int bank = Convert.ToInt32(Db.Scalar("insert into HLShop_PayType(UserID,TypeName,PayType,Intro) values(@u,'银行汇款',2,'工行') returning TypeID", ("u", seller.userId)));
        // A disabled pay type, which must not show up.
        int off = Convert.ToInt32(Db.Scalar("insert into HLShop_PayType(UserID,TypeName,PayType,IsDisabled) values(@u,'停用方式',2,1) returning TypeID", ("u", seller.userId)));
        string a = Goods.Unique("比甲"), b = Goods.Unique("比乙");
        // pa lists both pay types joined by "|". pb is kind 2, and its ProductStandard '1' shows
        // as second-hand next to pa's '0' as new.
        int pa = Goods.Product(seller, a, 10, set: $"PayType='{bank}|{off}',ProductPlace='南京'"), pb = Goods.Product(seller, b, 20, 2, "ProductStandard='1'");
        var (_, uid, _) = Goods.Member();
        int fa = Convert.ToInt32(Db.Scalar("insert into HLShop_MyFavourite(F_UserID,F_ProductID) values(@u,@p) returning F_ID", ("u", uid), ("p", pa)));
        int fb = Convert.ToInt32(Db.Scalar("insert into HLShop_MyFavourite(F_UserID,F_ProductID) values(@u,@p) returning F_ID", ("u", uid), ("p", pb)));

        // cb_id takes the member's favourite IDs (F_ID), not product IDs; the page is loaded on a
        // Site with no sign-in.
        var page = await new Site().GetAsync($"/ProductCompare.aspx?cb_id={fa},{fb}");

        Assert.Contains($">{a}</a></td><td class=\"picName\"><a href=\"ShowProduct.aspx?ProductID={pb}\" target=\"_blank\">{b}</a>", page.Html);
        // The kinds show as fixed price and auction, each with its price.
        Assert.Contains("<td >一口价：<span>10.00</span>元</td><td >拍卖：<span>20.00</span>元</td>", page.Html);
        Assert.Contains("<td >南京</td>", page.Html);
        Assert.Contains("<td >全新</td><td >二手</td>", page.Html);
        Assert.Contains("<a href=\"#\" title=\"工行\">银行汇款</a>", page.Html);
        // The disabled pay type in pa's list is left out.
        Assert.DoesNotContain("停用方式", page.Html);
    }

    [Fact]
    public async Task WithoutFavouritesThereIsNothingToCompare()
    {
        var site = new Site();
        // Without cb_id the whole body is the prompt text.
        Assert.Equal("请先选择比较的商品！", (await site.GetAsync("/ProductCompare.aspx")).Html);
        // A cb_id that is not a list of numbers shows no products.
        Assert.Contains("无比较商品", (await site.GetAsync("/ProductCompare.aspx?cb_id=1;drop")).Html);
        // A favourite ID that no row has also shows nothing to compare.
        Assert.Contains("无比较商品", (await site.GetAsync("/ProductCompare.aspx?cb_id=999999")).Html);
    }
}

/// <summary>The category pages (/Categorylist.aspx, /ShopClass.aspx) and the product boxes and controls they and the product pages show.</summary>
public class CategoryAndControlTests
{
    [Fact]
    public async Task AllClassesPageShowsTheClassMenusAndTheProductBoxes()
    {
        var seller = Goods.Seller();
        string hot = Goods.Unique("热门"), fresh = Goods.Unique("新品"), sold = Goods.Unique("热卖");
        // Marked hot with a very high Hits count. Its product box falls back to the no-picture
        // image.
        int hotId = Goods.Product(seller, hot, 66, set: "IsHot=1,Hits=999999");
        Goods.Product(seller, fresh, 12, set: "Sel=1,Audited=1,ModTime=getdate()");
        // An empty ProductSmallImageUrl makes the hot-sale box show UploadFile/nopic.jpg with its
        // alt text.
        Goods.Product(seller, sold, 8, set: "HotShow=1,Audited=1,BuyTimes=999999,ProductSmallImageUrl=''");

        var page = await new Site().GetAsync("/CategoryList.aspx");   // the code's spelling reaches /Categorylist.aspx

        Assert.Contains("<div class='CategoryListTitle'><a href='/ProductList.aspx?ClassID=1'>服装服饰</a></div>", page.Html);
        Assert.Contains("<li><a href='/ProductList.aspx?ClassID=2'>女装</a></li>", page.Html);
        Assert.Contains("<a href=\"/ProductList.aspx?classid=1\">服装服饰</a>", page.Html);   // the class map and the class list
        Assert.Contains($"ShowProduct.aspx?ProductID={hotId}\" target=\"_self\"  title=\"{hot}\"><img src=\"/Images/nopicture.gif\" /></a></b><p><span class=\"span_title\">", page.Html);
        Assert.Contains("<span class=\"span_ProductPrice\">￥66.00元</span>", page.Html);
        Assert.Contains(fresh + "</a> ￥12.00", page.Html);
        Assert.Matches("src=\"UploadFile/nopic.jpg\"[^>]*alt=\"暂无图片\"[^>]*/></a>\\s*<a href=\"/ShowProduct.aspx\\?ProductID=\\d+\">" + sold, page.Html);
    }

    [Fact]
    public async Task ShopClassPageListsTheRootClassesWithTheirShopLinks()
    {
        var page = await new Site().GetAsync("/ShopClass.aspx");
        // Root classes link to the shop search with their classID.
        Assert.Contains("<li><a href='Search_Shop.aspx?classID=1' target='_blank'>服装服饰/</a></li>", page.Html);
        Assert.Contains("<a href=\"/Categorylist.aspx\">所有分类</a>", page.Html);   // the ShopIndex template
        Assert.Contains("<div class='CategoryListTitle'><a href='/ProductList.aspx?ClassID=", page.Html);   // the top-menu classes
    }

    [Fact]
    public async Task ProductPageShowsTheReviewsAndTheSellersEliteGoods()
    {
        var seller = Goods.Seller();
        string elite = Goods.Unique("推荐");
        int id = Goods.Product(seller, Goods.Unique("评"), 10);
        int eliteId = Goods.Product(seller, elite, 20, set: "IsElite=1");
        // A review at level 4 for the product, in the seller's shop.
        Db.Execute("insert into HLShop_Comment(UserName,ProductID,ShopID,Level,Content) values('评论人',@p,@s,4,'包装很好')", ("p", id), ("s", seller.shopId));

        var page = await new Site().GetAsync("/ShowProduct.aspx?productid=" + id);

        Assert.Contains("<span class=\"who\">评论人</span> <span class=\"level\">等级4</span>", page.Html);
        Assert.Contains("包装很好", page.Html);
        // The seller's elite product is shown with its price and an Auction.aspx link.
        Assert.Contains($"<em>20.00</em><a href='Auction.aspx?ProductID={eliteId}' title='{elite}'>{elite}</a>", page.Html);
    }

    [Fact]
    public async Task HeaderAndDetailSearchesGoToTheProductList()
    {
        var seller = Goods.Seller();
        int id = Goods.Product(seller, Goods.Unique("搜"), 10);
        var site = new Site();
        // The header search redirects to the product list with the name.
        var byName = await site.PostBackAsync("/ShowProduct.aspx?productid=" + id, Goods.Fields(("txtProductName1", "鞋")), "btnSearchService");
        Assert.Equal("/ProductList.aspx?productname=鞋", Uri.UnescapeDataString(byName.Url.PathAndQuery));
        var shops = await site.PostBackAsync("/ShowProduct.aspx?productid=" + id, null, "btnSearchShop");   // the placeholder text counts as empty
        Assert.Equal("/Search_Shop.aspx?ShopName=", Uri.UnescapeDataString(shops.Url.PathAndQuery));

        // Price bounds become sellprice=5|50, and the ticked auction box adds auction=1.
        var search = await site.PostBackAsync("/ProductList.aspx", Goods.Fields(("KeyWord", "帽"), ("startprice", "5"), ("endprice", "50"), ("s_auction", "on")), "Button1");
        string query = Uri.UnescapeDataString(search.Url.Query);
        Assert.Contains("productname=帽&sellprice=5|50", query);
        Assert.Contains("auction=1", query);
        // The ampersand is encoded in the query, so the keyword comes back as a single productname
        // value.
        var amp = await site.PostBackAsync("/ProductList.aspx", Goods.Fields(("KeyWord", "帽&鞋")), "Button1");
        Assert.Equal("帽&鞋", System.Web.HttpUtility.ParseQueryString(amp.Url.Query)["productname"]);
        var bad = await site.PostBackAsync("/ProductList.aspx", Goods.Fields(("startprice", "abc")), "Button1");
        Assert.EndsWith("/ProductList.aspx", bad.Url.ToString());   // a price that is no number is logged and nothing happens
    }

    [Fact]
    public async Task VideoReviewsAreAddedFirstAndListedTenAPage()
    {
        var site = new Site();
        string video = Goods.Unique("v");
        // Posts a form to the reviews handler, with the path relative to the Site's base address,
        // and returns the raw reply text.
        async Task<string> Post(params (string, string)[] form) =>
            await (await site.Http.PostAsync("AjaxPage/Reviews.aspx", new FormUrlEncodedContent(form.Select(f => new KeyValuePair<string, string>(f.Item1, f.Item2))))).Content.ReadAsStringAsync();

        // The first add answers "success"; the loop below brings the count to eleven.
        Assert.Equal("success", (await Post(("Method", "add"), ("Id", video), ("Content", "第一条"))).Trim());
        for (int i = 2; i <= 11; i++) await Post(("Method", "add"), ("Id", video), ("Content", "第" + i + "条"));
        // An empty Id is refused.
        Assert.Equal("不存在此视频", (await Post(("Method", "add"), ("Id", ""), ("Content", "x"))).Trim());
        // A request with no Method gets an empty reply.
        Assert.Equal("", (await Post(("Id", video))).Trim());

        // Page 0 starts with the newest review, the eleventh, and holds ten of them.
        string first = await Post(("Method", "list"), ("Id", video), ("PageIndex", "0"));
        Assert.Contains("<reviews count=\"11\" filter=\"2\" page=\"0\">", first);
        Assert.Matches("^<reviews[^>]*><review ip=\"[^\"]+\" date=\"[^\"]+\">第11条</review>", first.Trim());
        Assert.Equal(10, Regex.Matches(first, "<review ").Count);
        // Page 1 holds the first review, the one left over from page 0.
        Assert.Contains(">第一条</review>", await Post(("Method", "list"), ("Id", video), ("PageIndex", "1")));
    }
}

/// <summary>Rating after a finished order (/Member/CreditComment.aspx).</summary>
public class CreditCommentTests
{
    /// <summary>
    /// Bytes uploaded below as box.gif.
    /// </summary>
    static readonly byte[] Gif = Convert.FromBase64String("R0lGODlhAQABAIAAAAAAAP///yH5BAEAAAAALAAAAAABAAEAAAIBRAA7");

    [Fact]
    public async Task BuyerRatesTheSellerOnceAfterAFinishedOrder()
    {
        var seller = Goods.Seller();
        int id = Goods.Product(seller, Goods.Unique("评价货"), 10);
        var (site, uid, name) = Goods.Member();
        string num = Goods.Order(uid, name, seller, id);
        // IsBuySaler=0 is the buyer rating the seller.
        string path = $"/Member/CreditComment.aspx?OrderFormNum={num}&IsBuySaler=0";

        var page = await site.GetAsync(path);
        Assert.Contains("被评价的卖家:<span id=\"lbWho\">" + seller.name + "</span>", page.Html);
        // RadioOk is the good level, with a text comment.
        var done = await site.PostBackAsync(page.Html, Goods.Fields(("score", "RadioOk"), ("txtCommentBox", "发货快")), "butOK");

        Assert.Equal("评价成功！", Goods.Message(done));
        Assert.Contains("href=\"Shop_myRate.aspx\"", done.Html);
        // The row records the good rating (CreditScore 1) as the buyer's rating of the seller,
        // with JustSBCredit 0 and commentType 'txt'.
        Assert.Equal(1, Goods.Count("select count(*) from HLMall_Credit where OrderFormNum=@n and ValuerID=@u and ValuerName=@v and ByValuerID=@s and JustSBCredit=0 " +
            "and JustValuerCredit=1 and CreditScore=1 and Comment='发货快' and commentType='txt'", ("n", num), ("u", uid), ("v", name), ("s", seller.userId)));
        // A second rating of the same order is refused with an alert, and only one row remains.
        var again = await site.PostBackAsync(page.Html, Goods.Fields(("score", "RadioOk")), "butOK");
        Assert.Contains("你已评价，不需再评价！", Goods.Alerts(again));
        Assert.Equal(1, Goods.Count("select count(*) from HLMall_Credit where OrderFormNum=@n", ("n", num)));
    }

    [Fact]
    public async Task ARatingNeedsAFinishedOrderALevelAndAReasonForLessThanGood()
    {
        var seller = Goods.Seller();
        int id = Goods.Product(seller, Goods.Unique("评"), 10);
        var (site, uid, name) = Goods.Member();
        // Without IsBuySaler the page refuses entry.
        Assert.Equal("你没有权限进去评价！", Goods.Message(await site.GetAsync("/Member/CreditComment.aspx?OrderFormNum=" + Goods.Order(uid, name, seller, id))));
        // An order with Status 1 is not finished and cannot be rated.
        Assert.Equal("该订单未完成,还不能评价！", Goods.Message(await site.GetAsync($"/Member/CreditComment.aspx?OrderFormNum={Goods.Order(uid, name, seller, id, 1)}&IsBuySaler=0")));

        var page = await site.GetAsync($"/Member/CreditComment.aspx?OrderFormNum={Goods.Order(uid, name, seller, id)}&IsBuySaler=0");
        // No level chosen is refused.
        Assert.Contains("请选择评价等级！", Goods.Alerts(await site.PostBackAsync(page.Html, Goods.Fields(("txtCommentBox", "")), "butOK")));
        // A middle rating with empty text must give a reason.
        Assert.Contains("你给对方中评，需要说明理由！", Goods.Alerts(await site.PostBackAsync(page.Html, Goods.Fields(("score", "Radionormal"), ("txtCommentBox", "")), "butOK")));
        // 251 characters is one past the 250 limit.
        Assert.Contains("评价内容已超过250字！", Goods.Alerts(await site.PostBackAsync(page.Html, Goods.Fields(("score", "Radiobad"), ("txtCommentBox", new string('差', 251))), "butOK")));
        // In picture mode, the caption is held to the same 250 limit.
        var noPicture = await site.PostBackAsync(page.Html, Goods.Fields(("score", "RadioOk"), ("RBLCommentType", "picture"), ("txtCommentPicture", new string('图', 251))), "butOK");
        Assert.Contains("评价内容已超过250字！", Goods.Alerts(noPicture));
        // Picture mode without a file asks for one.
        Assert.Contains("请选择一张图片上传。", Goods.Alerts(await site.PostBackAsync(page.Html, Goods.Fields(("score", "RadioOk"), ("RBLCommentType", "picture")), "butOK")));
        Assert.Equal(0, Goods.Count("select count(*) from HLMall_Credit where ValuerID=@u", ("u", uid)));
    }

    [Fact]
    public async Task SellerRatesTheBuyerWithAPictureAndEditsItAfterwards()
    {
        var seller = Goods.Seller();
        int id = Goods.Product(seller, Goods.Unique("图评"), 10);
        var (buyerSite, buyer, buyerName) = Goods.Member();
        string num = Goods.Order(buyer, buyerName, seller, id);
        var site = new Site();
        // The two cookies carry the seller's UserID and the 'x' password from Goods.Seller, so the
        // page serves him as the seller.
        site.Cookies.Add(new Uri(Site.Url), new System.Net.Cookie("Melnenex_UserID", seller.userId.ToString(), "/"));
        site.Cookies.Add(new Uri(Site.Url), new System.Net.Cookie("Melnenex_Password", "x", "/"));
        var page = await site.GetAsync($"/Member/CreditComment.aspx?OrderFormNum={num}&IsBuySaler=1");
        Assert.Contains("被评价的买家:<span id=\"lbWho\">" + buyerName + "</span>", page.Html);

        // Posted as multipart with the file. Radionormal stores CreditScore 0, and with
        // CheckNotName ticked the row's ValuerName stays empty.
        var done = await site.PostMultipartAsync(page.Html, Goods.Fields(("score", "Radionormal"), ("RBLCommentType", "picture"), ("txtCommentPicture", "包装破了"), ("CheckNotName", "on")),
            "butOK", new() { ["FileUpload1"] = ("box.gif", Gif) });
        Assert.Equal("评价成功！", Goods.Message(done));
        // Split at the first "|" into the CreditID and the picture URL.
        var row = Db.Scalar("select CreditID||'|'||commentTypeURL from HLMall_Credit where OrderFormNum=@n and ValuerID=@s and ByValuerID=@b and JustSBCredit=1 and CreditScore=0 and ValuerName=''",
            ("n", num), ("s", seller.userId), ("b", buyer)).ToString().Split('|', 2);
        // The stored form is "picture#", a number, ".gif", then "$pictureText#" and the caption.
        Assert.Matches("^picture#\\d+\\.gif\\$pictureText#包装破了$", row[1]);

        // Action=editinfo with the CreditID opens the saved rating for editing.
        var edit = await site.GetAsync($"/Member/CreditComment.aspx?OrderFormNum={num}&IsBuySaler=1&Action=editinfo&CreditInfoID={row[0]}");
        // The level cannot be changed while editing.
        Assert.Contains("id=\"Radionormal\" type=\"radio\" name=\"score\" disabled=\"disabled\" value=\"Radionormal\"", edit.Html);
        var saved = await site.PostBackAsync(edit.Html, Goods.Fields(("RBLCommentType", "txt"), ("txtCommentBox", "其实还好")), "butOK");
        Assert.Equal("评价信息修改成功！", Goods.Message(saved));
        // After the save the row holds CreditScore 1 with the new text and commentType 'txt'.
        Assert.Equal(1, Goods.Count("select count(*) from HLMall_Credit where CreditID=@c and CreditScore=1 and Comment='其实还好' and commentType='txt'", ("c", int.Parse(row[0]))));
    }
}
