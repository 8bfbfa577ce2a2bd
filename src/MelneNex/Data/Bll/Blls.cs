/*
 * Holds one readonly business object per card table, built once when the class is first used and
 * shared by every caller.
 */
namespace MelneNex.Data.Bll
{
    /// <summary>The card tables' business objects, one each, shared by the pages.</summary>
    public static class Blls
    {
        public static readonly UserGiftCardFestival bllFestival = new UserGiftCardFestival();
        public static readonly UserGiftCardCategory bllGiftCategory = new UserGiftCardCategory();
        public static readonly UserGiftCardFaceValue bllGiftFaceValue = new UserGiftCardFaceValue();
        public static readonly UserGiftCard bllGiftCard = new UserGiftCard();
        /// <summary>
        /// These two take the object that each class's static instance property returned at
        /// initialization, instead of constructing a new one.
        /// </summary>
        public static readonly UserCardCategory bllUserCardCategory = UserCardCategory.instance;
        public static readonly UserCardStore bllUserCardStore = UserCardStore.instance;
        public static readonly UserVipCardBll bllUserVipCard = new UserVipCardBll();
        public static readonly UserCardRecord bllUserCardRecord = new UserCardRecord();
    }
}
