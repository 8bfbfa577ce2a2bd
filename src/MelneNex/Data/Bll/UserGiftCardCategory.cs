namespace MelneNex.Data.Bll
{
    /// <summary>The gift-card designs of each holiday (TORTAZO_UserGiftCardCategory: FestivalName, Title,
    /// Picture), listed with their holiday's FestivalType and dates.</summary>
    public class UserGiftCardCategory : CardTable
    {
        public UserGiftCardCategory() : base("(select c.*, f.FestivalType, f.FestivalBegin, f.FestivalEnd from TORTAZO_UserGiftCardCategory c"
            + " left join TORTAZO_UserGiftCardFestival f on f.FestivalName=c.FestivalName) g", "id")
        {
        }
    }
}
