using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>The payments of orders (HLShop_PayInfo), as the back office keeps them.</summary>
    public class Shop_PayInfo : BllBase
    {
        public Shop_PayInfo(Conn conn) : base(conn)
        {
        }

        /// <summary>Deletes the payments of the id list (numbers joined by ","); false when none was deleted.</summary>
        public bool DeletePayInfo(string PaymentIDs)
        {
            string ids = Text.CheckNumList(PaymentIDs);
            return ids != "" && Execute("delete from HLShop_PayInfo where PaymentID in (" + ids + ")") > 0;
        }
    }
}
