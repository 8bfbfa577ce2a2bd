/*
 * Exercises the shop's order pages from end to end. Most tests arrange members, shops, products
 * and orders straight in the database through OrderDesk, Goods and Db. They then drive a page over
 * HTTP as the signed-in buyer or seller, using GETs and form postbacks. Finally they check both
 * the page's reply and the rows it left behind. OrderDesk.Seller and OrderDesk.Buyer each sign in
 * a fresh member, so tests share no people, and Order must be given one of each from them. Checks
 * read values back with OrderDesk.Count, which serves for counts and for single integer values
 * alike.
 */
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Buyers and sellers handle orders: the signed-in members and orders the tests arrange.</summary>
public static class OrderDesk
{
    /// <summary>A signed-in member with his details and an open shop (江苏省 南京市 中山路1号); group 2 has the promotion rights.</summary>
    public static (Site site, int userId, int shopId, string name) Seller(int group = 1)
    {
        // Signs in a new member of the given group. The shop below takes this member's name as
        // both its shop name and its owner name.
        var (site, id, name) = SignedIn.Member(group);
        // The detail row gives the seller a true name that later pages show, for example as the
        // prefilled receiver on the buyer's return form.
        Db.Execute("insert into HL_UserInfo(UserID,TrueName,MobilePhone) values(@u,'王卖家','13900001111')", ("u", id));
        // The insert uses returning, so the new ShopID comes back from the same statement and is
        // converted to int.
        int shop = Convert.ToInt32(Db.Scalar("insert into HLShop_Shop(ShopName,ShopOwnerID,ShopOwnerName,Province,City,ShopAddress) " +
            "values(@n,@u,@n,'江苏省','南京市','中山路1号') returning ShopID", ("n", name), ("u", id)));
        // The shop id only exists after the insert, so the member is linked to the shop
        // afterwards; the seller pages tested below find this shop's orders through that member.
        Db.Execute("update HL_User set ShopID=@s where UserID=@u", ("s", shop), ("u", id));
        // Tests pass the whole tuple to Order, which needs the user id, shop id and name together.
        return (site, id, shop, name);
    }

    /// <summary>A signed-in member with his details and that much in his balance.</summary>
    public static (Site site, int userId, string name) Buyer(decimal balance = 0)
    {
        // Buyers get group 1 by default; no buyer here has the promotion right.
        var (site, id, name) = SignedIn.Member();
        // The buyer's true name and mobile are the ones Order copies into each order's contact
        // columns, and the refund page shows that name.
        Db.Execute("insert into HL_UserInfo(UserID,TrueName,MobilePhone) values(@u,'李买家','13800002222')", ("u", id));
        // The balance is set directly, so payment tests can start at 100, at 10 or at the default
        // 0 without any top-up step.
        Db.Execute("update HL_User set Balance=@b where UserID=@u", ("b", balance), ("u", id));
        return (site, id, name);
    }

    /// <summary>An unconfirmed, unpaid order of 2 x 20 of a new product of the seller (10 in stock); `set` sets more order columns, `productSet` more product columns.</summary>
    public static (string num, int id, int product) Order((Site site, int userId, int shopId, string name) seller, (Site site, int userId, string name) buyer,
        string set = "", int type = 1, string productSet = "")
    {
        // a group buy has a tier (one without breaks the group-buy list)
        int product = Goods.Product((seller.userId, seller.shopId, seller.name), Goods.Unique("货"), 20, type, type == 3 ? "TeamNum=1,TeamName='一团',TeamNumber1=5,TeamPrice1=18" : "");
        // Runs after the product exists, so it can override what creation set. For example,
        // TempSubScriptionRate=10 makes the deposit 10% of 40, which is 4.00.
        if (productSet != "") Db.Execute($"update HLShop_Product set {productSet} where ProductID={product}");
        // Pins the order's money at 2 × 20 = 40 and the trade type to the product type, so a
        // group-buy product (type 3) gets a group-buy order. The email built from the buyer's name
        // is what the mail check looks for later.
        string num = Goods.Order(buyer.userId, buyer.name, (seller.userId, seller.shopId, seller.name), product, 0,
            $"PayStatus=0,MoneyGoods=40,MoneyTotal=40,TradeType={type},ProductID={product},ContacterName='李买家',Mobile='13800002222',Email='{buyer.name}@localhost'");
        // Applied last, so a caller's columns win over the defaults above, such as a paid state or
        // MoneyTotal=45 with freight.
        if (set != "") Db.Execute($"update HLShop_Order set {set} where OrderFormNum=@n", ("n", num));
        // The id is read back by order number, so callers get number, id and product in one tuple.
        return (num, Goods.Count("select OrderFormID from HLShop_Order where OrderFormNum=@n", ("n", num)), product);
    }

    /// <summary>
    /// Tests use it for counts and for single integer values too: a balance of 60, a TypeID, or the
    /// id returned by an insert with returning.
    /// </summary>
    public static int Count(string sql, params (string, object)[] ps) => Goods.Count(sql, ps);

    /// <summary>The site messages (HL_Message) to the member with that title.</summary>
    public static int Messages(string receiver, string title) => Count("select count(*) from HL_Message where Receiver=@r and Title=@t", ("r", receiver), ("t", title));
}

/// <summary>The buyer's order list (/Member/Shop_BuyManageOrder.aspx).</summary>
public class BuyerOrderListTests
{
    [Fact]
    public async Task BuyerSeesOnlyHisOrdersAndFindsOneByItsProduct()
    {
        var seller = OrderDesk.Seller();
        var buyer = OrderDesk.Buyer();
        // Two orders belong to this buyer and one to another new buyer in the same shop. The list
        // must therefore filter by buyer, not by shop.
        var first = OrderDesk.Order(seller, buyer);
        var second = OrderDesk.Order(seller, buyer);
        var other = OrderDesk.Order(seller, OrderDesk.Buyer());

        var page = await buyer.site.GetAsync("/Member/Shop_BuyManageOrder.aspx");
        Assert.Contains(first.num, page.Html);
        Assert.Contains(second.num, page.Html);
        Assert.DoesNotContain(other.num, page.Html);
        // New orders are unconfirmed, so the pending-confirmation status must appear.
        Assert.Contains("待确认", page.Html);

        // Product names come from Goods.Unique, so searching by the second order's product name
        // should match that order alone.
        string name = Db.Scalar("select ProductName from HLShop_Product where ProductID=@p", ("p", second.product)).ToString();
        var found = await buyer.site.PostBackAsync(page.Html, Goods.Fields(("TxtOrderName", name)), "QuickSearchButton");
        Assert.Contains(second.num, found.Html);
        Assert.DoesNotContain(first.num, found.Html);
    }

    [Fact]
    public async Task SearchNeedsRightDatesAndNumbersAndPointsOrdersThePromotionRight()
    {
        var buyer = OrderDesk.Buyer();
        // Each bad query argument is refused with its own message: an unparseable begin date, an
        // end date before the begin date, and a non-numeric money bound.
        Assert.Equal("日期格式不正确！", Goods.Message(await buyer.site.GetAsync("/Member/Shop_BuyManageOrder.aspx?BeginDate=abc")));
        Assert.Equal("结束日期不能早于开始日期！", Goods.Message(await buyer.site.GetAsync("/Member/Shop_BuyManageOrder.aspx?BeginDate=2024-02-01&EndDate=2024-01-01")));
        Assert.Equal("请输入数字！", Goods.Message(await buyer.site.GetAsync("/Member/Shop_BuyManageOrder.aspx?EndMoney=x")));
        // showProType=5 asks for promotion orders, which a group 1 buyer may not list.
        Assert.Equal("对不起，您没有此操作的权限！", Goods.Message(await buyer.site.GetAsync("/Member/Shop_BuyManageOrder.aspx?showProType=5")));
        // A group 2 member, who has the promotion right, is still refused on the buyer's list.
        Assert.Equal("对不起，您没有此操作的权限！", Goods.Message(await buyer.site.PostBackFormOfAsync(SignedIn.Member(2).site, "/Member/Shop_BuyManageOrder.aspx?showProType=5", null, null)));
    }

    [Fact]
    public async Task BuyerDeletesAnUnpaidOrderWithItsStockDocumentButNotAPaidOne()
    {
        var seller = OrderDesk.Seller();
        var buyer = OrderDesk.Buyer();
        var order = OrderDesk.Order(seller, buyer);
        // The paid order is the control: it must survive and show no delete button.
        var paid = OrderDesk.Order(seller, buyer, "PayStatus=1,MoneyReceipt=40");
        // A stock document and its item are tied to the unpaid order, so the checks can show the
        // delete reaching all four tables.
        int doc = Convert.ToInt32(Db.Scalar("insert into HLJXC_StockInfoOrder(OrderID,StockOrderType,StockStatus) values(@o,'outSell',2) returning InfoOrderID", ("o", order.id)));
        Db.Execute("insert into HLJXC_StockItemOrder(InfoOrderID,ProductID,StockCount) values(@d,@p,2)", ("d", doc), ("p", order.product));

        // Loading the paid order's page without its delete button proves a paid order can't be
        // deleted from the list.
        Assert.DoesNotContain("value=\"删除\"", (await buyer.site.GetAsync("/Member/Shop_BuyManageOrder.aspx?OrderFormNum=" + paid.num)).Html);
        var page = await buyer.site.GetAsync("/Member/Shop_BuyManageOrder.aspx?OrderFormNum=" + order.num);
        // A null field set posts the page's own form values with btnDelOrder as the event target.
        var done = await buyer.site.PostBackAsync(page.Html, null, "btnDelOrder");

        Assert.Equal("删除成功！", Goods.Message(done));
        Assert.Equal(0, OrderDesk.Count("select count(*) from HLShop_Order where OrderFormID=@o", ("o", order.id)));
        Assert.Equal(0, OrderDesk.Count("select count(*) from HLShop_OrderItem where OrderFormID=@o", ("o", order.id)));
        Assert.Equal(0, OrderDesk.Count("select count(*) from HLJXC_StockInfoOrder where OrderID=@o", ("o", order.id)));
        Assert.Equal(0, OrderDesk.Count("select count(*) from HLJXC_StockItemOrder where InfoOrderID=@d", ("d", doc)));
        // The paid order's row is still there after the other order was deleted.
        Assert.Equal(1, OrderDesk.Count("select count(*) from HLShop_Order where OrderFormID=@o", ("o", paid.id)));
    }

