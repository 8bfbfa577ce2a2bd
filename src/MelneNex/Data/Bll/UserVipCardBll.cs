/*
 * Stores VIP cards. Add fills in a card number when the card has none, inserts the card's seven
 * columns in one parameterized batch on a new connection, and reads back the new row's identity.
 */
using System;
using System.Data;
using MelneNex.Common;
using MelneNex.Data.Model;

namespace MelneNex.Data.Bll
{
    /// <summary>The VIP cards members bought (TORTAZO_UserVipCard).</summary>
    public class UserVipCardBll : CardTable
    {
        public UserVipCardBll() : base("TORTAZO_UserVipCard", "id")
        {
        }

        /// <summary>Saves the card, numbered by the time and three random digits unless it has a
        /// number; returns its new id.</summary>
        public long Add(UserVipCard card)
        {
            // Null and empty both count as no number, and a given number such as "V1" is kept as
            // it is. A generated number is not written back into card.CardNumber.
            string number = string.IsNullOrEmpty(card.CardNumber) ? StaticFun.TimeString(DateTime.Now) + Text.Random(3, 0) : card.CardNumber;
            // The trailing select @@IDENTITY makes the scalar the inserted row's id, and the using
            // block closes the connection once it has been read.
            using (Conn conn = new Conn())
                return Convert.ToInt64(conn.GetScalar("insert into " + Table + "(CardNumber,CardCategory,FaceValue,Balance,CouponAmount,PurchaseDate,PurchaseUserID)"
                    + " values(@CardNumber,@CardCategory,@FaceValue,@Balance,@CouponAmount,@PurchaseDate,@PurchaseUserID); select @@IDENTITY",
                    conn.CreateParameter("@CardNumber", DbType.String, number),
                    conn.CreateParameter("@CardCategory", DbType.String, card.CardCategory),
                    conn.CreateParameter("@FaceValue", DbType.Decimal, card.FaceValue),
                    conn.CreateParameter("@Balance", DbType.Decimal, card.Balance),
                    conn.CreateParameter("@CouponAmount", DbType.Decimal, card.CouponAmount),
                    conn.CreateParameter("@PurchaseDate", DbType.DateTime, card.PurchaseDate),
                    conn.CreateParameter("@PurchaseUserID", DbType.Int32, card.PurchaseUserID)));
        }
    }
}
