using System;
using System.Collections.Generic;
using System.Data;
using MelneNex.Common;

namespace MelneNex.Web.Shop
{
    /// <summary>
    /// Writes orders (HLShop_Order with its HLShop_OrderItem rows). The caller sets the buyer,
    /// seller, address and money properties, then AddOrder (one product bought on the site) or
    /// OrderAddHand (an order the seller types in). An order's money: MoneyGoods the goods,
    /// Deliver_TotalPrice the freight, Invoice_TotalPrice the tax on an invoice, less a coupon,
    /// make MoneyTotal.
    /// </summary>
    public class CreateOrder : BllBase
    {
        public int UserID;
        public string BuyerName = "";
        public int SalerID;
        public string SalerName = "";
        public int ShopID;
        /// <summary>The product type bought (1 fixed price ... 5 points).</summary>
        public int TradeType = 1;
        public string Remark = "";
        public string ContacterName = "";
        public string Province = "";
        public string City = "";
        public string Area = "";
        public string Address = "";
        public string ZipCode = "";
        public string Phone = "";
        public string Mobile = "";
        public string Email = "";
        /// <summary>Order status: 0 waiting, 1 confirmed (an auction bid: leading), 2 done.</summary>
        public int Status;
        public int PayStatus;
        public int DeliverStatus;
        public int SelectedPayType;
        /// <summary>The goods' money; 0 lets AddOrder take price times quantity.</summary>
        public decimal MoneyGoods;
        public int Cycle = 1;
        /// <summary>The group-buy tier chosen (0 for other goods).</summary>
        public int TeamBuyLeavel;
        /// <summary>An auction bid's highest price.</summary>
        public decimal AuctionEndPrice;
        public DateTime UpdateTime = DateTime.Now;
        public string DeliverTypeName = "";
        /// <summary>The freight of the first item and of each further one.</summary>
        public decimal DeliverPrice;
        public decimal Increment;
        public int DeliverTypeID;
        /// <summary>The freight chosen, as the "key#value$..." text of Shop_DeliverType (or the freight typed in).</summary>
        public string DeliverCharge = "";
        /// <summary>The invoice wanted (its kind), when one is.</summary>
        public string InvoiceType = "";
        /// <summary>The spec chosen.</summary>
        public string GuiGe = "";
        /// <summary>One piece whatever the quantity (auctions and group buys): the freight is the first item's only.</summary>
        public bool isSingle;
        /// <summary>The new order's ID and number (a number can be given before OrderAddHand).</summary>
        public int OrderFormID;
        public string OrderFormNum = "";
        public string ErrMsg = "";

        public CreateOrder()
        {
        }

        public CreateOrder(Conn conn) : base(conn)
        {
        }

        private static string NewOrderFormNum()
        {
            return DateTime.Now.ToString("yyyyMMddHHmmss") + Text.Random(6, 0);
        }

        // Writes the order from the properties; the new OrderFormID.
        private int InsertOrder(int productID, decimal goods, decimal freight, decimal invoice, decimal invoiceRate, bool needInvoice, int couponItemID, decimal total)
        {
            if (OrderFormNum == "") OrderFormNum = NewOrderFormNum();
            return StaticFun.ToInt32(Scalar("insert into HLShop_Order(OrderFormNum,UserID,SalerID,ShopID,ProductID,BuyerName,SalerName,ContacterName,Province,City,Area,"
                + "Address,ZipCode,Phone,Mobile,Email,Remark,Status,PayStatus,DeliverStatus,TradeType,Cycle,TeamBuyLeavel,AuctionEndPrice,MoneyGoods,"
                + "Deliver_TotalPrice,Invoice_TotalPrice,InvoiceRate,NeedInvoice,InvoiceContent,MoneyTotal,SelectedPayType,DeliverTypeName,DeliverTypeID,"
                + "DeliverCharge,GuiGe,CouponItemID,UpdateTime) values(@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8,@p9,@p10,@p11,@p12,@p13,@p14,@p15,@p16,@p17,@p18,"
                + "@p19,@p20,@p21,@p22,@p23,@p24,@p25,@p26,@p27,@p28,@p29,@p30,@p31,@p32,@p33,@p34,@p35,@p36,@p37);select @@IDENTITY",
                OrderFormNum, UserID, SalerID, ShopID, productID, BuyerName ?? "", SalerName ?? "", ContacterName ?? "", Province ?? "", City ?? "", Area ?? "",
                Address ?? "", ZipCode ?? "", Phone ?? "", Mobile ?? "", Email ?? "", Remark ?? "", Status, PayStatus, DeliverStatus, TradeType, Cycle, TeamBuyLeavel,
                AuctionEndPrice, goods, freight, invoice, invoiceRate, needInvoice, needInvoice ? InvoiceType ?? "" : "", total, SelectedPayType,
                DeliverTypeName ?? "", DeliverTypeID, DeliverCharge ?? "", GuiGe ?? "", couponItemID, UpdateTime));
        }

