using System.Text.RegularExpressions;
using Xunit;

/// <summary>Shoppers find and buy (issue 6): the sellers, shops and products the tests arrange.</summary>
public static class Goods
{
    static readonly string Stamp = DateTime.Now.Ticks.ToString()[^9..];
    static int seq;
    public static string Unique(string prefix) => prefix + Stamp + Interlocked.Increment(ref seq);

    public static int Count(string sql, params (string, object)[] ps) => Convert.ToInt32(Db.Scalar(sql, ps));

    /// <summary>A member with his details (HL_UserInfo) and an open shop.</summary>
    public static (int userId, int shopId, string name) Seller(string set = "")
    {
        string name = Unique("卖家");
        int id = Convert.ToInt32(Db.Scalar("insert into HL_User(UserName,Password) values(@n,'x') returning UserID", ("n", name)));
        Db.Execute("insert into HL_UserInfo(UserID,MobilePhone,OICQ) values(@u,'13900001111','10001')", ("u", id));
        int shop = Convert.ToInt32(Db.Scalar("insert into HLShop_Shop(ShopName,ShopOwnerID,ShopOwnerName,Province,City) values(@n,@u,@o,'江苏','南京') returning ShopID",
            ("n", name + "的店"), ("u", id), ("o", name)));
        Db.Execute("update HL_User set ShopID=@s where UserID=@u", ("s", shop), ("u", id));
        return (id, shop, name);
    }

    /// <summary>A product of the seller on sale for three days, 10 in stock, with a picture; `set` sets more columns.</summary>
    public static int Product((int userId, int shopId, string name) seller, string name, decimal price, int type = 1, string set = "")
    {
        int id = Convert.ToInt32(Db.Scalar("insert into HLShop_Product(ProductName,ProductType,StandPrice,CurrentPrice,Stocks,EndDate,SalerID,ShopID,ClassID,PUnit,DeliverPayType,ProductStandard) " +
            "values(@n,@t,@p,@p,10,getdate()+interval '3 day',@u,@s,1,'件','0','0') returning ProductID",
            ("n", name), ("t", type), ("p", price), ("u", seller.userId), ("s", seller.shopId)));
        Db.Execute("insert into HLShop_ProductImg(ProductID,SalerID,ImgPath1) values(@p,@u,'/UploadFile/p.jpg')", ("p", id), ("u", seller.userId));
        if (set != "") Db.Execute($"update HLShop_Product set {set} where ProductID={id}");
        return id;
    }

    /// <summary>A finished order (Status 2) of the buyer for the product; its OrderFormNum comes back.</summary>
    public static string Order(int buyer, string buyerName, (int userId, int shopId, string name) seller, int productId, int status = 2, string set = "")
    {
        string num = Unique("D");
        int order = Convert.ToInt32(Db.Scalar("insert into HLShop_Order(OrderFormNum,UserID,BuyerName,SalerID,SalerName,ShopID,Status,PayStatus,MoneyGoods,MoneyTotal) " +
            "values(@n,@b,@bn,@s,@sn,@shop,@st,1,10,10) returning OrderFormID",
            ("n", num), ("b", buyer), ("bn", buyerName), ("s", seller.userId), ("sn", seller.name), ("shop", seller.shopId), ("st", status)));
        Db.Execute("insert into HLShop_OrderItem(OrderFormID,OrderFormNum,ProductID,ProductName,SalerID,Quantity,StandPrice,TruePrice,SubTotal) " +
            "select @o,@n,ProductID,ProductName,SalerID,2,StandPrice,StandPrice,StandPrice*2 from HLShop_Product where ProductID=@p",
            ("o", order), ("n", num), ("p", productId));
        if (set != "") Db.Execute($"update HLShop_Order set {set} where OrderFormID={order}");
        return num;
    }

    /// <summary>The text of the message page (WriteSuccessMsg / WriteErrMsg), or "".</summary>
    public static string Message(PageResult page) => Regex.Match(page.Html, "<p id=\"message\">(.*?)</p>", RegexOptions.Singleline).Groups[1].Value;

    /// <summary>The texts of the page's alert() calls.</summary>
    public static string Alerts(PageResult page) => string.Join("|", Regex.Matches(page.Html, @"alert\('((?:[^'\\]|\\.)*)'\)").Select(m => Regex.Unescape(m.Groups[1].Value)));

    public static Dictionary<string, string> Fields(params (string name, string value)[] f) => f.ToDictionary(x => x.name, x => x.value);
}