    [Fact]
    public async Task BuyerSignsForSentGoodsFromTheList()
    {
        var seller = OrderDesk.Seller();
        var buyer = OrderDesk.Buyer();
        // A sent order needs a delivery row; signing for the goods marks that row Received=1 and
        // moves the order to Status 2.
        var order = OrderDesk.Order(seller, buyer, "Status=1,PayStatus=1,MoneyReceipt=40,DeliverStatus=1");
        Db.Execute("insert into HLShop_DeliverItem(UserID,DeliverUserID,OrderID) values(@b,@s,@o)", ("b", buyer.userId), ("s", seller.userId), ("o", order.id));
        var page = await buyer.site.GetAsync("/Member/Shop_BuyManageOrder.aspx?OrderFormNum=" + order.num);

        var done = await buyer.site.PostBackAsync(page.Html, null, "BtnCusReceive");

        Assert.Equal("操作成功！", Goods.Message(done));
        Assert.Equal(1, OrderDesk.Count("select count(*) from HLShop_Order where OrderFormID=@o and Status=2", ("o", order.id)));
        Assert.Equal(1, OrderDesk.Count("select count(*) from HLShop_DeliverItem where OrderID=@o and Received=1", ("o", order.id)));
    }
}

/// <summary>The seller's list of orders received (/Member/Shop_ManageOrder.aspx).</summary>
public class SellerOrderListTests
{
    [Fact]
    public async Task SellerSeesTheOrdersOfHisShopAndFindsABuyersOnes()
    {
        var seller = OrderDesk.Seller();
        var buyer = OrderDesk.Buyer();
        // The three orders are set up so the seller list is tested by shop. Two orders are in this
        // shop from different buyers, and one is from the same buyer in another seller's shop.
        var mine = OrderDesk.Order(seller, buyer);
        var another = OrderDesk.Order(seller, OrderDesk.Buyer());
        var elsewhere = OrderDesk.Order(OrderDesk.Seller(), buyer);

        var page = await seller.site.GetAsync("/Member/Shop_ManageOrder.aspx");
        Assert.Contains(mine.num, page.Html);
        Assert.Contains(another.num, page.Html);
        Assert.DoesNotContain(elsewhere.num, page.Html);

        // Searching by the buyer's name narrows the list to that buyer's order in this shop.
        var found = await seller.site.PostBackAsync(page.Html, Goods.Fields(("TxtCusName", buyer.name)), "QuickSearchButton");
        Assert.Contains(mine.num, found.Html);
        Assert.DoesNotContain(another.num, found.Html);
        // A money bound that isn't a number is refused here as on the buyer's list.
        Assert.Equal("请输入数字！", Goods.Message(await seller.site.GetAsync("/Member/Shop_ManageOrder.aspx?BeginMoney=abc")));
        Assert.Equal("对不起，您没有此操作的权限！", Goods.Message(await seller.site.GetAsync("/Member/Shop_ManageOrder.aspx?showProType=5")));
        // Even a group 2 member is refused showProType=5 on this page.
        Assert.Equal("对不起，您没有此操作的权限！", Goods.Message(await seller.site.PostBackFormOfAsync(SignedIn.Member(2).site, "/Member/Shop_ManageOrder.aspx?showProType=5", null, null)));
    }

    [Fact]
    public async Task SellerDeletesAnUnpaidOrderOfHisShop()
    {
        var seller = OrderDesk.Seller();
        var order = OrderDesk.Order(seller, OrderDesk.Buyer());
        var page = await seller.site.GetAsync("/Member/Shop_ManageOrder.aspx?OrderFormNum=" + order.num);

        var done = await seller.site.PostBackAsync(page.Html, null, "btnDelOrder");

        Assert.Equal("删除成功！", Goods.Message(done));
        Assert.Equal(0, OrderDesk.Count("select count(*) from HLShop_Order where OrderFormID=@o", ("o", order.id)));
    }

    [Fact]
    public async Task SellerAgreesToAReturnAndTheBuyerGetsHisMoneyAndPointsBack()
    {
        // Group 2 gives the seller the promotion right that showProType=5 needs.
        var seller = OrderDesk.Seller(2);
        var buyer = OrderDesk.Buyer(5);
        // The order's type is 5 and it carries 30 points. The buyer starts with a balance of 5,
        // and the seller gets 100 points next.
        var order = OrderDesk.Order(seller, buyer, "Status=1,PayStatus=1,MoneyReceipt=40,DeliverStatus=-1,PresentExpTotal=30", 5);
        Db.Execute("update HL_User set UserEP=100 where UserID=@u", ("u", seller.userId));
        var page = await seller.site.GetAsync("/Member/Shop_ManageOrder.aspx?showProType=5&OrderFormNum=" + order.num);

        var done = await seller.site.PostBackAsync(page.Html, null, "BtnAgreedReturn");

        Assert.Equal("操作成功！<br>已发送站内短信。", Goods.Message(done));
        // The payment comes back: 5 + 40 = 45. The buyer is expected to hold the 30 points
        // afterwards.
        Assert.Equal(1, OrderDesk.Count("select count(*) from HL_User where UserID=@u and Balance=45 and UserEP=30", ("u", buyer.userId)));
        // The seller gives up the order's 30 points: 100 - 30 = 70.
        Assert.Equal(70, OrderDesk.Count("select UserEP from HL_User where UserID=@u", ("u", seller.userId)));
        // The order ends refunded (PayStatus 3), cancelled (Status -1) and returned (DeliverStatus
        // -2), with nothing left received.
        Assert.Equal(1, OrderDesk.Count("select count(*) from HLShop_Order where OrderFormID=@o and PayStatus=3 and Status=-1 and DeliverStatus=-2 and MoneyReceipt=0", ("o", order.id)));
        Assert.Equal(1, OrderDesk.Messages(buyer.name, "同意退货通知"));
    }
}

/// <summary>Sending an order's goods and sending them back (/Member/Shop_AddOrderSend.aspx).</summary>
public class ShippingTests
{
    /// <summary>
    /// The send form refuses dates before today (checked below with a date two days back), so
    /// successful sends post today's date.
    /// </summary>
    static string Today => DateTime.Now.ToString("yyyy-MM-dd");

    [Fact]
    public async Task SellerSendsAPaidOrderAndTheBuyerIsTold()
    {
        var seller = OrderDesk.Seller();
        var buyer = OrderDesk.Buyer();
        var order = OrderDesk.Order(seller, buyer, "Status=1,PayStatus=1,MoneyReceipt=40");
        // The paid order has an outgoing stock document in status 2, which sending must move to 3
        // with a date.
        int doc = Convert.ToInt32(Db.Scalar("insert into HLJXC_StockInfoOrder(OrderID,StockOrderType,StockStatus) values(@o,'outSell',2) returning InfoOrderID", ("o", order.id)));
        var page = await seller.site.GetAsync("/Member/Shop_AddOrderSend.aspx?DeliverType=0&OrderFormNum=" + order.num);
        Assert.Contains("录 入 发 货 信 息", page.Html);

        // Ticking CheckSendMesMesToCus is what adds the site-message part to the reply and the
        // delivery notice for the buyer.
        var done = await seller.site.PostBackAsync(page.Html, Goods.Fields(("DeliverDate", Today), ("ExpressCompany", "顺丰"), ("ExpressNum", "SF123"),
            ("CheckSendMesMesToCus", "on")), "Button1");

        Assert.Equal("<br/>已发送站内短信。操作成功！", Goods.Message(done));
        Assert.Equal(1, OrderDesk.Count("select count(*) from HLShop_DeliverItem where OrderID=@o and DeliverType=0 and UserID=@b and DeliverUserID=@s and ExpressCompany='顺丰' and ExpressNumber='SF123'",
            ("o", order.id), ("b", buyer.userId), ("s", seller.userId)));
        // Stock goes from 10 to 10 - 2 = 8, and both buy and bid counts rise by one.
        Assert.Equal(1, OrderDesk.Count("select count(*) from HLShop_Product where ProductID=@p and Stocks=8 and BuyTimes=1 and BidTimes=1", ("p", order.product)));
        Assert.Equal(1, OrderDesk.Count("select count(*) from HLShop_Order where OrderFormID=@o and DeliverStatus=1", ("o", order.id)));
        Assert.Equal(1, OrderDesk.Count("select count(*) from HLJXC_StockInfoOrder where InfoOrderID=@d and StockStatus=3 and StockDate is not null", ("d", doc)));
        Assert.Equal(1, OrderDesk.Messages(buyer.name, "发货通知"));
    }

    [Fact]
    public async Task SendingNeedsThePaidOrderOfTheSellerAFutureDateAndEnoughStock()
    {
        var seller = OrderDesk.Seller();
        var buyer = OrderDesk.Buyer();
        var unpaid = OrderDesk.Order(seller, buyer);
        // Three refusals come before any form: an unpaid order for the seller, not found for the
        // buyer since only the seller sends, and not found with no order number.
        Assert.Equal("未付款不能发货！", Goods.Message(await seller.site.GetAsync("/Member/Shop_AddOrderSend.aspx?DeliverType=0&OrderFormNum=" + unpaid.num)));
        Assert.Equal("没有找到相关数据！", Goods.Message(await buyer.site.GetAsync("/Member/Shop_AddOrderSend.aspx?DeliverType=0&OrderFormNum=" + unpaid.num)));
        Assert.Equal("没有找到相关数据！", Goods.Message(await seller.site.GetAsync("/Member/Shop_AddOrderSend.aspx?DeliverType=0")));

        var order = OrderDesk.Order(seller, buyer, "Status=1,PayStatus=1,MoneyReceipt=40");
        string url = "/Member/Shop_AddOrderSend.aspx?DeliverType=0&OrderFormNum=" + order.num;
        // A delivery date two days back is refused with an alert, not a message page.
        var page = await seller.site.PostBackAsync(url, Goods.Fields(("DeliverDate", DateTime.Now.AddDays(-2).ToString("yyyy-MM-dd"))), "Button1");
        Assert.Equal("时间不能小于当前时间！", Goods.Alerts(page));
        // Stock 1 is below the 2 ordered, so the send is refused; only the end of that alert is
        // checked.
        Db.Execute("update HLShop_Product set Stocks=1 where ProductID=@p", ("p", order.product));
        page = await seller.site.PostBackAsync(url, Goods.Fields(("DeliverDate", Today)), "Button1");
        Assert.EndsWith("商品已超过库存量!", Goods.Alerts(page));
        // Neither refused send left a delivery row.
        Assert.Equal(0, OrderDesk.Count("select count(*) from HLShop_DeliverItem where OrderID=@o", ("o", order.id)));

        // Stock is restored, so the existing delivery row alone must cause the already-sent
        // refusal.
        Db.Execute("update HLShop_Product set Stocks=10 where ProductID=@p", ("p", order.product));
        Db.Execute("insert into HLShop_DeliverItem(UserID,DeliverUserID,OrderID,DeliverType) values(@b,@s,@o,0)", ("b", buyer.userId), ("s", seller.userId), ("o", order.id));
        Assert.Equal("商品已发货！", Goods.Message(await seller.site.PostBackAsync(url, Goods.Fields(("DeliverDate", Today)), "Button1")));
    }

