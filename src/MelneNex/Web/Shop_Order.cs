using System;
using System.Data;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// The orders (HLShop_Order; CreateOrder writes them). Status -1 cancelled, 0 waiting, 1
    /// confirmed, 2 done; PayStatus 0 unpaid, 1 paid, 2 deposit paid, 3 refunded; TradeType the
    /// product type. An auction bid is an order of TradeType 2: AuctionEndPrice the bidder's
    /// highest price, MoneyGoods the price he stands at, Status 1 while he leads.
    /// </summary>
    public class Shop_Order : BllBase
    {
        public Shop_Order()
        {
        }

        public Shop_Order(Conn conn) : base(conn)
        {
        }

        private const string ItemsOf = "OrderFormID in (select OrderFormID from HLShop_OrderItem where ProductID=@p0)";

        /// <summary>The order's row (an empty table when there is none).</summary>
        public DataTable GetOrderByOrderFormNum(string OrderFormNum)
        {
            return Table("select * from HLShop_Order where OrderFormNum=@p0", OrderFormNum ?? "");
        }

        /// <summary>The order's row, as GetOrderByOrderFormNum.</summary>
        public DataTable GetOrderInfo(string OrderFormNum)
        {
            return GetOrderByOrderFormNum(OrderFormNum);
        }

        public DataTable GetOrderByOrderID(int OrderFormID)
        {
            return Table("select * from HLShop_Order where OrderFormID=@p0", OrderFormID);
        }

        /// <summary>The order's row with what it has been paid (MoneyReceipt, PayTime).</summary>
        public DataTable GetOrderAreadyByOrderID(int OrderFormID)
        {
            return GetOrderByOrderID(OrderFormID);
        }

        /// <summary>
        /// The order with its items (one row an item: ProductID, ProductName, Quantity, TruePrice) and
        /// the seller's Alipay account (BussinessCount, PayAccount, BussinesMD5Key).
        /// </summary>
        public DataTable GetAllByOrderFormNum(string OrderFormNum)
        {
            return Table("select o.*,i.ID as ItemID,i.ProductName,i.Quantity,i.TruePrice,i.SubTotal,t.BussinessCount,t.PayAccount,t.BussinesMD5Key"
                + " from HLShop_Order o join HLShop_OrderItem i on i.OrderFormID=o.OrderFormID"
                + " left join HLShop_PayType t on t.TypeID=(select min(TypeID) from HLShop_PayType where UserID=o.SalerID and OnlinePay='Alipay' and IsDisabled=0)"
                + " where o.OrderFormNum=@p0 order by i.ID", OrderFormNum ?? "");
        }

        /// <summary>The order with its first item and the seller's Tenpay account (BussinessCount, PayAccount, BussinesMD5Key).</summary>
        public DataTable GetTenPayByOrderFormNum(string OrderFormNum)
        {
            return Table("select o.*,i.ProductName,i.Quantity,t.BussinessCount,t.PayAccount,t.BussinesMD5Key from HLShop_Order o"
                + " left join HLShop_OrderItem i on i.ID=(select min(ID) from HLShop_OrderItem where OrderFormID=o.OrderFormID)"
                + " left join HLShop_PayType t on t.TypeID=(select min(TypeID) from HLShop_PayType where UserID=o.SalerID and OnlinePay='Tenpay' and IsDisabled=0)"
                + " where o.OrderFormNum=@p0", OrderFormNum ?? "");
        }

        /// <summary>
        /// Sets the order's PayStatus (-1: the seller refunded it), DeliverStatus (1 sent) and Status
        /// (1 confirmed); "" leaves one as it is.
        /// </summary>
        public bool updateStatus(string OrderFormNum, string PayStatus, string DeliverStatus, string Status)
        {
            string set = "UpdateTime=getdate()";
            if (Status != "") set += ",Status=" + StaticFun.ToInt32(Status);
            if (DeliverStatus != "") set += ",DeliverStatus=" + StaticFun.ToInt32(DeliverStatus);
            if (PayStatus != "") set += ",PayStatus=" + StaticFun.ToInt32(PayStatus);
            return Execute("update HLShop_Order set " + set + " where OrderFormNum=@p0", OrderFormNum ?? "") > 0;
        }

        /// <summary>Removes the order (by OrderFormID, as text) and its items.</summary>
        public bool DeleteOrder(string OrderFormID)
        {
            int id = StaticFun.ToInt32(OrderFormID);
            Execute("delete from HLShop_OrderItem where OrderFormID=@p0", id);
            return Execute("delete from HLShop_Order where OrderFormID=@p0", id) > 0;
        }

        /// <summary>The buyer's orders (HLShop_Order as a): where is "" or conditions on them; TelPhone, when given, a part of the order's phone or mobile.</summary>
        public DataTable GetBuyOrder(string TelPhone, string where, int UserID, params IDbDataParameter[] ps)
        {
            return TableWith("select a.* from HLShop_Order a where a.UserID=@p0"
                + (string.IsNullOrEmpty(TelPhone) ? "" : " and (a.Phone like '%'+@p1+'%' or a.Mobile like '%'+@p1+'%')")
                + (string.IsNullOrEmpty(where) || where.Trim() == "" ? "" : " and (" + where + ")") + " order by a.OrderFormID desc", ps, UserID, TelPhone ?? "");
        }

        #region 拍卖

        /// <summary>
        /// The leading bid of the product's auction in that cycle: the highest AuctionEndPrice,
        /// the earliest first; with needDeposit only bids whose deposit is paid. Columns
        /// OrderFormID, UserID, AuctionEndPrice, MoneyGoods.
        /// </summary>
        public DataTable GetMaxAuctionPriceByProductID(int ProductID, int Cycle, bool needDeposit)
        {
            return Table("select top 1 OrderFormID,UserID,AuctionEndPrice,MoneyGoods from HLShop_Order where TradeType=2 and Status<>-1 and Cycle=@p1 and " + ItemsOf
                + (needDeposit ? " and MoneyReceipt>0" : "") + " order by AuctionEndPrice desc,OrderFormID", ProductID, Cycle);
        }

        /// <summary>The member's latest bid on the product in that cycle (MoneyReceipt: his deposit).</summary>
        public DataTable GetLastOrder(int ProductID, int UserID, int Cycle)
        {
            return Table("select top 1 * from HLShop_Order where TradeType=2 and UserID=@p1 and Cycle=@p2 and " + ItemsOf + " order by OrderFormID desc", ProductID, UserID, Cycle);
        }

        /// <summary>The member's bids on the product, newest first.</summary>
        public DataTable GetBuyerAuctionOrderByProductID(int ProductID, int UserID)
        {
            return Table("select * from HLShop_Order where TradeType=2 and UserID=@p1 and " + ItemsOf + " order by OrderFormID desc", ProductID, UserID);
        }

        // The other bids of the same auction and cycle as the order.
        private const string OtherBids = " where TradeType=2 and OrderFormID<>@p0 and Cycle=(select Cycle from HLShop_Order where OrderFormID=@p0)"
            + " and OrderFormID in (select OrderFormID from HLShop_OrderItem where ProductID=(select min(ProductID) from HLShop_OrderItem where OrderFormID=@p0))";

        /// <summary>The bid leads its auction (Status 1); the other bids of the auction no longer do.</summary>
        public void AddAuctionOrderByAgent(int OrderFormID)
        {
            Execute("update HLShop_Order set Status=0" + OtherBids, OrderFormID);
            Execute("update HLShop_Order set Status=1,UpdateTime=getdate() where OrderFormID=@p0", OrderFormID);
        }

        /// <summary>An automatic bid for the order: it now stands at that price, leading (Status 1) or not (0).</summary>
        public void AddAuctionOrderByAgent(decimal Price, int OrderFormID, int Status)
        {
            Execute("update HLShop_Order set MoneyGoods=@p1,MoneyTotal=@p1+Deliver_TotalPrice+Invoice_TotalPrice,Status=@p2,UpdateTime=getdate() where OrderFormID=@p0",
                OrderFormID, Price, Status);
        }

        /// <summary>The bid leads at that price; the other bids of the auction no longer do.</summary>
        public bool SetOrderLead(int OrderFormID, decimal Price)
        {
            Execute("update HLShop_Order set Status=0" + OtherBids, OrderFormID);
            return Execute("update HLShop_Order set Status=1,MoneyGoods=@p1,MoneyTotal=@p1+Deliver_TotalPrice+Invoice_TotalPrice,UpdateTime=getdate() where OrderFormID=@p0",
                OrderFormID, Price) > 0;
        }

        #endregion

        #region 团购

        /// <summary>The product's group-buy orders with their buyers' quantities, newest first.</summary>
        public DataTable GetAllTeamOrderForm(int ProductID)
        {
            return Table("select o.*,i.Quantity,i.TruePrice from HLShop_Order o join HLShop_OrderItem i on i.OrderFormID=o.OrderFormID where o.TradeType=3 and i.ProductID=@p0"
                + " order by o.OrderFormID desc", ProductID);
        }

        /// <summary>The product's group-buy orders of that cycle, effect (Teameffect) and tier, with their quantities.</summary>
        public DataTable GetSalerTeamBuyOrderByProductID(int ProductID, int Cycle, int Teameffect, int TeamBuyLeavel)
        {
            return Table("select o.*,i.Quantity,i.TruePrice from HLShop_Order o join HLShop_OrderItem i on i.OrderFormID=o.OrderFormID where o.TradeType=3 and i.ProductID=@p0"
                + " and o.Cycle=@p1 and o.Teameffect=@p2 and o.TeamBuyLeavel=@p3 order by o.OrderFormID", ProductID, Cycle, Teameffect, TeamBuyLeavel);
        }

        #endregion
    }
}