/// <summary>The product page (/ShowProduct.aspx) and the product list (/ProductList.aspx).</summary>
public class ProductPageTests
{
    [Fact]
    public async Task ProductPageShowsThePriceSellerAndRatingsAndCountsTheVisit()
    {
        var seller = Goods.Seller();
        int id = Goods.Product(seller, Goods.Unique("好物"), 99, set: "Attributes='颜色:红|尺码:L',Hits=4");
        var (site, buyer, buyerName) = SignedIn.Member();
        string num = Goods.Order(buyer, buyerName, seller, id);
        Db.Execute("insert into HL_UserInfo(UserID) values(@u)", ("u", buyer));
        Db.Execute("insert into HLMall_Credit(OrderFormNum,ValuerName,ValuerID,ByValuerID,JustSBCredit,JustValuerCredit,CreditScore,Comment) values(@n,@b,@u,@s,0,1,1,'很好的东西')",
            ("n", num), ("b", buyerName), ("u", buyer), ("s", seller.userId));

        var page = await site.GetAsync("/ShowProduct.aspx?productid=" + id);

        Assert.Contains("<strong nctype='goods_price'>99.00</strong>", page.Html);
        Assert.Contains("<li>颜色:红</li><li>尺码:L</li>", page.Html);
        Assert.Contains("卖家：" + seller.name + " 信用：1 好评率：100%", page.Html);
        Assert.Contains("很好的东西", page.Html);
        Assert.Contains(buyerName + "</span>", page.Html);
        Assert.Contains("id=\"buytimes\">2<", page.Html);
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
        string Price(int type, string set) => Regex.Match(new Site().GetAsync("/ShowProduct.aspx?productid=" + Goods.Product(seller, Goods.Unique("类"), 100, type, set))
            .Result.Html, "<div class=\"price\">(.*?)</div>", RegexOptions.Singleline).Groups[1].Value;

        Assert.Contains("加价幅度：<strong nctype='goods_price'>5.00</strong>", Price(2, "ImcrementPrice=5"));
        string tuan = Price(3, "TeamNum=2,TeamName='小团,大团',TeamNumber1=2,TeamPrice1=90,TeamNumber2=5,TeamPrice2=80");
        Assert.Contains("小团：</dt><dd><strong nctype='goods_price'  style='font-size:13px;'>￥90.00</strong><b>&nbsp;&nbsp;至少2件", tuan);
        Assert.Contains("大团：</dt><dd><strong nctype='goods_price'  style='font-size:13px;'>￥80.00", tuan);
        Assert.Contains("促销价：</dt><dd><strong nctype='goods_price'>100.00", Price(4, "CurrentPrice=120"));
        Assert.Contains("换购积分：</dt><dd><strong nctype='goods_price'>30</strong>分", Price(5, "NeedPresentExp=30"));
    }

    [Fact]
    public async Task MissingExpiredAndOffSaleProductsAreNotShown()
    {
        var seller = Goods.Seller();
        var site = new Site();
        Assert.Equal("没有找到相关数据！", Goods.Message(await site.GetAsync("/ShowProduct.aspx?productid=999999")));
        int old = Goods.Product(seller, Goods.Unique("旧"), 1, set: "EndDate=getdate()-interval '1 day'");
        var expired = await site.GetAsync("/ShowProduct.aspx?productid=" + old);
        Assert.Equal("该商品已到期!", Goods.Message(expired));
        Assert.Contains("href=\"/ProductList.aspx\"", expired.Html);
        int off = Goods.Product(seller, Goods.Unique("下"), 1, set: "EnableSale=0");
        Assert.Equal("该商品已下架，暂不能购买！", Goods.Message(await site.GetAsync("/ShowProduct.aspx?productid=" + off)));
    }

    [Fact]
    public async Task BuyAndCartButtonsCarryTheQuantityAndSpecOn()
    {
        var seller = Goods.Seller();
        int id = Goods.Product(seller, Goods.Unique("按钮"), 20);
        var site = new Site();

        var buy = await site.PostBackAsync("/ShowProduct.aspx?productid=" + id, Goods.Fields(("quantity", "3")), "BuyImage");
        Assert.EndsWith($"/Buy.aspx?ProductID={id}&count=3", buy.Url.ToString());

        var cart = await site.PostBackAsync("/ShowProduct.aspx?productid=" + id, Goods.Fields(("quantity", "2"), ("GuiGeValue", "红,L")), "ShoppingCartImage");
        Assert.EndsWith($"/ShoppingCart.aspx?ProductID={id}&count=2", cart.Url.ToString());
        Assert.Equal("红,L", Db.Scalar("select ShoppingCarGuige from HLShop_Product where ProductID=@p", ("p", id)));
    }

