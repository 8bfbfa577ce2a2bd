using System;

namespace MelneNex.Data.Model
{
    /// <summary>A use of a card (TORTAZO_UserCardRecord): CardType "-1" VIP card, "-2" gift card,
    /// "-3" lottery voucher; UserTime is set when it is saved.</summary>
    [Serializable]
    public class UserCardRecordModel
    {
        public string CardType { get; set; }
        public string CardNumber { get; set; }
        public int UserID { get; set; }
        public decimal Amount { get; set; }
        public string Remark { get; set; }
    }
}