    [Fact]
    public async Task ASellerWithThePromotionRightGivesTheBuyerACouponWhenHeSends()
    {
        var seller = OrderDesk.Seller(2);
        var buyer = OrderDesk.Buyer();
        var order = OrderDesk.Order(seller, buyer, "Status=1,PayStatus=1,MoneyReceipt=40");
        // All three coupons are live from yesterday to tomorrow, with spending thresholds of 10,
        // 40 and 100 against goods of 40.
        int small = Convert.ToInt32(Db.Scalar("insert into HLShop_Coupon(CouponName,CouponParvalue,NeedsMoney,SalerID,BeginDate,EndDate) values('小券',3,10,@s,getdate()-interval '1 day',getdate()+interval '1 day') returning CouponID", ("s", seller.userId)));
        int big = Convert.ToInt32(Db.Scalar("insert into HLShop_Coupon(CouponName,CouponParvalue,NeedsMoney,SalerID,BeginDate,EndDate) values('大券',8,40,@s,getdate()-interval '1 day',getdate()+interval '1 day') returning CouponID", ("s", seller.userId)));
        Db.Execute("insert into HLShop_Coupon(CouponName,CouponParvalue,NeedsMoney,SalerID,BeginDate,EndDate) values('太大',20,100,@s,getdate()-interval '1 day',getdate()+interval '1 day')", ("s", seller.userId));
        var page = await seller.site.GetAsync("/Member/Shop_AddOrderSend.aspx?DeliverType=0&OrderFormNum=" + order.num);

        // No notice boxes are ticked, so the reply is the plain success text.
        Assert.Equal("操作成功！", Goods.Message(await seller.site.PostBackAsync(page.Html, Goods.Fields(("DeliverDate", Today)), "Button1")));

        // Exactly one coupon goes to the buyer, although both the 10 and the 40 coupons lie within
        // the order's 40.
        Assert.Equal(1, OrderDesk.Count("select count(*) from HLShop_CouponItem where UserName=@b", ("b", buyer.name)));
        // The coupon given is the one needing 40, tied to this order as where it was got, unused
        // (UseOrderID 0), and marked as notified.
        Assert.Equal(1, OrderDesk.Count("select count(*) from HLShop_CouponItem where UserName=@b and CouponID=@c and GetOrderID=@o and UseOrderID=0 and MessageStatus=1 and MobileStatus=1",
            ("b", buyer.name), ("c", big), ("o", order.id)));
        Assert.Equal(1, OrderDesk.Messages(buyer.name, "得到优惠券通知"));
        Assert.NotEqual(small, big);
    }

    [Fact]
    public async Task BuyerSendsTheGoodsBackToTheShopsAddress()
    {
        var seller = OrderDesk.Seller();
        var buyer = OrderDesk.Buyer();
        var order = OrderDesk.Order(seller, buyer, "Status=1,PayStatus=1,MoneyReceipt=40,DeliverStatus=1");
        string url = "/Member/Shop_AddOrderSend.aspx?DeliverType=1&OrderFormNum=" + order.num;
        // The return form belongs to the buyer: for DeliverType=1 the seller gets not found.
        Assert.Equal("没有找到相关数据！", Goods.Message(await seller.site.GetAsync(url)));
        var page = await buyer.site.GetAsync(url);
        Assert.Contains("录 入 退 货 信 息", page.Html);
        // The form is prefilled from the shop owner's true name and the shop's province.
        Assert.Contains("value=\"王卖家\"", page.Html);
        Assert.Contains("<option selected=\"selected\" value=\"江苏省\">", page.Html);

        // Blanking the receiver is refused with an alert.
        Assert.Equal("收件人不能为空！", Goods.Alerts(await buyer.site.PostBackAsync(page.Html, Goods.Fields(("DeliverDate", Today), ("txtReturn_Receiver", "")), "Button1")));
        // The receiver isn't posted here, so the prefilled value stays and later shows up in the
        // delivery row.
        var done = await buyer.site.PostBackAsync(page.Html, Goods.Fields(("DeliverDate", Today), ("ExpressNum", "YT9"), ("ddlReturn_DeliverSentType", "快递"),
            ("CheckSendMesMesToCus", "on")), "Button1");

        Assert.Equal("<br/>已发送站内短信。操作成功！", Goods.Message(done));
        // The sides swap for a return. The seller is UserID (receiver) and the buyer is
        // DeliverUserID (sender), with UserFieldName 'saler' and the shop's address copied in.
        Assert.Equal(1, OrderDesk.Count("select count(*) from HLShop_DeliverItem where OrderID=@o and DeliverType=1 and UserID=@s and DeliverUserID=@b and UserFieldName='saler' " +
            "and Receiver='王卖家' and Province='江苏省' and Address='中山路1号' and DeliverTypeName='快递' and ExpressNumber='YT9'", ("o", order.id), ("s", seller.userId), ("b", buyer.userId)));
        // DeliverStatus -1 marks a return on its way; the agree-to-return tests start from it.
        Assert.Equal(1, OrderDesk.Count("select count(*) from HLShop_Order where OrderFormID=@o and DeliverStatus=-1", ("o", order.id)));
        Assert.Equal(1, OrderDesk.Messages(seller.name, "退货通知"));
    }
}

/// <summary>Paying an order and the seller's receipt of the money (/Member/Shop_PayOrder.aspx).</summary>
[Collection("GroupBuys")]   // they add running group buys, which the group-buy lists count
public class OrderPaymentTests
{
    [Fact]
    public async Task BuyerPaysFromHisBalanceAndTheSellerIsTold()
    {
        var seller = OrderDesk.Seller();
        var buyer = OrderDesk.Buyer(100);
        var order = OrderDesk.Order(seller, buyer);
        var page = await buyer.site.GetAsync("/Member/Shop_PayOrder.aspx?OrderFormNum=" + order.num);
        // The amount field is prefilled with the unpaid 40.00.
        Assert.Contains("value=\"40.00\"", page.Html);

        // PayTypeList 0 is payment from the mall balance. The remark and the notice box travel
        // with the payment.
        var done = await buyer.site.PostBackAsync(page.Html, Goods.Fields(("PayTypeList", "0"), ("Remark", "请发货"), ("CheckSendMesMesToCus", "on")), "butSubmit");

        Assert.Equal("付款成功！<br/>已发送站内短信。", Goods.Message(done));
        // 100 - 40 = 60 is left in the buyer's balance.
        Assert.Equal(60, OrderDesk.Count("select Balance from HL_User where UserID=@u", ("u", buyer.userId)));
        // The mall holds the money as NotPaySaler. It reaches the seller only when the buyer signs
        // for the goods, as the test at 691 shows.
        Assert.Equal(1, OrderDesk.Count("select count(*) from HLShop_PayInfo where OrderFormID=@o and eBankID='ShopBank' and MoneyTrue=40 and Status='NotPaySaler' and Remark='请发货'", ("o", order.id)));
        // The order is fully paid, and the chosen way of payment is kept as the text '0'.
        Assert.Equal(1, OrderDesk.Count("select count(*) from HLShop_Order where OrderFormID=@o and PayStatus=1 and MoneyReceipt=40 and SelectedPayType='0'", ("o", order.id)));
        Assert.Equal(1, OrderDesk.Messages(seller.name, "支付提醒"));
    }

    [Fact]
    public async Task PaymentNeedsTheBuyerARightSumAndEnoughBalance()
    {
        var seller = OrderDesk.Seller();
        var buyer = OrderDesk.Buyer(10);
        var order = OrderDesk.Order(seller, buyer);
        string url = "/Member/Shop_PayOrder.aspx?OrderFormNum=" + order.num;
        // Without an order number the page names the missing parameter; another member gets not
        // found for this order.
        Assert.Equal("缺少参数：OrderFormNum", Goods.Message(await buyer.site.GetAsync("/Member/Shop_PayOrder.aspx")));
        Assert.Equal("没有找到相关数据！", Goods.Message(await OrderDesk.Buyer().site.GetAsync(url)));
        // The amount checks run in turn: 0 is refused, 50 is over the 40 unpaid, and 40 is over
        // the balance of 10.
        Assert.Equal("付款金额必须大于0！", Goods.Message(await buyer.site.PostBackAsync(url, Goods.Fields(("Money", "0")), "butSubmit")));
        Assert.Equal("付款金额不能大于未付金额！", Goods.Message(await buyer.site.PostBackAsync(url, Goods.Fields(("Money", "50")), "butSubmit")));
        Assert.Equal("您的帐户余额不足！", Goods.Message(await buyer.site.PostBackAsync(url, Goods.Fields(("Money", "40")), "butSubmit")));
        // None of the refused payments moved money or booked a payment row.
        Assert.Equal(10, OrderDesk.Count("select Balance from HL_User where UserID=@u", ("u", buyer.userId)));
        Assert.Equal(0, OrderDesk.Count("select count(*) from HLShop_PayInfo where OrderFormID=@o", ("o", order.id)));
    }

    [Fact]
    public async Task SellerConfirmsTheMoneyCameWithAnOfflineWayOfPayment()
    {
        var seller = OrderDesk.Seller();
        var buyer = OrderDesk.Buyer();
        // The order is partly paid: 10 received, booked from the balance and still held as
        // NotPaySaler.
        var order = OrderDesk.Order(seller, buyer, "PayStatus=2,MoneyReceipt=10");
        Db.Execute("insert into HLShop_PayInfo(OrderFormNum,OrderFormID,UserID,SalerID,eBankID,MoneyPay,MoneyTrue,Status) values(@n,@o,@b,@s,'ShopBank',10,10,'NotPaySaler')",
            ("n", order.num), ("o", order.id), ("b", buyer.userId), ("s", seller.userId));
        string url = "/Member/Shop_PayOrder.aspx?OrderFormNum=" + order.num;
        // The submit button stays disabled while the seller has no offline way of payment. The
        // insert after this enables it.
        Assert.Matches("<input[^>]*name=\"butSubmit\"[^>]*disabled=\"disabled\"", (await seller.site.GetAsync(url)).Html);
        Db.Execute("insert into HLShop_PayType(UserID,TypeName,PayType,OutlinePay) values(@s,'银行汇款',2,'银行汇款')", ("s", seller.userId));
        var page = await seller.site.GetAsync(url);

        // An unparseable receipt date is refused before anything is booked.
        Assert.Equal("日期格式不正确！", Goods.Message(await seller.site.PostBackAsync(page.Html, Goods.Fields(("Money", "30"), ("ReceiptDate", "不是日期")), "butSubmit")));
        // The 30 received makes 10 + 30 = 40, the whole order.
        var done = await seller.site.PostBackAsync(page.Html, Goods.Fields(("Money", "30"), ("ReceiptDate", "2026-12-01"), ("CheckSendMesMesToCus", "on")), "butSubmit");

        Assert.Equal("操作成功！<br/>已发送站内短信。", Goods.Message(done));
        // the 30 received on that day is booked with the way of payment, and the buyer's earlier 10 is passed on
        Assert.Equal(2, OrderDesk.Count("select count(*) from HLShop_PayInfo where OrderFormID=@o and Status='pay'", ("o", order.id)));
        // The new 30 is booked with a remark ending in the receipt date.
        Assert.Equal(1, OrderDesk.Count("select count(*) from HLShop_PayInfo where OrderFormID=@o and MoneyTrue=30 and Remark like '%2026-12-01'", ("o", order.id)));
        // Reaching the full 40 turns the order to paid (PayStatus 1).
        Assert.Equal(1, OrderDesk.Count("select count(*) from HLShop_Order where OrderFormID=@o and MoneyReceipt=40 and PayStatus=1", ("o", order.id)));
        Assert.Equal(1, OrderDesk.Messages(buyer.name, "支付提醒"));
    }

