using System;

namespace MelneNex.Data.Model
{
    /// <summary>A VIP card (TORTAZO_UserVipCard) of a category, bought by PurchaseUserID; Balance is
    /// what is left of FaceValue. The card number is given when the card is saved.</summary>
    [Serializable]
    public class UserVipCard
    {
        public string CardNumber { get; set; }
        public string CardCategory { get; set; }
        public decimal FaceValue { get; set; }
        public decimal Balance { get; set; }
        public decimal CouponAmount { get; set; }
        public DateTime PurchaseDate { get; set; }
        public int PurchaseUserID { get; set; }
    }
}
