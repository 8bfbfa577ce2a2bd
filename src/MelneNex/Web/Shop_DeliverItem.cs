using System;
using System.Data;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// The sendings of orders' goods (HLShop_DeliverItem): UserID receives, DeliverUserID sends;
    /// a sending back from the buyer carries the seller's return address and UserFieldName "saler".
    /// Received=1 once the goods were signed for.
    /// </summary>
    public class Shop_DeliverItem : BllBase
    {
        public Shop_DeliverItem()
        {
        }

        public Shop_DeliverItem(Conn conn) : base(conn)
        {
        }

        /// <summary>Records a sending of the order's goods.</summary>
        public bool AddDeliverItem(int UserID, int DeliverUserID, int OrderID, int DeliverType, string DeliverTypeName, DateTime DeliverDate,
            string ExpressNumber, string ExpressCompany, string HandlerName, string Remark)
        {
            return Execute("insert into HLShop_DeliverItem(UserID,DeliverUserID,OrderID,DeliverType,DeliverTypeName,DeliverDate,ExpressNumber,ExpressCompany,HandlerName,Remark) "
                + "values(@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8,@p9)", UserID, DeliverUserID, OrderID, DeliverType, DeliverTypeName ?? "", DeliverDate,
                ExpressNumber ?? "", ExpressCompany ?? "", HandlerName ?? "", Remark ?? "") > 0;
        }

        /// <summary>
        /// Records a sending with the address it goes to: a buyer sending goods back to the seller,
        /// whose order is then being returned (DeliverStatus -1).
        /// </summary>
        public bool AddDeliverItemTransaction(int UserID, int DeliverUserID, int OrderID, int DeliverType, string DeliverTypeName, DateTime DeliverDate,
            string ExpressNumber, string ExpressCompany, string HandlerName, string Remark, string Receiver, string Province, string City, string Area,
            string Address, string ZipCode, string Mobile, string Tel, string Email, string UserFieldName)
        {
            Execute("update HLShop_Order set DeliverStatus=-1,UpdateTime=getdate() where OrderFormID=@p0", OrderID);
            return Execute("insert into HLShop_DeliverItem(UserID,DeliverUserID,OrderID,DeliverType,DeliverTypeName,DeliverDate,ExpressNumber,ExpressCompany,HandlerName,Remark,"
                + "Receiver,Province,City,Area,Address,ZipCode,Mobile,Tel,Email,UserFieldName) values(@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8,@p9,@p10,@p11,@p12,@p13,@p14,@p15,@p16,@p17,@p18,@p19)",
                UserID, DeliverUserID, OrderID, DeliverType, DeliverTypeName ?? "", DeliverDate, ExpressNumber ?? "", ExpressCompany ?? "", HandlerName ?? "", Remark ?? "",
                Receiver ?? "", Province ?? "", City ?? "", Area ?? "", Address ?? "", ZipCode ?? "", Mobile ?? "", Tel ?? "", Email ?? "", UserFieldName ?? "") > 0;
        }

        /// <summary>The order's sendings, oldest first.</summary>
        public DataTable GetDeliverItemByOrderFormID(int OrderID)
        {
            return Table("select * from HLShop_DeliverItem where OrderID=@p0 order by ItemID", OrderID);
        }

        /// <summary>
        /// Goods sent more than that many days ago and not yet signed for count as received; true
        /// when the order's goods are (now) received.
        /// </summary>
        public bool UpdateReceivedStatusAfterDays(int OrderID, int days)
        {
            Execute("update HLShop_DeliverItem set Received=1,ReceiveDate=getdate() where OrderID=@p0 and Received=0 and DeliverDate<dateadd(day,-@p1,getdate())", OrderID, days);
            return Count("select count(*) from HLShop_DeliverItem where OrderID=@p0 and Received=1", OrderID) > 0;
        }
    }
}