    [Fact]
    public async Task TheFirstDepositOfAGroupBuyFormsItAndMovesOnlyItsUnpaidOrdersOn()
    {
        var seller = OrderDesk.Seller();
        var buyer = OrderDesk.Buyer(100);
        // One tier needs 2 buyers, with a deposit rate of 10%, so the deposit on 40 is 4.00.
        var order = OrderDesk.Order(seller, buyer, "TeamBuyLeavel=1", 3, "TeamNum=1,TeamName='一团',TeamNumber1=2,TempSubScriptionRate=10");
        // The buyer's team record for this product is cleared by the first deposit, as the last
        // check shows.
        Db.Execute("insert into HLUser_RecordTeam(UserID,ProductID,TeamLeavel) values(@u,@p,1)", ("u", buyer.userId), ("p", order.product));
        // Another buyer's unpaid group order of the same product; the deposit is expected to move
        // its cycle on.
        string other = Goods.Order(OrderDesk.Buyer().userId, "别人", (seller.userId, seller.shopId, seller.name), order.product, 0, "PayStatus=0,TradeType=3,MoneyReceipt=0");
        // A fixed-price order of a different product whose cycle must stay at 1.
        var elsewhere = OrderDesk.Order(seller, OrderDesk.Buyer());
        string url = "/Member/Shop_PayOrder.aspx?OrderFormNum=" + order.num;
        // The deposit label shows 10% of 40.
        Assert.Contains("<span id=\"LbEanest\">4.00</span>", (await buyer.site.GetAsync(url)).Html);

        // 3 is below the 4.00 deposit and is refused; exactly 4 is accepted.
        Assert.Equal("首次付款不能少于定金！", Goods.Message(await buyer.site.PostBackAsync(url, Goods.Fields(("Money", "3")), "butSubmit")));
        Assert.Equal("付款成功！", Goods.Message(await buyer.site.PostBackAsync(url, Goods.Fields(("Money", "4")), "butSubmit")));

        // The deposit leaves the order partly paid (PayStatus 2) and marks the group buy in effect
        // in cycle 1.
        Assert.Equal(1, OrderDesk.Count("select count(*) from HLShop_Order where OrderFormID=@o and MoneyReceipt=4 and PayStatus=2 and Teameffect=1 and Cycle=1", ("o", order.id)));
        // The other buyer's unpaid order of that product moves to cycle 2.
        Assert.Equal(2, OrderDesk.Count("select Cycle from HLShop_Order where OrderFormNum=@n", ("n", other)));
        Assert.Equal(1, OrderDesk.Count("select Cycle from HLShop_Order where OrderFormID=@o", ("o", elsewhere.id)));
        Assert.Equal(0, OrderDesk.Count("select count(*) from HLUser_RecordTeam where ProductID=@p", ("p", order.product)));
    }

    [Fact]
    public async Task AnOfflineWayOfPaymentIsBookedAndAnOnlineOneGoesToTheGateway()
    {
        var seller = OrderDesk.Seller();
        var buyer = OrderDesk.Buyer();
        var order = OrderDesk.Order(seller, buyer);
        // One offline way of payment (PayType 2) and two online ones (PayType 0), each naming its
        // gateway.
        int offline = Convert.ToInt32(Db.Scalar("insert into HLShop_PayType(UserID,TypeName,PayType,OutlinePay) values(@s,'汇款',2,'银行汇款') returning TypeID", ("s", seller.userId)));
        int online = Convert.ToInt32(Db.Scalar("insert into HLShop_PayType(UserID,TypeName,PayType,OnlinePay) values(@s,'支付宝',0,'Alipay') returning TypeID", ("s", seller.userId)));
        int tenpay = Convert.ToInt32(Db.Scalar("insert into HLShop_PayType(UserID,TypeName,PayType,OnlinePay) values(@s,'财付通',0,'Tenpay') returning TypeID", ("s", seller.userId)));
        string url = "/Member/Shop_PayOrder.aspx?OrderFormNum=" + order.num;

        // Choosing the first online type leads to its gateway page, with the order number and the
        // 40.00 total in the query and the form.
        var gateway = await buyer.site.PostBackAsync(url, Goods.Fields(("PayTypeList", online.ToString())), "butSubmit");
        Assert.Equal("/PayReturn/User/Alipay/alipayto.aspx?OrderFormNum=" + order.num + "&TotalPrice=40.00", gateway.Url.PathAndQuery);
        Assert.Contains("name=\"total_fee\" value=\"40.00\"", gateway.Html);
        gateway = await buyer.site.PostBackAsync(url, Goods.Fields(("PayTypeList", tenpay.ToString())), "butSubmit");
        // The second online type leads to its own gateway page, which shows the order number.
        Assert.Equal("/PayReturn/TenpayApp/index.aspx?OrderFormNum=" + order.num, gateway.Url.PathAndQuery);
        Assert.Contains("<span id=\"TxtOrderno\">" + order.num + "</span>", gateway.Html);
        // The offline type with 15 is booked at once and ends on the payments page.
        var offlinePage = await buyer.site.PostBackAsync(url, Goods.Fields(("PayTypeList", offline.ToString()), ("Money", "15")), "butSubmit");
        Assert.Equal("/Member/Shop_PayMents.aspx", offlinePage.Url.AbsolutePath);
        Assert.Equal(1, OrderDesk.Count("select count(*) from HLShop_PayInfo where OrderFormID=@o and eBankID='OffLine' and MoneyTrue=15", ("o", order.id)));
        // SelectedPayType keeps the chosen TypeID as text, so it is cast back to compare.
        Assert.Equal(offline, OrderDesk.Count("select cast(SelectedPayType as int) from HLShop_Order where OrderFormID=@o", ("o", order.id)));
    }
}

/// <summary>The seller's refund of an order (/Member/Shop_RePayOrder.aspx).</summary>
public class RefundTests
{
    [Fact]
    public async Task SellerRefundsAPaidOrderAndTheBuyerIsTold()
    {
        var seller = OrderDesk.Seller();
        var buyer = OrderDesk.Buyer();
        var order = OrderDesk.Order(seller, buyer, "Status=1,PayStatus=1,MoneyReceipt=40");
        var page = await seller.site.GetAsync("/Member/Shop_RePayOrder.aspx?OrderFormNum=" + order.num);
        Assert.Contains("<span id=\"LabCusName\">李买家</span>", page.Html);

        // A refund of 30 with a fee of 2 and the site-message box ticked.
        var done = await seller.site.PostBackAsync(page.Html, Goods.Fields(("Money", "30"), ("TxtPoundage", "2"), ("CheckSendMesMesToCus", "on")), "Button1");

        // Success is a script alert that then sends the browser to the order's page.
        Assert.Contains("alert(' 已向用户发送站内信通知订单已经退款');location.href='Shop_BuyOrder.aspx?OrderFormNum=" + order.num, done.Html);
        Assert.Equal(1, OrderDesk.Count("select count(*) from HLShop_Order where OrderFormID=@o and PayStatus=-1", ("o", order.id)));
        // The bankroll row books the 30 refund as MoneyType 3, already confirmed by the seller.
        Assert.Equal(1, OrderDesk.Count("select count(*) from HLShop_BankrollItem where OrderFormID=@o and UserID=@b and SalerID=@s and Money=30 and MoneyType=3 and Status=1 and Memo='卖家已经确认'",
            ("o", order.id), ("b", buyer.userId), ("s", seller.userId)));
        Assert.Equal(1, OrderDesk.Messages(buyer.name, "你的订单已经退款"));
    }

    [Fact]
    public async Task ARefundIsTheSellersAndNoMoreThanWasPaid()
    {
        var seller = OrderDesk.Seller();
        var buyer = OrderDesk.Buyer();
        var order = OrderDesk.Order(seller, buyer, "Status=1,PayStatus=1,MoneyReceipt=40");
        string url = "/Member/Shop_RePayOrder.aspx?OrderFormNum=" + order.num;
        // With no order number the page answers with bare text, not a message page.
        Assert.Equal("没有应答的订单或者订单已经出局", (await seller.site.GetAsync("/Member/Shop_RePayOrder.aspx")).Html);
        // The buyer may not open the refund page for his own order.
        Assert.Equal("你没权限操作此数据", (await buyer.site.GetAsync(url)).Html);
        // An empty amount asks for one.
        Assert.Contains("请填写退款金额", (await seller.site.PostBackAsync(url, Goods.Fields(("Money", "")), "Button1")).Html);
        // 40 equals what was paid, yet 40 with a fee of 1 is refused.
        Assert.Equal("退款不能大于已付款！", Goods.Alerts(await seller.site.PostBackAsync(url, Goods.Fields(("Money", "40"), ("TxtPoundage", "1")), "Button1")));
        // The refused refunds booked nothing, and the order stays paid (PayStatus 1).
        Assert.Equal(0, OrderDesk.Count("select count(*) from HLShop_BankrollItem where OrderFormID=@o", ("o", order.id)));
        Assert.Equal(1, OrderDesk.Count("select PayStatus from HLShop_Order where OrderFormID=@o", ("o", order.id)));
    }
}

