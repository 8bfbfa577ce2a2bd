using System;

namespace MelneNex.Data.Model
{
    /// <summary>A face value offered for a holiday's gift cards (TORTAZO_UserGiftCardFaceValue);
    /// DiscountRate is the bonus in percent of the face value.</summary>
    [Serializable]
    public class UserGiftCardFaceValueModel
    {
        public long id { get; set; }
        public string FestivalName { get; set; }
        public decimal FaceValue { get; set; }
        public int DiscountRate { get; set; }
    }
}
