using MelneNex.Common;

namespace MelneNex.Web.Shop
{
    /// <summary>The names the pages show for the codes kept in the product and order tables.</summary>
    public static class TextFormat
    {
        /// <summary>ProductType 1 一口价, 2 拍卖, 3 团购, 4 促销, 5 积分换购; the code itself otherwise.</summary>
        public static string GetProductType(string type)
        {
            switch ((type ?? "").Trim())
            {
                case "1": return "一口价";
                case "2": return "拍卖";
                case "3": return "团购";
                case "4": return "促销";
                case "5": return "积分换购";
                default: return type;
            }
        }

        /// <summary>ProductStandard 0 全新, 1 二手, 2 全新无包装 (Language Shop/Product/ProductStandardN).</summary>
        public static string GetProductStandard(string standard)
        {
            string s = (standard ?? "").Trim();
            return s == "0" || s == "1" || s == "2" ? Language.Get("Shop/Product/ProductStandard" + s) : "";
        }

        /// <summary>Order Status -1 已取消, 0 待确认, 1 已确认, 2 交易完成; a confirmed order whose goods were received shows 已收货.</summary>
        public static string GetOrderStatus(string status, bool received)
        {
            switch ((status ?? "").Trim())
            {
                case "-1": return "已取消";
                case "0": return "待确认";
                case "1": return received ? "已收货" : "已确认";
                case "2": return "交易完成";
                default: return status;
            }
        }

        /// <summary>The order's goods were signed for (a received HLShop_DeliverItem row).</summary>
        public static bool GetReceived(string OrderFormID)
        {
            using (Conn conn = new Conn())
                return conn.ExecuteCount("select count(*) from HLShop_DeliverItem where OrderID=" + StaticFun.ToInt32(OrderFormID) + " and Received=1") > 0;
        }

        /// <summary>PayStatus 0 未付款, 1 已付款, 2 已付定金, 3 (or -1, the seller's refund) 已退款.</summary>
        public static string GetPayStatus(string status)
        {
            switch ((status ?? "").Trim())
            {
                case "0": return "未付款";
                case "1": return "已付款";
                case "2": return "已付定金";
                case "3":
                case "-1": return "已退款";
                default: return status;
            }
        }

        /// <summary>DeliverStatus 0 未发货, 1 已发货 (AddOrderSend sets it), 2 已收货, 3 已签收, 4 已完成, -1 退货中, -2 已退货.</summary>
        public static string GetDeliverStatus(string status)
        {
            switch ((status ?? "").Trim())
            {
                case "0": return "未发货";
                case "1": return "已发货";
                case "2": return "已收货";
                case "3": return "已签收";
                case "4": return "已完成";
                case "-1": return "退货中";
                case "-2": return "已退货";
                default: return status;
            }
        }
    }
}
