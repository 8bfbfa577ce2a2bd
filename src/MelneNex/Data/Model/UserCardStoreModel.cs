using System;

namespace MelneNex.Data.Model
{
    /// <summary>A VIP card on sale (TORTAZO_UserCardStore): its category, face value and the coupon
    /// given with it in percent of the face value (DiscountRate).</summary>
    [Serializable]
    public class UserCardStoreModel
    {
        public string CardCategory { get; set; }
        public decimal FaceValue { get; set; }
        public int DiscountRate { get; set; }
    }
}
