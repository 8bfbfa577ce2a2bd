/*
 * Member endpoints that read request parameters and write plain-text or JSON answers about the
 * signed-in member's payment cards, gift card face values and user lookups. The instance property
 * runs user.CheckUserLogin before a caller can reach any method, and the card and balance queries
 * filter on user.UserID. PayTypeID chooses the card type, and an empty value is read as type 1.
 * GetCardBalance(HttpContext) gets its number from GetCardBalance(int) and wraps it in a message
 * for that type.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using MelneNex.Common;
using MelneNex.Data.Bll;
using MelneNex.Web.Shop.Member;
namespace WebApp_deploy
{
    /// <summary>
    /// TORTAZOWebserviceMember 的摘要说明
    /// </summary>
    public class TORTAZOWebserviceMember : Member
    {
        private TORTAZOWebserviceMember()
        {
        }
        /// <summary>
        /// A new object on each read, signed in as the request's member: user belongs to one request
        /// and is not signed in outside a page's life cycle.
        /// </summary>
        public static TORTAZOWebserviceMember instance
        {
            get
            {
                TORTAZOWebserviceMember _instance = new TORTAZOWebserviceMember();
                _instance.user.CheckUserLogin();
                return _instance;
            }
        }
        /// <summary>
        /// For VIP cards and gift cards, writes the member's cards with a positive balance as JSON;
        /// every other type writes an empty string.
        /// </summary>
        public void GetCardInfo(HttpContext context)
        {
            int CardType = 0;

            string str_Card = StaticFun.IsNull(context.Request.Params["PayTypeID"]).Trim();
            if (str_Card == "") { CardType = 1; }
            else { CardType = StaticFun.ToInt32(str_Card); }

            DataTable dt = null;
            switch (CardType)
            {
                case (int)EnumPayType.账户余额:
                    break;

                case (int)EnumPayType.VIP卡:
                    dt = Blls.bllUserVipCard.GetList("PurchaseUserID=" + user.UserID + " and Balance>0 ").Tables[0];
                    break;

                case (int)EnumPayType.VIP卡充值:
                    break;

                case (int)EnumPayType.购物卡或礼品卡:
                    // A gift card counts when the member received it, or when the member bought it
                    // and it has no receiver (0 or null).
                    dt = Blls.bllGiftCard.GetList(" Balance >0 and (recieveid=" + user.UserID + " or (BuyID=" + user.UserID + " and(recieveid=0 or recieveid is null)))").Tables[0];
                    break;

                case (int)EnumPayType.中奖券:
                    break;

                default:
                    break;
            }
            if (dt != null)
                context.Response.Write(dt.DataTableToJson());
            else
                context.Response.Write("");
        }
        /// <summary>
        /// Writes a message with the balance of the chosen type; the recharge type and unknown
        /// types write an empty string.
        /// </summary>
        public void GetCardBalance(HttpContext context)
        {
            int CardType = 0;

            string str_Card = StaticFun.IsNull(context.Request.Params["PayTypeID"]).Trim();
            if (str_Card == "") { CardType = 1; }
            else { CardType = StaticFun.ToInt32(str_Card); }

            decimal dbBalance = 0;
            string msg = "";

            dbBalance = GetCardBalance(CardType);

            switch (CardType)
            {
                case (int)EnumPayType.账户余额:
                    {
                        msg = string.Format("您的商城帐户可用余额为：{0}", dbBalance);
                    }
                    break;

                case (int)EnumPayType.VIP卡:
                    {
                        msg = string.Format("您的VIP卡可用余额为：{0}", dbBalance);
                    }
                    break;

                case (int)EnumPayType.VIP卡充值:
                    break;

                case (int)EnumPayType.购物卡或礼品卡:
                    {
                        msg = string.Format("您的礼品卡可用余额为：{0}", dbBalance);
                    }
                    break;

                case (int)EnumPayType.中奖券:
                    {
                        msg = string.Format("您的中奖券可用余额为：{0}", dbBalance);
                    }
                    break;
            }
            context.Response.Write(msg);
        }
        /// <summary>
        /// Returns the member's balance for the chosen type, summed over cards where there can be
        /// several; types without a query return 0.00.
        /// </summary>
        public decimal GetCardBalance(int CardType)
        {
            decimal dbBalance = 0.00M;
            switch (CardType)
            {
                case (int)EnumPayType.账户余额:
                    {
                        dbBalance = StaticFun.ToDecimal2(Conn.GetSingle("select Balance from HL_User where UserID=" + user.UserID).IsNull());
                    }
                    break;

                case (int)EnumPayType.VIP卡:
                    {
                        dbBalance = StaticFun.ToDecimal2(Conn.GetSingle("select sum(Balance) from TORTAZO_UserVipCard where PurchaseUserID=" + user.UserID).IsNull());
                    }
                    break;

                case (int)EnumPayType.VIP卡充值:
                    {
                    }
                    break;

                case (int)EnumPayType.购物卡或礼品卡:
                    {
                        dbBalance = StaticFun.ToDecimal2(Conn.GetSingle("select sum(Balance) from TORTAZO_UserGiftCard where recieveid=" + user.UserID + " or (BuyID=" + user.UserID + " and(recieveid=0 or recieveid is null))").IsNull());
                    }
                    break;

                case (int)EnumPayType.中奖券:
                    {
                        // A lottery voucher counts only when it is not deleted and its
                        // EffectiveTime is today or later by calendar day, since datediff(dd,
                        // EffectiveTime, GetDate()) must be 0 or less.
                        dbBalance = StaticFun.ToDecimal2(Conn.GetSingle("select sum(Balance) from TORTAZO_UserLotteryCard where UserID=" + user.UserID + " and datediff(dd,EffectiveTime,GetDate())<=0  and IsDeleted=0").IsNull());                    
                    }
                    break;
            }
            return dbBalance;
        }
        /// <summary>
        /// Writes one festival's gift card face values and discount rates as
        /// "FaceValue_DiscountRate" pairs joined by commas, for example "100_0.95,200_0.9"; a blank
        /// name or no rows writes "".
        /// </summary>
        public void GetGiftValuesByFestivalName(HttpContext context)
        {
            string festivalName = context.Request.Params["festivalname"].Trim();
            if (festivalName != "")
            {
                string valueString = "";
                DataTable dt = Conn.Query("select FaceValue,DiscountRate from TORTAZO_UserGiftCardFaceValue where FestivalName=@FestivalName",new SqlParameter("FestivalName",festivalName)).Tables[0];
                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        valueString += dr["FaceValue"] + "_" + dr["DiscountRate"]+",";
                    }
                }
                // Trimming commas removes the one left after the last pair.
                valueString = valueString.Trim(',');
                context.Response.Write(valueString);
            }
            else
                context.Response.Write("");
        }
        /// <summary>
        /// Looks up the first user with the given name, passing the lookup result through IsNull; a
        /// blank name writes "".
        /// </summary>
        public void GetUserIDByUserName(HttpContext context)
        {
            string userName = context.Request.Params["username"].Trim();
            if (userName != "")
            {
                string userID = Conn.GetSingle("select Top 1 UserID from HL_User where UserName=@UserName",new SqlParameter("UserName",userName)).IsNull();
                if (userID== user.UserID.ToString())//不能自己赠送给自己
                    context.Response.Write("isself");
                else
                    context.Response.Write(userID);
            }
            else
                context.Response.Write("");
        }
    }
}
