using System;

namespace MelneNex.Data.Model
{
    /// <summary>A coupon a member holds (HLShop_CouponItem); UseOrderID is 0 until an order uses it.</summary>
    [Serializable]
    public class CouponItem
    {
        public int CouponItemID { get; set; }
        /// <summary>Its kind (HLShop_Coupon: name, value, least order total).</summary>
        public int CouponID { get; set; }
        public string CouponNum { get; set; }
        /// <summary>The member who holds it.</summary>
        public string UserName { get; set; }
        /// <summary>The order that earned it (0: given otherwise).</summary>
        public int GetOrderID { get; set; }
        public int UseOrderID { get; set; }
        public DateTime GetTime { get; set; }
        public DateTime? UseTime { get; set; }
        /// <summary>The member was told of its use by a site message, a mail, a text message.</summary>
        public bool MessageStatus { get; set; }
        public bool EmailStatus { get; set; }
        public bool MobileStatus { get; set; }
    }
}