    [Fact]
    public async Task AskingTheSellerNeedsASignedInBuyerAShortTextAndTheCode()
    {
        var seller = Goods.Seller();
        int id = Goods.Product(seller, Goods.Unique("问"), 20);
        string path = "/ShowProduct.aspx?productid=" + id;

        Assert.Contains("请先<a href=\"Passport/Login.aspx\">登录</a>再留言", (await new Site().GetAsync(path)).Html);
        var (site, _, _) = SignedIn.Member();
        var wrong = await site.PostBackAsync(path, Goods.Fields(("Message_Content", "有货吗？"), ("CheckCode", "0000")), "btnSubmitMsg");
        Assert.Contains("<span id=\"err_tips\" class=\"err\">验证码错误！</span>", wrong.Html);
        var tooLong = await site.PostBackAsync(path, Goods.Fields(("Message_Content", new string('问', 401)), ("CheckCode", "0000")), "btnSubmitMsg");
        Assert.Contains("内容字数不能超过400！", tooLong.Html);
        Assert.Equal(0, Goods.Count("select count(*) from HLShop_Message where M_ProductID=@p", ("p", id)));
    }

    static int AddClass(string name, int parentId) => Convert.ToInt32(Db.Scalar(
        "insert into HLShop_Class(ClassName,ParentID,RootID,Depth,ParentPath) values(@n,@p,1000,@d,@pp) returning ClassID",
        ("n", name), ("p", parentId), ("d", parentId == 0 ? 0 : 1), ("pp", parentId == 0 ? "0" : "0," + parentId)));

    [Fact]
    public async Task ListTakesTheClassWithItsChildrenAndFiltersByPriceAndName()
    {
        var seller = Goods.Seller();
        int root = AddClass(Goods.Unique("类"), 0), child = AddClass(Goods.Unique("子类"), root);
        string cheap = Goods.Unique("便宜货"), dear = Goods.Unique("贵货"), other = Goods.Unique("别类货");
        Goods.Product(seller, cheap, 5, set: "ClassID=" + child);
        Goods.Product(seller, dear, 50, set: "ClassID=" + root);
        Goods.Product(seller, other, 5, set: "ClassID=1");
        var site = new Site();

        var all = await site.GetAsync("/ProductList.aspx?classid=" + root + "&viewtype=1&sorttype=3");
        Assert.True(all.Html.IndexOf(dear) > 0 && all.Html.IndexOf(dear) < all.Html.IndexOf(cheap));   // price, highest first
        Assert.DoesNotContain(other, all.Html);
        Assert.Contains(">1/1<", all.Html);
        var band = await site.GetAsync("/ProductList.aspx?classid=" + root + "&sellprice=0|8");
        Assert.Contains(cheap, band.Html);
        Assert.DoesNotContain(dear, band.Html);
        var named = await site.GetAsync("/ProductList.aspx?productname=" + Uri.EscapeDataString(dear) + "&page=x&sellprice=abc|def");
        Assert.Contains(dear, named.Html);
        Assert.DoesNotContain(cheap, named.Html);
    }