        private void InsertItem(DataRow product, int quantity, decimal price)
        {
            Execute("insert into HLShop_OrderItem(OrderFormID,OrderFormNum,ProductID,ProductName,SalerID,Quantity,PUnit,StandPrice,TruePrice,SubTotal,Color) "
                + "values(@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8,@p9,@p10)", OrderFormID, OrderFormNum, StaticFun.ToInt32(product["ProductID"]),
                StaticFun.IsNull(product["ProductName"]), SalerID, quantity, StaticFun.IsNull(product["PUnit"]), StaticFun.ToDecimal2(product["StandPrice"]),
                price, price * quantity, GuiGe ?? "");
        }

        /// <summary>
        /// Writes the order for one product: quantity at price, the freight (DeliverCharge for the
        /// first item, Increment for each further one unless isSingle), the invoice tax at the
        /// product's TaxRate when NeedInvoice is 1, less the buyer's coupon when it is his, unused
        /// and the order reaches its least total (the coupon is then marked used by the order).
        /// Sets OrderFormID and OrderFormNum; false (ErrMsg says why) when there is no such product.
        /// </summary>
        public bool AddOrder(int ProductID, int Quantity, int NeedInvoice, decimal Price, decimal DeliverCharge, decimal Increment, int CouponItemID)
        {
            DataTable product = Table("select * from HLShop_Product where ProductID=@p0", ProductID);
            if (product.Rows.Count == 0)
            {
                ErrMsg = Language.Get("Common/NotData");
                return false;
            }
            DataRow row = product.Rows[0];
            decimal goods = MoneyGoods > 0 ? MoneyGoods : Price * Quantity;
            decimal freight = DeliverCharge + (isSingle ? 0 : Math.Max(0, Quantity - 1)) * Increment;
            decimal rate = NeedInvoice == 1 ? StaticFun.ToDecimal2(row["TaxRate"]) : 0;
            decimal invoice = Math.Round(goods * rate / 100, 2);
            decimal coupon = 0;
            if (CouponItemID > 0)
            {
                DataTable item = new MelneNex.Data.Bll.CouponItem().GetListByItemID(CouponItemID.ToString());
                if (item.Rows.Count > 0 && StaticFun.IsNull(item.Rows[0]["UserName"]) == BuyerName && StaticFun.ToInt32(item.Rows[0]["UseOrderID"]) == 0
                    && goods + freight >= StaticFun.ToDecimal2(item.Rows[0]["NeedsMoney"]))
                    coupon = StaticFun.ToDecimal2(item.Rows[0]["CouponParvalue"]);
                else
                    CouponItemID = 0;
            }
            OrderFormID = InsertOrder(ProductID, goods, freight, invoice, rate, NeedInvoice == 1, CouponItemID, Math.Max(0, goods + freight + invoice - coupon));
            if (OrderFormID <= 0)
            {
                ErrMsg = Language.Get("Common/NotData");
                return false;
            }
            InsertItem(row, Quantity, Price);
            if (CouponItemID > 0)
                Execute("update HLShop_CouponItem set UseOrderID=@p0,UseTime=getdate() where CouponItemID=@p1", OrderFormID, CouponItemID);
            return true;
        }