/// <summary>The group buys a member joined (/Member/Shop_buyTeam.aspx) and a group buy's tally (/Member/Shop_TeamSum.aspx).</summary>
[Collection("GroupBuys")]   // they add running group buys, which the group-buy lists count
public class GroupBuyOrderTests
{
    [Fact]
    public async Task TheTallyShowsEachTierWithItsBuyersAndTheirDeposits()
    {
        var seller = OrderDesk.Seller();
        var buyer = OrderDesk.Buyer();
        // Two tiers need 5 and 10 buyers, with a 10% deposit. The order is in tier 2 and marked as
        // remembered.
        var order = OrderDesk.Order(seller, buyer, "TeamBuyLeavel=2,Remembereffect=1", 3, "TeamNum=2,TeamName='一团,二团',TeamNumber1=5,TeamNumber2=10,TempSubScriptionRate=10");
        // One buyer is recorded in tier 2, so the tally shows 1 of the 10 needed.
        Db.Execute("insert into HLShop_TeamRecords(ProductID,TeamNum2) values(@p,1)", ("p", order.product));

        var page = await buyer.site.GetAsync($"/Member/Shop_TeamSum.aspx?ProductID={order.product}&OrderFormID={order.id}");

        Assert.Contains("<td>一团</td>", page.Html);
        Assert.Contains("<td>二团</td>", page.Html);
        Assert.Contains("<td>1 / 10</td>", page.Html);
        // The buyer's row shows quantity 2 and a deposit of 4.00 (10% of 40), not yet paid.
        Assert.Contains("<tr><td>" + buyer.name + "</td><td>13800002222</td><td>2</td><td>4.00</td><td>未付定金</td></tr>", page.Html);
        // Because the deposit is unpaid, the page links to the order to pay it.
        Assert.Contains("您还未交定金，请尽快<a href='Shop_BuyOrder.aspx?OrderFormNum=" + order.num + "'>", page.Html);
        Assert.Equal("缺少参数：ProductID", Goods.Message(await buyer.site.GetAsync("/Member/Shop_TeamSum.aspx")));
        // A fixed-price product has no tally, so it gets not found.
        var fixedPrice = OrderDesk.Order(seller, buyer);
        Assert.Equal("没有找到相关数据！", Goods.Message(await buyer.site.GetAsync("/Member/Shop_TeamSum.aspx?ProductID=" + fixedPrice.product)));
    }

    [Fact]
    public async Task MemberListsTheGroupBuysHePaidADepositForFindsOneAndSeesAllOrdersOfOne()
    {
        var seller = OrderDesk.Seller();
        var buyer = OrderDesk.Buyer();
        // a running group buy has a tier, as the group-buy list needs of each (/Tuan/Tuanlist.aspx)
        const string tier = "TeamNum=1,TeamName='一团',TeamNumber1=2,TeamPrice1=15";
        // Running and ended orders each carry a deposit of 4 received; the unpaid one carries
        // none.
        var running = OrderDesk.Order(seller, buyer, "MoneyReceipt=4", 3, tier);
        // An end date of yesterday makes this group buy over.
        var ended = OrderDesk.Order(seller, buyer, "MoneyReceipt=4", 3, tier + ",EndDate=getdate()-interval '1 day'");
        var unpaid = OrderDesk.Order(seller, buyer, "", 3, tier);
        // Another buyer's order of the running product, which must stay off this buyer's list but
        // appear in the product's record.
        string othersOrder = Goods.Order(OrderDesk.Buyer().userId, "别人", (seller.userId, seller.shopId, seller.name), running.product, 0, "TradeType=3");

        var page = await buyer.site.GetAsync("/Member/Shop_buyTeam.aspx");
        Assert.Contains("我在团购", page.Html);
        Assert.Contains(running.num, page.Html);
        Assert.Contains(ended.num, page.Html);
        // The list holds the orders this buyer paid a deposit for, running or over.
        Assert.DoesNotContain(unpaid.num, page.Html);
        Assert.DoesNotContain(othersOrder, page.Html);

        string name = Db.Scalar("select ProductName from HLShop_Product where ProductID=@p", ("p", unpaid.product)).ToString();
        // Searching by the unpaid order's product name finds it, so the search isn't limited to
        // orders with a deposit.
        var found = await buyer.site.PostBackAsync(page.Html, Goods.Fields(("TxtProductName", name)), "QuickSearch");
        Assert.Contains(unpaid.num, found.Html);
        Assert.DoesNotContain(running.num, found.Html);
        // Posting the dropdown itself as event target with value 1 narrows the list to group buys
        // that are over.
        var over = await buyer.site.PostBackAsync(page.Html, Goods.Fields(("DropDownList1", "1")), "DropDownList1", "");
        Assert.Contains(ended.num, over.Html);
        Assert.DoesNotContain(running.num, over.Html);

        // The record view lists every order of the product, other buyers' included, under the
        // product's name.
        var record = await buyer.site.GetAsync("/Member/Shop_buyTeam.aspx?action=record&productid=" + running.product);
        Assert.Contains(Db.Scalar("select ProductName from HLShop_Product where ProductID=@p", ("p", running.product)) + "——>团购记录", record.Html);
        Assert.Contains(othersOrder, record.Html);
        Assert.Equal("缺少参数：productid", Goods.Message(await buyer.site.GetAsync("/Member/Shop_buyTeam.aspx?action=record")));
    }
}

/// <summary>A seller's freight templates (/Member/Shop_AddDeliver.aspx) and printing an order (/Member/Shop_PrintOrder.aspx).</summary>
public class FreightTemplateTests
{
    /// <summary>
    /// One ordinary postal tier: default 10, increment 2, with an area price of 20 plus 5 per
    /// increment.
    /// </summary>
    static Dictionary<string, string> Form(string name) => Goods.Fields(("deliver_project_name", name), ("deliver_msg", "包邮说明"), ("has_ordinary", "true"),
        ("ordpost_default", "10"), ("ordpost_increment", "2"), ("ord_area", "北京市"), ("ord_price", "20"), ("ord_increment", "5"));

    [Fact]
    public async Task SellerAddsATemplateWithAreaFeesAndEditsIt()
    {
        var seller = OrderDesk.Seller();
        string name = Goods.Unique("模板");
        var page = await seller.site.GetAsync("/Member/Shop_AddDeliver.aspx?action=add");
        Assert.Contains("name=\"ordpost_default\"", page.Html);

        // A null event target posts the form as a plain submit.
        await seller.site.PostBackAsync(page.Html, Form(name), null);

        // The fees are stored as one deliver element in DeliverAraa, holding the area item.
        Assert.Equal(1, OrderDesk.Count("select count(*) from HLShop_DeliverType where UserID=@u and TypeName=@n and Intro='包邮说明' and DeliverAraa like '%<deliver name=\"平邮\" default=\"10\" defIncrement=\"2\"><item><area>北京市</area><price>20</price><increment>5</increment></item></deliver>%'",
            ("u", seller.userId), ("n", name)));
        // The seller has only this template, so reading its TypeID by user is unambiguous.
        int id = OrderDesk.Count("select TypeID from HLShop_DeliverType where UserID=@u", ("u", seller.userId));
        var edit = await seller.site.GetAsync($"/Member/Shop_AddDeliver.aspx?action=save&DeliverID={id}");
        Assert.Contains("value=\"" + name + "\"", edit.Html);
        Assert.Contains("name=\"ordpost_default\" value=\"10\"", edit.Html);
        // The edit page rebuilds the area row with a script call carrying the stored area and
        // prices.
        Assert.Contains("createPostageItem(_$('ordItems'), '北京市', '20', '5', ordPrefix)", edit.Html);
        // A copy of the form with a new name and the default changed to 12; the same TypeID must
        // be updated, not a new row added.
        await seller.site.PostBackAsync(edit.Html, new Dictionary<string, string>(Form(name + "改")) { ["ordpost_default"] = "12" }, null);
        Assert.Equal(1, OrderDesk.Count("select count(*) from HLShop_DeliverType where TypeID=@t and TypeName=@n and DeliverAraa like '%default=\"12\"%'", ("t", id), ("n", name + "改")));
    }

    [Fact]
    public async Task AFifthTemplateIsRefused()
    {
        var seller = OrderDesk.Seller();
        // Four templates already exist, so adding a fifth is refused.
        for (int i = 0; i < 4; i++) Db.Execute("insert into HLShop_DeliverType(UserID,TypeName) values(@u,'t')", ("u", seller.userId));
        var page = await seller.site.PostBackAsync("/Member/Shop_AddDeliver.aspx?action=add", Form("第五个"), null);
        // This page's refusal is a double-quoted script alert, read straight from the HTML.
        Assert.Equal("运费模板最多只能添加4个！", Regex.Match(page.Html, "alert\\(\"([^\"]*)\"\\)").Groups[1].Value);
        Assert.Equal(4, OrderDesk.Count("select count(*) from HLShop_DeliverType where UserID=@u", ("u", seller.userId)));
    }

    [Fact]
    public async Task ThePrintPageShowsTheOrderItIsGiven()
    {
        // A new Site with no member signed in still gets the print page.
        var page = await new Site().GetAsync("/Member/Shop_PrintOrder.aspx?PrintContent=" + Uri.EscapeDataString("<b>订单 D1</b>"));
        // The content passed in the query is rendered as given, tags included.
        Assert.Contains("<span id=\"PrintContenLab\"><b>订单 D1</b></span>", page.Html);
    }
}

/// <summary>A seller's ways of payment (/Member/Shop_PaymentType.aspx).</summary>
public class PaymentTypeTests
{
    /// <summary>
    /// The online form's values; the password defaults to one the page accepts, and a wrong one is
    /// refused in the next test.
    /// </summary>
    static Dictionary<string, string> Alipay(string name, string password = "pass1234") => Goods.Fields(("DropPayAttribute", "0"), ("ShopOnlinePaytype", "Alipay"),
        ("OnlinePayEmail", "shop@localhost"), ("Account", "2088001"), ("Md5Code", "k1"), ("TxtPayName", name), ("TxtDisCount", "0"), ("UserSavePass", password));

    [Fact]
    public async Task SellerAddsAnOnlineWayOfPaymentWithHisPasswordAndItsGatewayAccount()
    {
        var seller = OrderDesk.Seller();
        string url = "/Member/Shop_PaymentType.aspx";
        // A wrong password stops the add before any row is written.
        Assert.Equal("帐户密码不正确！", Goods.Message(await seller.site.PostBackAsync(url, Alipay("支付宝", "wrong"), "OnLinePaySubmit")));
        Assert.Equal(0, OrderDesk.Count("select count(*) from HLShop_PayType where UserID=@u", ("u", seller.userId)));

        Assert.Equal("添加成功！", Goods.Message(await seller.site.PostBackAsync(url, Alipay("支付宝"), "OnLinePaySubmit")));
        // The form's email, account and key map to PayAccount, BussinessCount and BussinesMD5Key.
        Assert.Equal(1, OrderDesk.Count("select count(*) from HLShop_PayType where UserID=@u and TypeName='支付宝' and PayType=0 and OnlinePay='Alipay' " +
            "and PayAccount='shop@localhost' and BussinessCount='2088001' and BussinesMD5Key='k1'", ("u", seller.userId)));
        // Adding an online way also writes the member's gateway setting.
        Assert.Equal(1, OrderDesk.Count("select count(*) from HL_OnlinePaySeting where UserID=@u and PartnerID='2088001' and PayKey='k1' and SysStr='alipay'", ("u", seller.userId)));

        // A second online way with another account number.
        var second = new Dictionary<string, string>(Alipay("支付宝二")) { ["Account"] = "2088002" };
        Assert.Equal("添加成功！", Goods.Message(await seller.site.PostBackAsync(url, second, "OnLinePaySubmit")));
        Assert.Equal(1, OrderDesk.Count("select count(*) from HL_OnlinePaySeting where UserID=@u and PartnerID='2088002'", ("u", seller.userId)));
        // The member still has one gateway setting, now holding the second account: the setting is
        // replaced, not added.
        Assert.Equal(1, OrderDesk.Count("select count(*) from HL_OnlinePaySeting where UserID=@u", ("u", seller.userId)));
    }

