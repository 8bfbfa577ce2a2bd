using System.Data;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>A shop owner's work on the VIP cards of the shop's customers (HLShop_VIPCard).</summary>
    public class Shop_VIP : Shop_VIPCard
    {
        public int DeleteVIPS(string ids)
        {
            return DeleteVIPCard(ids);
        }

        /// <summary>Gives the cards of the comma-separated ids the VIP level.</summary>
        public int UpdateLevel(string ids, string level)
        {
            ids = Text.CheckNumList(ids);
            if (ids == "") return 0;
            using (Conn conn = new Conn())
                return conn.Execute("update HLShop_VIPCard set Level=@Level where id in (" + ids + ")",
                    conn.CreateParameter("@Level", DbType.Int32, StaticFun.ToInt32(level)));
        }

        /// <summary>The card's row (no rows when there is no such card).</summary>
        public DataTable GetSingleVIPCard(int id)
        {
            return Conn.Query("select * from HLShop_VIPCard where id=" + id).Tables[0];
        }

        /// <summary>The cards of the shop the member owns (HLShop_Shop.ShopOwnerID), with the holders' user names, oldest first.</summary>
        public DataTable GetVIPCardsByOwner(int UserID)
        {
            return Conn.Query("select v.id, v.ShopID, v.UserID, u.UserName, v.Level, v.AddTime from HLShop_VIPCard v left join HL_User u on u.UserID=v.UserID"
                + " where v.ShopID in (select ShopID from HLShop_Shop where ShopOwnerID=" + UserID + ") order by v.id").Tables[0];
        }
    }
}
