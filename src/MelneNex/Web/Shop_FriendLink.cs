using System;
using System.Data;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// A shop's links to friends' shops (HLShop_FriendLink): ShopID the linking shop, FriendUserId
    /// the friend (a member with a shop), ByShopID the friend's shop. A shop has at most 35.
    /// </summary>
    public class Shop_FriendLink : BllBase
    {
        public const int MaxLinks = 35;

        public Shop_FriendLink()
        {
        }

        public Shop_FriendLink(Conn conn) : base(conn)
        {
        }

        /// <summary>The shop's links with the friend's shop (ShopName, ShopOwnerName), oldest first.</summary>
        public DataTable GetFriendLinkByShopID(int ShopID)
        {
            return Table("select l.ID,l.ShopID,l.ByShopID,l.FriendUserId,l.AddTime,s.ShopName,s.ShopOwnerName from HLShop_FriendLink l"
                + " left join HLShop_Shop s on s.ShopOwnerID=l.FriendUserId where l.ShopID=@p0 order by l.ID", ShopID);
        }

        /// <summary>The shop links to that member's shop already.</summary>
        public bool ExistFriendLink(int ShopID, int FriendUserId)
        {
            return Count("select count(*) from HLShop_FriendLink where ShopID=@p0 and FriendUserId=@p1", ShopID, FriendUserId) > 0;
        }

        /// <summary>The shop has its 35 links.</summary>
        public bool IsMaxLink(int ShopID)
        {
            return Count("select count(*) from HLShop_FriendLink where ShopID=@p0", ShopID) >= MaxLinks;
        }

        /// <summary>Links the shop to the member's shop.</summary>
        public bool InsertFriendLink(int ShopID, int FriendUserId)
        {
            return Execute("insert into HLShop_FriendLink(ShopID,ByShopID,FriendUserId,AddTime) values(@p0,"
                + "isnull((select max(ShopID) from HLShop_Shop where ShopOwnerID=@p1),0),@p1,getdate())", ShopID, FriendUserId) > 0;
        }

        /// <summary>Removes the shop's link with that ID.</summary>
        public bool DeleteFriendLink(int ShopID, int ID)
        {
            return Execute("delete from HLShop_FriendLink where ShopID=@p0 and ID=@p1", ShopID, ID) > 0;
        }
    }
}