    [Fact]
    public async Task TheSellersGroupLimitsHowManyWaysOfPaymentHeHas()
    {
        var seller = OrderDesk.Seller();
        // Five ways already exist, which is the most a group 1 seller may have, so a sixth is
        // refused.
        for (int i = 0; i < 5; i++) Db.Execute("insert into HLShop_PayType(UserID,TypeName,PayType) values(@u,'t',2)", ("u", seller.userId));
        Assert.Equal("您最多只能添加5种支付方式！", Goods.Message(await seller.site.PostBackAsync("/Member/Shop_PaymentType.aspx", Alipay("第六"), "OnLinePaySubmit")));
        Assert.Equal(5, OrderDesk.Count("select count(*) from HLShop_PayType where UserID=@u", ("u", seller.userId)));
    }

    [Fact]
    public async Task SellerEditsMakesDefaultAndDeletesHisWaysOfPayment()
    {
        var seller = OrderDesk.Seller();
        // Count serves here to return the new TypeID from the insert.
        int first = OrderDesk.Count("insert into HLShop_PayType(UserID,TypeName,PayType,OutlinePay) values(@u,'汇款',2,'银行汇款') returning TypeID", ("u", seller.userId));
        int second = OrderDesk.Count("insert into HLShop_PayType(UserID,TypeName,PayType,OnlinePay,BussinesMD5Key) values(@u,'在线',0,'Alipay','old') returning TypeID", ("u", seller.userId));
        var list = await seller.site.GetAsync("/Member/Shop_PaymentType.aspx");
        // The list shows each way's id beside its name.
        Assert.Contains("<td>" + first + "</td><td>汇款</td>", list.Html);

        // gourl sets where the edit page's return link points after saving.
        var edit = await seller.site.GetAsync($"/Member/Shop_PaymentType.aspx?action=edit&Typeid={second}&gourl=Shop_BuyManageOrder.aspx");
        Assert.Contains("value=\"在线\"", edit.Html);
        // An empty Md5Code keeps the stored key: 'old' survives the edit.
        var done = await seller.site.PostBackAsync(edit.Html, Goods.Fields(("TxtPayName", "在线支付"), ("Md5Code", ""), ("UserSavePass", "pass1234")), "btnEdit");
        Assert.Equal("修改成功！", Goods.Message(done));
        Assert.Contains("href=\"Shop_BuyManageOrder.aspx\"", done.Html);
        Assert.Equal(1, OrderDesk.Count("select count(*) from HLShop_PayType where TypeID=@t and TypeName='在线支付' and BussinesMD5Key='old'", ("t", second)));

        // Picks the postback target of the set-default link placed just before the second type's
        // edit link.
        string button = System.Text.RegularExpressions.Regex.Match(list.Html, $@"href=""javascript:__doPostBack\(&#39;([^&]+lbtDefault)&#39;[^>]*>设为默认</a>\s*<a href=""Shop_PaymentType.aspx\?action=edit&amp;Typeid={second}""").Groups[1].Value;
        // The empty string is the postback's event argument.
        await seller.site.PostBackAsync(list.Html, null, button, "");
        // Only the second type is now the seller's default.
        Assert.Equal(second, OrderDesk.Count("select TypeID from HLShop_PayType where UserID=@u and IsDefault=1", ("u", seller.userId)));

        var other = OrderDesk.Seller();
        // Another seller can't delete the first type and doesn't see the second's values on its
        // edit page.
        Assert.Equal("操作失败！", Goods.Message(await other.site.GetAsync("/Member/Shop_PaymentType.aspx?Action=delete&pid=" + first)));
        Assert.DoesNotContain("value=\"在线支付\"", (await other.site.GetAsync($"/Member/Shop_PaymentType.aspx?action=edit&Typeid={second}")).Html);
        Assert.Equal("删除成功！", Goods.Message(await seller.site.GetAsync("/Member/Shop_PaymentType.aspx?Action=delete&pid=" + first)));
        Assert.Equal(0, OrderDesk.Count("select count(*) from HLShop_PayType where TypeID=@t", ("t", first)));
    }
}

/// <summary>An order's page for its buyer and seller (/Member/Shop_BuyOrder.aspx).</summary>
public class OrderPageTests
{
    static string Url(string num) => "/Member/Shop_BuyOrder.aspx?OrderFormNum=" + num;

    [Fact]
    public async Task BuyerAndSellerSeeTheOrderWithItsMoneyPaymentsAndSendingsButNobodyElse()
    {
        var seller = OrderDesk.Seller();
        var buyer = OrderDesk.Buyer();
        // The total of 45 includes 5 freight, with 40 received. A held balance payment and a sent
        // delivery row follow.
        var order = OrderDesk.Order(seller, buyer, "Status=1,PayStatus=1,MoneyReceipt=40,Deliver_TotalPrice=5,MoneyTotal=45,DeliverStatus=1");
        Db.Execute("insert into HLShop_PayInfo(OrderFormNum,OrderFormID,UserID,SalerID,eBankID,MoneyPay,MoneyTrue,Status) values(@n,@o,@b,@s,'ShopBank',40,40,'NotPaySaler')",
            ("n", order.num), ("o", order.id), ("b", buyer.userId), ("s", seller.userId));
        Db.Execute("insert into HLShop_DeliverItem(UserID,DeliverUserID,OrderID,DeliverType,ExpressCompany,ExpressNumber) values(@b,@s,@o,0,'顺丰','SF88')",
            ("b", buyer.userId), ("s", seller.userId), ("o", order.id));

        var page = await buyer.site.GetAsync(Url(order.num));

        // Total 45, received 40, so 45 - 40 = 5 is still owed.
        Assert.Contains("<span id=\"LabMoneyTotal\">45.00</span>", page.Html);
        Assert.Contains("<span id=\"Pd_ReceiveMoney\">40.00</span>", page.Html);
        Assert.Contains("<span id=\"Pd_OwnMoney\">5.00</span>", page.Html);
        Assert.Contains("支付到平台", page.Html);
        // The delivery table shows the sent state with the carrier and tracking number.
        Assert.Matches("<td>已发货</td>\\s*<td>顺丰</td><td>SF88</td>", page.Html);
        // A sent, paid order offers the buyer the receive button; confirming is already done.
        Assert.Contains("value=\"确认收货\"", page.Html);
        Assert.DoesNotContain("value=\"确认订单\"", page.Html);
        // The seller sees the payment named as paid from the mall account.
        Assert.Contains("<span id=\"lbPayName\">商城帐户支付</span>", (await seller.site.GetAsync(Url(order.num))).Html);
        // Another buyer, or a request without an order number, gets not found.
        Assert.Equal("没有找到相关数据！", Goods.Message(await OrderDesk.Buyer().site.GetAsync(Url(order.num))));
        Assert.Equal("没有找到相关数据！", Goods.Message(await buyer.site.GetAsync("/Member/Shop_BuyOrder.aspx")));
    }

    [Fact]
    public async Task SellerConfirmsTheOrderAndTellsTheBuyerBySiteMessageMailAndText()
    {
        var seller = OrderDesk.Seller();
        var buyer = OrderDesk.Buyer();
        // "137" plus the last 8 characters of a unique string makes a mobile number that only this
        // test's order carries, so the line found in the SMS log is this test's.
        string mobile = "137" + Goods.Unique("")[^8..];
        var order = OrderDesk.Order(seller, buyer, $"Mobile='{mobile}'");
        var page = await seller.site.GetAsync(Url(order.num));
        Assert.Contains("value=\"删除订单\"", page.Html);

        // All three notice boxes are ticked, so the reply lists text, site message and email in
        // that order.
        var done = await seller.site.PostBackAsync(page.Html, Goods.Fields(("CheckSendMobileMesToCus", "on"), ("CheckSendMesMesToCus", "on"),
            ("CheckSendEmailMesToCus", "on")), "ButConfirm");

        Assert.Equal("操作成功！<br/>已发送手机短信。<br/>已发送站内短信。<br/>已发送电子邮件。", Goods.Message(done));
        // Confirming sets Status 1 and leaves the order unpaid.
        Assert.Equal(1, OrderDesk.Count("select count(*) from HLShop_Order where OrderFormID=@o and Status=1 and PayStatus=0", ("o", order.id)));
        // Confirmation writes an outgoing stock document (status 2, receipt 40) with one item for
        // the 2 ordered.
        Assert.Equal(1, OrderDesk.Count("select count(*) from HLJXC_StockInfoOrder s join HLJXC_StockItemOrder i on i.InfoOrderID=s.InfoOrderID " +
            "where s.OrderID=@o and s.StockOrderType='outSell' and s.StockStatus=2 and s.ReceiptMoney=40 and i.ProductID=@p and i.StockCount=2", ("o", order.id), ("p", order.product)));
        Assert.Equal(1, OrderDesk.Messages(buyer.name, "订单确认通知"));
        // The text goes to the file named by SMS_LOG. The mail lands in the maildir "new" folder
        // under MAIL_DIR and is found by the buyer's address from Order.
        Assert.Contains(File.ReadAllLines(Environment.GetEnvironmentVariable("SMS_LOG")), l => l.Contains(mobile));
        Assert.Contains(Directory.GetFiles(Environment.GetEnvironmentVariable("MAIL_DIR") + "/new"), f => File.ReadAllText(f).Contains(buyer.name + "@localhost"));
        // Once confirmed, the order can no longer be deleted.
        Assert.DoesNotContain("value=\"删除订单\"", (await seller.site.GetAsync(Url(order.num))).Html);
    }

