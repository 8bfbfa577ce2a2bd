using System;
using System.Globalization;
using System.Web;
using MelneNex.Data.Model;

namespace MelneNex.Data.Bll
{
    /// <summary>The gift cards members bought (TORTAZO_UserGiftCard).</summary>
    public class UserGiftCard : CardTable
    {
        public UserGiftCard() : base("TORTAZO_UserGiftCard", "id")
        {
        }

        /// <summary>
        /// The unsaved card as text to put in a query string as it is. The page reading it gets
        /// CardNumber, Password, FestivalName, Title, Picture, FaceValue, Balance, CouponAmount, BuyID,
        /// BuyTime, RecieveID, ReceiveEmail and LeaveWords joined by '_', each URL-encoded ('_' as %5f).
        /// </summary>
        public string ToString(UserGiftCardModel model)
        {
            object[] fields = { model.CardNumber, model.Password, model.FestivalName, model.Title, model.Picture,
                model.FaceValue, model.Balance, model.CouponAmount, model.BuyID, model.BuyTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
                model.RecieveID, model.ReceiveEmail, model.LeaveWords };
            string[] parts = new string[fields.Length];
            for (int i = 0; i < fields.Length; i++)
                parts[i] = HttpUtility.UrlEncode(HttpUtility.UrlEncode(Convert.ToString(fields[i], CultureInfo.InvariantCulture) ?? "").Replace("_", "%5f"));
            return string.Join("_", parts);
        }
    }
}
