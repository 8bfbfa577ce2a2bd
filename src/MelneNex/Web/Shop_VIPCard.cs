using System.Data;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// The VIP cards shops give their customers (HLShop_VIPCard: ShopID, the customer's UserID, the
    /// VIP Level, AddTime).
    /// </summary>
    public class Shop_VIPCard
    {
        /// <summary>Every card with its holder's user name, oldest first.</summary>
        public DataTable GetVIPCards()
        {
            return Conn.Query("select v.id, v.ShopID, v.UserID, u.UserName, v.Level, v.AddTime from HLShop_VIPCard v"
                + " left join HL_User u on u.UserID=v.UserID order by v.id").Tables[0];
        }

        /// <summary>Removes the cards of the comma-separated ids (anything but whole numbers is left
        /// out); returns how many went.</summary>
        public int DeleteVIPCard(string ids)
        {
            ids = Text.CheckNumList(ids);
            if (ids == "") return 0;
            using (Conn conn = new Conn())
                return conn.Execute("delete from HLShop_VIPCard where id in (" + ids + ")");
        }
    }
}
