namespace MelneNex.Common
{
    /// <summary>What a member pays with: the mall account, a VIP card, a VIP card top-up, a shopping or
    /// gift card, a lottery voucher (the PayTypeID the card services read).</summary>
    public enum EnumPayType
    {
        账户余额,
        VIP卡,
        VIP卡充值,
        购物卡或礼品卡,
        中奖券
    }
}
