using System;
using System.Data;
using System.Web;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// What happens to an order's money: payment from the member's balance (the mall's bank,
    /// eBankID "ShopBank"), online (the gateway's answer) or offline, deposits, refunds, receipt,
    /// and the group-buy deposits' bookkeeping. Each payment is a HLShop_PayInfo row (MoneyTrue:
    /// the money paid; Status "pay" when paid, "NotPaySaler" while the mall still holds it for
    /// the seller); the order's MoneyReceipt sums them, PayStatus 1 once MoneyTotal is paid, 2
    /// for a part (a deposit), 3 refunded.
    /// </summary>
    public class OrderAction : BllBase
    {
        public OrderAction()
        {
        }

        public OrderAction(Conn conn) : base(conn)
        {
        }

        private DataRow Order(string where, object value)
        {
            DataTable dt = Table("select * from HLShop_Order where " + where + "=@p0", value);
            return dt.Rows.Count > 0 ? dt.Rows[0] : null;
        }

        // Adds the payment to the order and records it.
        private void Receive(DataRow order, decimal pay, decimal fee, string bank, string status, string remark)
        {
            int id = StaticFun.ToInt32(order["OrderFormID"]);
            decimal received = StaticFun.ToDecimal2(order["MoneyReceipt"]) + pay;
            int payStatus = received >= StaticFun.ToDecimal2(order["MoneyTotal"]) ? 1 : 2;
            Execute("update HLShop_Order set MoneyReceipt=@p1,PayStatus=@p2,PayTime=getdate(),UpdateTime=getdate() where OrderFormID=@p0", id, received, payStatus);
            Execute("insert into HLShop_PayInfo(OrderFormNum,OrderFormID,UserID,UserName,SalerID,eBankID,MoneyPay,MoneyTrue,Fee,Status,Remark) "
                + "values(@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p6,@p7,@p8,@p9)", StaticFun.IsNull(order["OrderFormNum"]), id, StaticFun.ToInt32(order["UserID"]),
                StaticFun.IsNull(order["BuyerName"]), StaticFun.ToInt32(order["SalerID"]), bank, pay, fee, status, remark ?? "");
        }

        /// <summary>
        /// Pays the order from the member's balance: pay and the fee leave it (with isPay false the
        /// pay is a deposit and is frozen, FreezeMoney). The seller's fee (payWay 1 or 2: the seller
        /// bears it) is kept from what the mall passes on. False when the balance is short or there
        /// is no such order.
        /// </summary>
        public bool ShopBankPayOrder(int UserID, int OrderFormID, decimal pay, string remark, decimal fee, bool isPay, string payWay, decimal receiveFee)
        {
            DataRow order = Order("OrderFormID", OrderFormID);
            if (order == null || pay <= 0) return false;
            if (Execute("update HL_User set Balance=Balance-@p1,FreezeMoney=FreezeMoney+@p2 where UserID=@p0 and Balance>=@p1",
                UserID, pay + fee, isPay ? 0m : pay) == 0) return false;
            Receive(order, pay, fee + receiveFee, "ShopBank", isPay ? "NotPaySaler" : "pay", remark);
            return true;
        }

        /// <summary>
        /// The gateway says the order (by number) is paid: the rest of MoneyTotal is received, as paid
        /// ("Pay") or held by the mall for the seller until the buyer signs for the goods ("NotPaySaler").
        /// </summary>
        public bool PayReturn(string OrderFormNum, string status)
        {
            DataRow order = Order("OrderFormNum", OrderFormNum ?? "");
            if (order == null || (status != "Pay" && status != "NotPaySaler")) return false;
            decimal rest = StaticFun.ToDecimal2(order["MoneyTotal"]) - StaticFun.ToDecimal2(order["MoneyReceipt"]);
            if (rest > 0) Receive(order, rest, 0, "AliPay", status == "Pay" ? "pay" : "NotPaySaler", "在线支付");
            return true;
        }

        /// <summary>The seller records an offline payment of the whole order with his way of payment TypeID.</summary>
        public bool OffLinePayOrder(int OrderFormID, int TypeID, string remark)
        {
            DataRow order = Order("OrderFormID", OrderFormID);
            if (order == null) return false;
            Execute("update HLShop_Order set SelectedPayType=@p1 where OrderFormID=@p0", OrderFormID, TypeID);
            decimal rest = StaticFun.ToDecimal2(order["MoneyTotal"]) - StaticFun.ToDecimal2(order["MoneyReceipt"]);
            Receive(order, Math.Max(0, rest), 0, "OffLine", "pay", remark);
            return true;
        }

        /// <summary>A payment of the order made offline (bank, post) on that date with way of payment PayType.</summary>
        public bool OffLinePayOrder(int OrderFormID, int UserID, decimal pay, DateTime date, int PayType, string remark)
        {
            DataRow order = Order("OrderFormID", OrderFormID);
            if (order == null) return false;
            Execute("update HLShop_Order set SelectedPayType=@p1 where OrderFormID=@p0", OrderFormID, PayType);
            Receive(order, pay, 0, "OffLine", "pay", (remark ?? "") + " " + date.ToString("yyyy-MM-dd"));
            return true;
        }

        /// <summary>
        /// Pays the order online with the seller's way of payment PayType: the member is sent to
        /// the site's gateway page of its OnlinePay with the order (Tenpay's index.aspx, else
        /// Alipay's alipayto.aspx; each builds the gateway's request for what the order still owes).
        /// </summary>
        public void PayOrderOnline(int UserID, string OrderFormNum, int OrderFormID, int PayType, decimal pay, string remark, string callBackShowUrl, bool isOnLine)
        {
            Execute("update HLShop_Order set SelectedPayType=@p1,Remark=case when @p2='' then Remark else @p2 end where OrderFormID=@p0", OrderFormID, PayType, remark ?? "");
            string num = HttpUtility.UrlEncode(OrderFormNum);
            HttpContext.Current.Response.Redirect(StaticFun.IsNull(Scalar("select OnlinePay from HLShop_PayType where TypeID=@p0", PayType)) == "Tenpay"
                ? "~/PayReturn/TenpayApp/index.aspx?OrderFormNum=" + num
                : "~/PayReturn/User/Alipay/alipayto.aspx?OrderFormNum=" + num + "&TotalPrice=" + pay.ToString(System.Globalization.CultureInfo.InvariantCulture), false);
        }

        /// <summary>
        /// The buyer signs for the goods: the order is done, its sendings received, and what the mall
        /// held of his balance payments goes to the seller's balance (an income in HL_AccountDetails).
        /// </summary>
        public bool CusReceive(int OrderFormID)
        {
            Execute("update HLShop_DeliverItem set Received=1,ReceiveDate=getdate() where OrderID=@p0 and Received=0", OrderFormID);
            DataRow order = Order("OrderFormID", OrderFormID);
            decimal held = StaticFun.ToDecimal2(Scalar("select sum(MoneyTrue) from HLShop_PayInfo where OrderFormID=@p0 and Status='NotPaySaler' and eBankID='ShopBank'", OrderFormID));
            if (order != null && held > 0)
            {
                int saler = StaticFun.ToInt32(order["SalerID"]);
                decimal balance = StaticFun.ToDecimal2(Scalar("select Balance from HL_User where UserID=@p0", saler)) + held;
                Execute("update HL_User set Balance=Balance+@p1,EncryptMoney=@p2 where UserID=@p0", saler, held, Text.GetUserBalanceKey(saler, balance));
                Execute("insert into HL_AccountDetails(UserID,cMoney,cType,uBalance,CreateTime,Remark) values(@p0,@p1,1,@p2,getdate(),@p3)",
                    saler, held, balance, "订单" + order["OrderFormNum"] + "货款");
            }
            Execute("update HLShop_PayInfo set Status='pay' where OrderFormID=@p0 and Status='NotPaySaler'", OrderFormID);
            return Execute("update HLShop_Order set Status=2,DeliverStatus=3,UpdateTime=getdate() where OrderFormID=@p0", OrderFormID) > 0;
        }

        /// <summary>Gives the buyer back what the order received into his balance; the order is refunded, cancelled and its goods returned (DeliverStatus -2).</summary>
        public bool ShopBankReturnOrder(int OrderFormID)
        {
            DataRow order = Order("OrderFormID", OrderFormID);
            if (order == null) return false;
            decimal received = StaticFun.ToDecimal2(order["MoneyReceipt"]);
            if (received > 0)
            {
                Execute("update HL_User set Balance=Balance+@p1 where UserID=@p0", StaticFun.ToInt32(order["UserID"]), received);
                Execute("insert into HLShop_PayInfo(OrderFormNum,OrderFormID,UserID,UserName,SalerID,eBankID,MoneyPay,MoneyTrue,Status,Remark) "
                    + "values(@p0,@p1,@p2,@p3,@p4,'ShopBank',@p5,@p5,'return','退款')", StaticFun.IsNull(order["OrderFormNum"]), OrderFormID,
                    StaticFun.ToInt32(order["UserID"]), StaticFun.IsNull(order["BuyerName"]), StaticFun.ToInt32(order["SalerID"]), -received);
            }
            return Execute("update HLShop_Order set MoneyReceipt=0,PayStatus=3,Status=-1,DeliverStatus=-2,UpdateTime=getdate() where OrderFormID=@p0", OrderFormID) > 0;
        }

        #region 团购定金

        /// <summary>The member who paid a deposit joins the tier he booked (HLShop_TeamRecords, TeamNumN + 1).</summary>
        public void ProcessingTeamData(int UserID, int ProductID, int TeamLeavel, int TeamNum)
        {
            if (TeamLeavel < 1 || TeamLeavel > 5 || TeamLeavel > Math.Max(TeamNum, 1)) return;
            if (Execute("update HLShop_TeamRecords set TeamNum" + TeamLeavel + "=TeamNum" + TeamLeavel + "+1 where ProductID=@p0", ProductID) == 0)
                Execute("insert into HLShop_TeamRecords(ProductID,TeamNum" + TeamLeavel + ") values(@p0,1)", ProductID);
        }

        /// <summary>The cycle's group-buy orders with a deposit paid are remembered as booked (Remembereffect 1).</summary>
        public void UpdataTeamRemembereffectOrder(int ProductID, int Cycle)
        {
            Execute("update HLShop_Order set Remembereffect=1 where TradeType=3 and Cycle=@p1 and MoneyReceipt>0 and OrderFormID in "
                + "(select OrderFormID from HLShop_OrderItem where ProductID=@p0)", ProductID, Cycle);
        }

        /// <summary>Exactly one order of the cycle has paid its deposit (the group buy is formed by the first).</summary>
        public bool JustPaysMoneyAndquantity(int ProductID, int Cycle, decimal SubScriptionRate)
        {
            return SubScriptionRate > 0 && Count("select count(*) from HLShop_Order where TradeType=3 and Cycle=@p1 and MoneyReceipt>0 and OrderFormID in "
                + "(select OrderFormID from HLShop_OrderItem where ProductID=@p0)", ProductID, Cycle) == 1;
        }

        /// <summary>Clears the product's bookings (HLUser_RecordTeam) and tier counts when a cycle's group buy is formed.</summary>
        public void ClearRecord(int ProductID, int Cycle)
        {
            Execute("delete from HLUser_RecordTeam where ProductID=@p0", ProductID);
            Execute("update HLShop_TeamRecords set TeamNum1=0,TeamNum2=0,TeamNum3=0,TeamNum4=0,TeamNum5=0 where ProductID=@p0", ProductID);
        }

        #endregion
    }
}