    [Fact]
    public async Task ListButtonsRebuildTheQueryString()
    {
        var site = new Site();
        var page = await site.PostBackAsync("/ProductList.aspx?classid=1", Goods.Fields(("BeginPrice", "5"), ("EndPrice", "")), "SubmitPrice");
        Assert.Contains("sellprice=5|" + int.MaxValue, Uri.UnescapeDataString(page.Url.Query));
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
    static int CartRow(int user, int product, int num = 1, string set = "") => Convert.ToInt32(Db.Scalar(
        "insert into HLShop_ShoppingCarts(userID,productID,productStocks,productPrice,buyproductNum,productMoney" + (set == "" ? "" : ",InputTime") + ") " +
        "values(@u,@p,10,12,@n,12*@n" + (set == "" ? "" : "," + set) + ") returning CartID", ("u", user), ("p", product), ("n", num)));

    /// <summary>The full name of a row's control (e.g. GridView1$ctl02$cb_select) for the row holding the cart row's ID.</summary>
    static string RowField(string html, int cartId, string id)
    {
        string hidden = Regex.Match(html, "name=\"([^\"]*)\\$hfCartID\" value=\"" + cartId + "\"").Groups[1].Value;
        return hidden + "$" + id;
    }

    [Fact]
    public async Task CartButtonPutsTheProductInTheCartAndAgainRaisesItsQuantity()
    {
        var seller = Goods.Seller();
        string name = Goods.Unique("购物车货");
        int id = Goods.Product(seller, name, 12.5m);
        var (site, uid, _) = SignedIn.Member();

        var cart = await site.PostBackAsync("/ShowProduct.aspx?productid=" + id, Goods.Fields(("quantity", "2")), "ShoppingCartImage");
        Assert.Contains(name, cart.Html);
        Assert.Equal(1, Goods.Count("select count(*) from HLShop_ShoppingCarts where userID=@u and productID=@p and buyproductNum=2 and productPrice=12.5 and productMoney=25", ("u", uid), ("p", id)));
        await site.PostBackAsync("/ShowProduct.aspx?productid=" + id, Goods.Fields(("quantity", "3")), "ShoppingCartImage");
        Assert.Equal(5, Goods.Count("select buyproductNum from HLShop_ShoppingCarts where userID=@u and productID=@p", ("u", uid), ("p", id)));
    }

    [Fact]
    public async Task CartDropsGoodsNoLongerOnSaleAndRowsOlderThanTenDays()
    {
        var seller = Goods.Seller();
        var (site, uid, _) = SignedIn.Member();
        int good = CartRow(uid, Goods.Product(seller, Goods.Unique("在售"), 12));
        CartRow(uid, Goods.Product(seller, Goods.Unique("下架"), 12, set: "EnableSale=0"));
        CartRow(uid, Goods.Product(seller, Goods.Unique("无货"), 12, set: "Stocks=0"));
        CartRow(uid, Goods.Product(seller, Goods.Unique("过期"), 12, set: "EndDate=getdate()-interval '1 hour'"));
        CartRow(uid, Goods.Product(seller, Goods.Unique("久放"), 12), set: "getdate()-interval '11 day'");

        await site.GetAsync("/ShoppingCart.aspx");

        Assert.Equal(good, Goods.Count("select CartID from HLShop_ShoppingCarts where userID=@u", ("u", uid)));
    }

    [Fact]
    public async Task CartTakesOnlyGoodsTheMemberCanBuy()
    {
        var seller = Goods.Seller();
        int id = Goods.Product(seller, Goods.Unique("检查"), 12);
        Assert.Equal("您还没有登录，请先登录！", Goods.Message(await new Site().GetAsync("/ShoppingCart.aspx?ProductID=" + id)));
        var (site, uid, _) = SignedIn.Member();
        Assert.Equal("该商品已下架，暂不能购买！", Goods.Message(await site.GetAsync("/ShoppingCart.aspx?ProductID=" + Goods.Product(seller, Goods.Unique("下"), 1, set: "EnableSingleSell=0"))));
        Assert.Equal("该商品库存不足，暂不能购买！", Goods.Message(await site.GetAsync("/ShoppingCart.aspx?ProductID=" + Goods.Product(seller, Goods.Unique("缺"), 1, set: "Stocks=0"))));
        Assert.Equal("该商品还没有开始销售！", Goods.Message(await site.GetAsync("/ShoppingCart.aspx?ProductID=" + Goods.Product(seller, Goods.Unique("未"), 1, set: "BeginDate=getdate()+interval '1 day'"))));
        Db.Execute("update HLShop_Product set SalerID=@u where ProductID=@p", ("u", uid), ("p", id));
        Assert.Equal("不能购买自己的商品！", Goods.Message(await site.GetAsync("/ShoppingCart.aspx?ProductID=" + id)));
        Assert.Equal(0, Goods.Count("select count(*) from HLShop_ShoppingCarts where userID=@u", ("u", uid)));
    }

    [Fact]
    public async Task CartButtonsChangeQuantitiesDeleteTickedRowsAndGoOnToDelivery()
    {
        var seller = Goods.Seller();
        var (site, uid, _) = SignedIn.Member();
        int keep = CartRow(uid, Goods.Product(seller, Goods.Unique("留"), 12)), drop = CartRow(uid, Goods.Product(seller, Goods.Unique("删"), 12));
        var page = await site.GetAsync("/ShoppingCart.aspx");

        page = await site.PostBackAsync(page.Html, Goods.Fields((RowField(page.Html, keep, "txt_productNum"), "4")), "btn_changeNum");
        Assert.Equal(48, Goods.Count("select productMoney from HLShop_ShoppingCarts where CartID=@c and buyproductNum=4", ("c", keep)));
        page = await site.PostBackAsync(page.Html, Goods.Fields((RowField(page.Html, keep, "cb_select"), null)), "btn_delete");
        Assert.Equal(keep, Goods.Count("select CartID from HLShop_ShoppingCarts where userID=@u", ("u", uid)));
        var none = await site.PostBackAsync(page.Html, Goods.Fields((RowField(page.Html, keep, "cb_select"), null)), "btn_next");
        Assert.Equal("未选中购物车中的商品项，请您选择要购买的商品项！", Goods.Message(none));
        var next = await site.PostBackAsync(page.Html, null, "btn_next");
        Assert.EndsWith("/setSendAndPayment.aspx?shopcartID=" + keep, next.Url.ToString());
        var more = await site.PostBackAsync(page.Html, null, "btn_buyagain");
        Assert.EndsWith("/ProductList.aspx?Type=market", more.Url.ToString());
    }
}
