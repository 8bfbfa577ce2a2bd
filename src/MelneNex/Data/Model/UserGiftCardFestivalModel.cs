using System;

namespace MelneNex.Data.Model
{
    /// <summary>A gift-card holiday (TORTAZO_UserGiftCardFestival), named by FestivalName. Type 1 holidays
    /// run from FestivalBegin to FestivalEnd; others have no dates.</summary>
    [Serializable]
    public class UserGiftCardFestivalModel
    {
        public string FestivalName { get; set; }
        public int FestivalType { get; set; }
        public DateTime? FestivalBegin { get; set; }
        public DateTime? FestivalEnd { get; set; }
    }
}