    [Fact]
    public async Task SellerDeletesAnUnconfirmedOrderAndChangesAnItemsPriceOfAnother()
    {
        // A group 2 seller, the group that has the promotion right.
        var seller = OrderDesk.Seller(2);
        var buyer = OrderDesk.Buyer();
        var gone = OrderDesk.Order(seller, buyer);
        var order = OrderDesk.Order(seller, buyer, "Deliver_TotalPrice=5,MoneyTotal=45");
        // Posting Butdel on the unconfirmed order's page deletes it.
        Assert.Equal("删除成功！", Goods.Message(await seller.site.PostBackAsync(Url(gone.num), null, "Butdel")));
        Assert.Equal(0, OrderDesk.Count("select count(*) from HLShop_Order where OrderFormID=@o", ("o", gone.id)));

        int item = OrderDesk.Count("select ID from HLShop_OrderItem where OrderFormID=@o", ("o", order.id));
        // Only the seller's page offers item prices for editing.
        Assert.DoesNotContain("return editPrice(", (await buyer.site.GetAsync(Url(order.num))).Html);
        var page = await seller.site.GetAsync(Url(order.num));
        // The edit call carries the item's id and its price of 20.00.
        Assert.Contains($"editPrice({item}, '20.00')", page.Html);
        // A price of 15 for 2 items gives a subtotal of 30. Goods become 30 and the total 30 + 5
        // freight = 35, with the note kept as the item's remark.
        page = await seller.site.PostBackAsync(page.Html, Goods.Fields(("hfEditItemID", item.ToString()), ("txtEditPrice", "15"), ("txtExplain", "老客户")), "btnEditPrice");

        Assert.Contains("<span id=\"LabMoneyTotal\">35.00</span>", page.Html);
        Assert.Equal(1, OrderDesk.Count("select count(*) from HLShop_OrderItem where ID=@i and TruePrice=15 and SubTotal=30 and Remark='老客户'", ("i", item)));
        Assert.Equal(1, OrderDesk.Count("select count(*) from HLShop_Order where OrderFormID=@o and MoneyGoods=30 and MoneyTotal=35", ("o", order.id)));
    }

    [Fact]
    public async Task SellerAgreesToAReturnAndTheBuyersBalanceGetsThePaymentBack()
    {
        var seller = OrderDesk.Seller();
        var buyer = OrderDesk.Buyer();
        var order = OrderDesk.Order(seller, buyer, "Status=1,PayStatus=1,MoneyReceipt=40,DeliverStatus=-1");
        var page = await seller.site.GetAsync(Url(order.num));
        // While a return is on its way, the page offers no send button.
        Assert.DoesNotContain("value=\"发货\"", page.Html);

        var done = await seller.site.PostBackAsync(page.Html, null, "ButAgreedReturn");

        Assert.Equal("操作成功！<br>已发送站内短信。", Goods.Message(done));
        // The buyer's balance of 0 gets the 40 paid back.
        Assert.Equal(40, OrderDesk.Count("select Balance from HL_User where UserID=@u", ("u", buyer.userId)));
        Assert.Equal(1, OrderDesk.Count("select count(*) from HLShop_Order where OrderFormID=@o and PayStatus=3 and DeliverStatus=-2", ("o", order.id)));
        // After agreeing, the agree button is gone.
        Assert.DoesNotContain("value=\"同意退货\"", (await seller.site.GetAsync(Url(order.num))).Html);
    }

    [Fact]
    public async Task BuyerSignsForTheGoodsAndGoodsSentFifteenDaysAgoCountAsReceived()
    {
        var seller = OrderDesk.Seller();
        var buyer = OrderDesk.Buyer();
        var order = OrderDesk.Order(seller, buyer, "Status=1,PayStatus=1,MoneyReceipt=40,DeliverStatus=1");
        // Both orders are sent a day ago; the second is then moved to 20 days ago.
        var old = OrderDesk.Order(seller, buyer, "Status=1,PayStatus=1,MoneyReceipt=40,DeliverStatus=1");
        foreach (int id in new[] { order.id, old.id })
            Db.Execute("insert into HLShop_DeliverItem(UserID,DeliverUserID,OrderID,DeliverDate) values(@b,@s,@o,getdate()-interval '1 day')", ("b", buyer.userId), ("s", seller.userId), ("o", id));
        Db.Execute("update HLShop_DeliverItem set DeliverDate=getdate()-interval '20 day' where OrderID=@o", ("o", old.id));

        // Just opening the old order's page shows it received and sets Status 2 with no button
        // pressed.
        Assert.Contains("<span id=\"DeliverStatus\">已收货</span>", (await buyer.site.GetAsync(Url(old.num))).Html);
        Assert.Equal(1, OrderDesk.Count("select count(*) from HLShop_Order where OrderFormID=@o and Status=2", ("o", old.id)));
        // The recent order needs the buyer's receive button to reach Status 2.
        Assert.Equal("操作成功！", Goods.Message(await buyer.site.PostBackAsync(Url(order.num), null, "ButCusReceive")));
        Assert.Equal(1, OrderDesk.Count("select count(*) from HLShop_Order where OrderFormID=@o and Status=2", ("o", order.id)));
    }

    [Fact]
    public async Task TheMoneyHeldFromTheBuyersBalanceGoesToTheSellerWhenHeSignsForTheGoods()
    {
        var seller = OrderDesk.Seller();
        var buyer = OrderDesk.Buyer();
        // 45 received in all; the seller starts with a balance of 10.
        var order = OrderDesk.Order(seller, buyer, "Status=1,PayStatus=1,MoneyReceipt=45,MoneyTotal=45,DeliverStatus=1");
        Db.Execute("update HL_User set Balance=10 where UserID=@s", ("s", seller.userId));
        // 40 from the buyer's balance, held by the mall; 5 through Alipay, which went to the seller's own account
        Db.Execute("insert into HLShop_PayInfo(OrderFormNum,OrderFormID,UserID,SalerID,eBankID,MoneyPay,MoneyTrue,Status) values(@n,@o,@b,@s,'ShopBank',40,40,'NotPaySaler'),(@n,@o,@b,@s,'AliPay',5,5,'NotPaySaler')",
            ("n", order.num), ("o", order.id), ("b", buyer.userId), ("s", seller.userId));

        // Signing for the goods releases the held payments.
        Assert.Equal("操作成功！", Goods.Message(await buyer.site.PostBackAsync(Url(order.num), null, "ButCusReceive")));

        // 10 + 40 = 50. The 5 paid by the gateway isn't added, and EncryptMoney is the MD5 of
        // "userId|50.00".
        Assert.Equal("50.00 " + SignedIn.Md5(seller.userId + "|50.00"), Db.Scalar("select Balance||' '||EncryptMoney from HL_User where UserID=@s", ("s", seller.userId)));
        // One account entry books the 40 as type 1, with the balance after it (50) and the order's
        // number.
        Assert.Equal("40.00 1 50.00 订单" + order.num + "货款", Db.Scalar("select string_agg(cMoney||' '||cType||' '||uBalance||' '||Remark,',') from HL_AccountDetails where UserID=@s", ("s", seller.userId)));
        // No payment of the order is left held.
        Assert.Equal(0, OrderDesk.Count("select count(*) from HLShop_PayInfo where OrderFormID=@o and Status='NotPaySaler'", ("o", order.id)));
    }

    [Fact]
    public async Task TheButtonsGoOnToSendingAndPayingAndNoSecondInvoiceIsOffered()
    {
        var seller = OrderDesk.Seller();
        var buyer = OrderDesk.Buyer();
        var order = OrderDesk.Order(seller, buyer, "Status=1,PayStatus=1,MoneyReceipt=40");
        var page = await seller.site.GetAsync(Url(order.num));
        // A paid order not yet invoiced offers the invoice button.
        Assert.Contains("value=\"开发票\"", page.Html);
        // The send button leads on to the send form.
        Assert.Contains("录 入 发 货 信 息", (await seller.site.PostBackAsync(page.Html, null, "ButSend")).Html);
        var unpaid = OrderDesk.Order(seller, buyer);
        // The pay button on an unpaid order leads to the payment form with 40.00 filled in.
        Assert.Contains("value=\"40.00\" name=\"Money\"", (await buyer.site.PostBackAsync(Url(unpaid.num), null, "Pay_Money")).Html);

        // Once Invoiced is set, the invoice button is gone.
        Db.Execute("update HLShop_Order set Invoiced=1 where OrderFormID=@o", ("o", order.id));
        Assert.DoesNotContain("value=\"开发票\"", (await seller.site.GetAsync(Url(order.num))).Html);
    }

    [Fact]
    public async Task ALockedSellerCannotBeDealtWithAndALockedBuyerIsSentToSignIn()
    {
        var seller = OrderDesk.Seller();
        var buyer = OrderDesk.Buyer();
        var order = OrderDesk.Order(seller, buyer);
        // With the seller locked, the buyer's page warns with an alert and offers no receive
        // button.
        Db.Execute("update HL_User set IsLocked=1 where UserID=@u", ("u", seller.userId));
        var page = await buyer.site.GetAsync(Url(order.num));
        Assert.Contains("alert('卖家账号被锁定，必须经过解锁才能正常交易！')", page.Html);
        Assert.DoesNotContain("value=\"确认收货\"", page.Html);

        Db.Execute("update HL_User set IsLocked=0 where UserID=@u", ("u", seller.userId));
        Db.Execute("update HL_User set IsLocked=1 where UserID=@u", ("u", buyer.userId));
        // With the seller unlocked and the buyer locked, the seller's request is redirected to the
        // sign-in page; GetNoRedirectAsync exposes that Location.
        Assert.Equal("/Passport/Login.aspx", (await seller.site.GetNoRedirectAsync(Url(order.num))).Location.OriginalString);
    }
}

