using System;

namespace MelneNex.Data.Model
{
    /// <summary>A gift card (TORTAZO_UserGiftCard) bought by BuyID, for the member RecieveID (0: none)
    /// or the address ReceiveEmail; Balance is what is left of FaceValue.</summary>
    [Serializable]
    public class UserGiftCardModel
    {
        public string CardNumber { get; set; }
        public string Password { get; set; }
        public string FestivalName { get; set; }
        public string Title { get; set; }
        public string Picture { get; set; }
        public decimal FaceValue { get; set; }
        public decimal Balance { get; set; }
        public decimal CouponAmount { get; set; }
        public int BuyID { get; set; }
        public DateTime BuyTime { get; set; }
        public int RecieveID { get; set; }
        public string ReceiveEmail { get; set; }
        public string LeaveWords { get; set; }
    }
}