        /// <summary>
        /// Writes an order the seller typed in: products as "ProductID,Quantity,Price" joined by
        /// "|" (no price: the product's StandPrice), the freight DeliverCharge as typed, the invoice
        /// tax of each product when needInvoice is "1". The new OrderFormID (0 when no product was
        /// taken).
        /// </summary>
        public int OrderAddHand(string products, string needInvoice)
        {
            List<object[]> items = new List<object[]>();
            decimal goods = 0, invoice = 0;
            foreach (string part in (products ?? "").Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] f = part.Split(',');
                DataTable product = Table("select * from HLShop_Product where ProductID=@p0", StaticFun.ToInt32(f[0]));
                int quantity = f.Length > 1 ? StaticFun.ToInt32(f[1]) : 1;
                if (product.Rows.Count == 0 || quantity <= 0) continue;
                DataRow row = product.Rows[0];
                decimal price = f.Length > 2 && f[2] != "" ? StaticFun.ToDecimal2(f[2]) : StaticFun.ToDecimal2(row["StandPrice"]);
                goods += price * quantity;
                if (needInvoice == "1") invoice += Math.Round(price * quantity * StaticFun.ToDecimal2(row["TaxRate"]) / 100, 2);
                items.Add(new object[] { row, quantity, price });
            }
            if (items.Count == 0) return 0;
            decimal freight = StaticFun.ToDecimal2(DeliverCharge);
            OrderFormID = InsertOrder(StaticFun.ToInt32(((DataRow)items[0][0])["ProductID"]), goods, freight, invoice, 0, needInvoice == "1", 0, goods + freight + invoice);
            foreach (object[] item in items) InsertItem((DataRow)item[0], (int)item[1], (decimal)item[2]);
            return OrderFormID;
        }

        /// <summary>
        /// The seller sets an item's price (with a note): the item's TruePrice and SubTotal and its
        /// order's money follow. The rows changed (0 when it is not the seller's).
        /// </summary>
        public int EditOrderItemPrice(int ItemID, decimal Price, string Explain)
        {
            int changed = Execute("update HLShop_OrderItem set TruePrice=@p0,SubTotal=@p0*Quantity,Remark=@p1 where ItemID=@p2 and SalerID=@p3",
                Price, Explain ?? "", ItemID, SalerID);
            if (changed > 0)
                Execute("update HLShop_Order set MoneyGoods=(select sum(SubTotal) from HLShop_OrderItem where OrderFormID=HLShop_Order.OrderFormID),"
                    + "MoneyTotal=(select sum(SubTotal) from HLShop_OrderItem where OrderFormID=HLShop_Order.OrderFormID)+Deliver_TotalPrice+Invoice_TotalPrice,"
                    + "UpdateTime=getdate() where OrderFormID=(select OrderFormID from HLShop_OrderItem where ItemID=@p0)", ItemID);
            return changed;
        }

        /// <summary>The member has already ordered the seckill (promotion) product.</summary>
        public bool UserOneSecondsKill(int UserID, int ProductID)
        {
            return Count("select count(*) from HLShop_Order o join HLShop_OrderItem i on i.OrderFormID=o.OrderFormID where o.UserID=@p0 and i.ProductID=@p1"
                + " and o.TradeType=4 and o.Status<>-1", UserID, ProductID) > 0;
        }

        /// <summary>
        /// The cart's products grouped by shop, in the order the shops first come: shopID,
        /// shopName, DeliverType (the first product's freight template) and productIDS,
        /// productNums, productPrices (the shop's items, each followed by ",").
        /// </summary>
        public DataTable CreatOrderByDeliverType(string[] productIDs, string[] productNums, int UserID, string[] productPrices)
        {
            DataTable result = new DataTable();
            result.Columns.Add("shopID", typeof(int));
            foreach (string name in new[] { "shopName", "DeliverType", "productIDS", "productNums", "productPrices" }) result.Columns.Add(name, typeof(string));
            result.Columns.Add("UserID", typeof(int));
            for (int i = 0; i < productIDs.Length; i++)
            {
                DataTable product = Table("select p.ProductID,p.DeliverType,s.ShopID,s.ShopName from HLShop_Product p join HLShop_Shop s on s.ShopID=p.ShopID where p.ProductID=@p0",
                    StaticFun.ToInt32(productIDs[i]));
                if (product.Rows.Count == 0) continue;
                DataRow p = product.Rows[0];
                int shopID = StaticFun.ToInt32(p["ShopID"]);
                DataRow[] found = result.Select("shopID=" + shopID);
                DataRow row = found.Length > 0 ? found[0] : result.Rows.Add(shopID, StaticFun.IsNull(p["ShopName"]), StaticFun.IsNull(p["DeliverType"]), "", "", "", UserID);
                row["productIDS"] = row["productIDS"] + StaticFun.IsNull(p["ProductID"]) + ",";
                row["productNums"] = row["productNums"] + (i < productNums.Length ? productNums[i] : "1") + ",";
                row["productPrices"] = row["productPrices"] + (i < productPrices.Length ? productPrices[i] : "0") + ",";
            }
            return result;
        }
    }
}