/// <summary>A seller's invoices (/Member/Shop_InvoiceView.aspx) and rating the other side of a finished order (/Member/Shop_AddReview.aspx).</summary>
public class InvoiceAndReviewTests
{
    [Fact]
    public async Task SellerFindsTheInvoicesOfHisOrdersAndDrawsOne()
    {
        var seller = OrderDesk.Seller();
        var buyer = OrderDesk.Buyer();
        var order = OrderDesk.Order(seller, buyer);
        // The first invoice is for this order (type 1). The second is for another buyer (type 2),
        // and the third belongs to another seller id.
        int id = OrderDesk.Count("insert into HLShop_InvoiceItem(OrderFormID,OrderFormNum,UserName,SalerID,InvoiceType,Invoicetitle,InvoiceMoney) " +
            "values(@o,@n,@b,@s,1,'某公司',40) returning ID", ("o", order.id), ("n", order.num), ("b", buyer.name), ("s", seller.userId));
        Db.Execute("insert into HLShop_InvoiceItem(OrderFormNum,UserName,SalerID,InvoiceType,Invoicetitle) values('X1','别人',@s,2,'另一家')", ("s", seller.userId));
        Db.Execute("insert into HLShop_InvoiceItem(OrderFormNum,UserName,SalerID,Invoicetitle) values('X2',@b,@s,'别的卖家')", ("b", buyer.name), ("s", seller.userId + 100000));

        var page = await seller.site.GetAsync("/Member/Shop_InvoiceView.aspx");
        // Type 1 is listed under its ordinary-invoice label, followed by user and title.
        Assert.Contains("<td>国税普通发票</td><td>" + buyer.name + "</td><td>某公司</td>", page.Html);
        Assert.Contains("另一家", page.Html);
        // The other seller's invoice stays off this list.
        Assert.DoesNotContain("别的卖家", page.Html);
        // Filtering by this buyer and type 1 drops the type 2 invoice.
        var found = await seller.site.PostBackAsync(page.Html, Goods.Fields(("TxtUserName", buyer.name), ("DropInvoiceType", "1")), "btnQuery");
        Assert.DoesNotContain("另一家", found.Html);

        // hfHidenId picks the invoice to draw; the rest fill in its number, content, type 2 and
        // drawer.
        var drawn = await seller.site.PostBackAsync(page.Html, Goods.Fields(("hfHidenId", id.ToString()), ("txtInputer", "小王"), ("ddlInvoiceType", "2"),
            ("txtInvoiceNum", "FP001"), ("txtContent", "货款"), ("txtInvoiceDrawer", "王会计")), "btnConfirm");

        // The row now shows type 2's label with the content, the 40.00 amount, the number and the
        // drawer.
        Assert.Contains("<td>增值税发票</td><td>" + buyer.name + "</td><td>某公司</td><td>货款</td><td>40.00</td><td>FP001</td><td>王会计</td>", drawn.Html);
        Assert.Equal(1, OrderDesk.Count("select count(*) from HLShop_InvoiceItem where ID=@i and Inputer='小王' and InvoiceType=2 and Invoicetitle='某公司'", ("i", id)));
    }

    /// <summary>
    /// TransSize 0 is the buyer rating the seller and 1 the seller rating the buyer; ReviewerID is
    /// the member being rated.
    /// </summary>
    static string ReviewUrl((string num, int id, int product) order, int reviewer, string reviewerName, int side) =>
        $"/Member/Shop_AddReview.aspx?ItemID={order.id}&ProductID={order.product}&ProductName=%E8%B4%A7&ReviewerID={reviewer}&ReviewerName={reviewerName}&TransSize={side}";

    [Fact]
    public async Task BuyerRatesTheSellerOfAFinishedOrderAndChangesItOnce()
    {
        var seller = OrderDesk.Seller();
        var buyer = OrderDesk.Buyer();
        // Status 2 marks the order finished, which rating needs.
        var order = OrderDesk.Order(seller, buyer, "Status=2,PayStatus=1");
        var page = await buyer.site.GetAsync(ReviewUrl(order, seller.userId, seller.name, 0));
        Assert.Contains("评价须知", page.Html);

        Assert.Equal("评价成功！", Goods.Message(await buyer.site.PostBackAsync(page.Html, Goods.Fields(("RadioStart", "1"), ("TxtTitle", "很好"), ("TxtContent", "发货快")), "ButSave")));
        // The rating is stored against the buyer, the rated seller, the order, the product and the
        // seller's shop.
        int review = OrderDesk.Count("select ReviewsID from HLShop_Review where UserID=@b and ReviewerID=@s and OrderID=@o and ProductID=@p and ShopID=@shop " +
            "and ReviewStar=1 and ReviewTitle='很好' and ReviewContent='发货快' and TransSize=0 and ReviewerName=@sn",
            ("b", buyer.userId), ("s", seller.userId), ("o", order.id), ("p", order.product), ("shop", seller.shopId), ("sn", seller.name));
        Assert.True(review > 0);
        // the order is rated now: its rating form does not open a second time
        Assert.Contains("对不起，您不能进行评价", (await buyer.site.GetAsync(ReviewUrl(order, seller.userId, seller.name, 0))).Html);

        // The modify action addresses the rating by product, rated member and order id.
        string modify = $"/Member/Shop_AddReview.aspx?Action=modify&ProductID={order.product}&ReviewerID={seller.userId}&itemid={order.id}";
        var edit = await buyer.site.GetAsync(modify);
        Assert.Contains("评价只能被修改一次", edit.Html);
        // The change is saved, and the modify page then offers no second change.
        Assert.Equal("评价已修改！", Goods.Message(await buyer.site.PostBackAsync(edit.Html, Goods.Fields(("RadioStart", "0"), ("TxtTitle", "一般")), "ButSave")));
        Assert.Equal(1, OrderDesk.Count("select count(*) from HLShop_Review where ReviewsID=@r and ReviewStar=0 and ReviewTitle='一般'", ("r", review)));
        Assert.DoesNotContain("value=\"修改评价\"", (await buyer.site.GetAsync(modify)).Html);
    }

    [Fact]
    public async Task OnlyAFinishedOrdersOwnSidesRateAndWithAShortTitle()
    {
        var seller = OrderDesk.Seller();
        var buyer = OrderDesk.Buyer();
        var open = OrderDesk.Order(seller, buyer, "Status=1");
        // An open order (Status 1) can't be rated.
        Assert.Contains("对不起，您不能进行评价", (await buyer.site.GetAsync(ReviewUrl(open, seller.userId, seller.name, 0))).Html);
        var done = OrderDesk.Order(seller, buyer, "Status=2");
        // A member outside the order gets no submit button.
        Assert.DoesNotContain("value=\"提交评价\"", (await OrderDesk.Buyer().site.GetAsync(ReviewUrl(done, seller.userId, seller.name, 0))).Html);
        // The seller opens the buyer-rating side of the finished order.
        var page = await seller.site.GetAsync(ReviewUrl(done, buyer.userId, buyer.name, 1));
        Assert.Contains("作为买家", page.Html);
        // A title of 26 characters is refused with a bare-text reply, and nothing is saved.
        var tooLong = await seller.site.PostBackAsync(page.Html, Goods.Fields(("TxtTitle", new string('好', 26))), "ButSave");
        Assert.Equal("标题过长", tooLong.Html);
        Assert.Equal(0, OrderDesk.Count("select count(*) from HLShop_Review where OrderID=@o", ("o", done.id)));
        // The modify action on an order with no rating yet is turned away with the not-finished
        // message.
        Assert.Equal("该订单未完成,还不能评价", Goods.Message(await buyer.site.GetAsync($"/Member/Shop_AddReview.aspx?Action=modify&ProductID={done.product}&ReviewerID={seller.userId}&itemid={done.id}")));
    }
}

/// <summary>A seller's messages from buyers (/Member/Shop_Buyer_Message.aspx).</summary>
public class BuyerMessageTests
{
    /// <summary>
    /// Returns the new message's id, read through Count from the insert.
    /// </summary>
    static int Leave((Site site, int userId, string name) buyer, int seller, string text) => OrderDesk.Count(
        "insert into HLShop_Message(M_UserID,M_SenderName,M_ReceiverID,M_Content,M_UserType) values(@b,@n,@s,@c,'buyer') returning M_ID",
        ("b", buyer.userId), ("n", buyer.name), ("s", seller), ("c", text));

    [Fact]
    public async Task SellerReadsABuyersMessageAndAnswersIt()
    {
        var seller = OrderDesk.Seller();
        var buyer = OrderDesk.Buyer();
        // The buyer's instant-messaging number makes the list show a status image built from it.
        Db.Execute("update HL_UserInfo set OICQ='10001' where UserID=@u", ("u", buyer.userId));
        int id = Leave(buyer, seller.userId, "还有货吗？");

        var list = await seller.site.GetAsync("/Member/Shop_Buyer_Message.aspx");
        Assert.Contains("还有货吗？", list.Html);
        Assert.Contains("src=\"http://wpa.qq.com/pa?p=1:10001:4\"", list.Html);
        // The read view shows the message's text.
        Assert.Contains("还有货吗？", (await seller.site.GetAsync("/Member/Shop_Buyer_Message.aspx?action=read&MessageID=" + id)).Html);
        var page = await seller.site.GetAsync("/Member/Shop_Buyer_Message.aspx?action=send&MessageID=" + id);
        // The reply form quotes the buyer's message under his name.
        Assert.Contains("在【" + buyer.name + "】留言中提到：", page.Html);

        var done = await seller.site.PostBackAsync(page.Html, Goods.Fields(("txtContent", "有货，欢迎购买")), "ButdSend");

        Assert.Equal("留言发送成功！", Goods.Message(done));
        // The reply is a seller message to the buyer, linked to the original through M_ReplayID.
        Assert.Equal(1, OrderDesk.Count("select count(*) from HLShop_Message where M_ReplayID=@m and M_UserID=@s and M_ReceiverID=@b and M_ReceiverName=@bn " +
            "and M_UserType='saler' and M_Content='有货，欢迎购买'", ("m", id), ("s", seller.userId), ("b", buyer.userId), ("bn", buyer.name)));
        // Answering sets the original's status to 1.
        Assert.Equal(1, OrderDesk.Count("select M_Status from HLShop_Message where M_ID=@m", ("m", id)));
        // An id that doesn't exist gives not found.
        Assert.Equal("没有找到相关数据！", Goods.Message(await seller.site.GetAsync("/Member/Shop_Buyer_Message.aspx?action=send&MessageID=" + (id + 100000))));
    }

    [Fact]
    public async Task SellerDeletesTheTickedMessages()
    {
        var seller = OrderDesk.Seller();
        var buyer = OrderDesk.Buyer();
        // Two messages exist, and only the first is ticked for deletion.
        int gone = Leave(buyer, seller.userId, "第一条"), kept = Leave(buyer, seller.userId, "第二条");
        var page = await seller.site.GetAsync("/Member/Shop_Buyer_Message.aspx");
        // Finds the checkbox whose following hidden input holds the first message's id.
        string box = Regex.Match(page.Html, $@"name=""([^""]+\$MessageSelect)"" />\s*<input type=""hidden""[^>]*value=""{gone}""").Groups[1].Value;

        // Only that box is posted as ticked, with DelMessage as the event target.
        page = await seller.site.PostBackAsync(page.Html, new() { [box] = "on" }, "DelMessage");

        // The ticked message is deleted and left off the list, while the other stays.
        Assert.Equal(0, OrderDesk.Count("select count(*) from HLShop_Message where M_ID=@m", ("m", gone)));
        Assert.DoesNotContain("第一条", page.Html);
        Assert.Contains("第二条", page.Html);
        Assert.Equal(1, OrderDesk.Count("select count(*) from HLShop_Message where M_ID=@m", ("m", kept)));
    }
}
