using System;
using System.Data;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// A member's classes for the shops among his favourites (HLShop_FShopClass); a favourite shop's
    /// class is HLShop_MyFavourite.F_ClassID (-1: none).
    /// </summary>
    public class Shop_FShopClass : BllBase
    {
        public Shop_FShopClass()
        {
        }

        public Shop_FShopClass(Conn conn) : base(conn)
        {
        }

        /// <summary>The member's classes, oldest first.</summary>
        public DataTable GetFShopClassByUserID(int UserID)
        {
            return Table("select * from HLShop_FShopClass where F_UserID=@p0 order by F_ShopClassID", UserID);
        }

        public DataTable GetFShopClassByFShopClassID(int F_ShopClassID)
        {
            return Table("select * from HLShop_FShopClass where F_ShopClassID=@p0", F_ShopClassID);
        }

        public bool InsertFShopClass(string F_ShopClassName, int UserID, string F_ShopClassRemark)
        {
            return Execute("insert into HLShop_FShopClass(F_ShopClassName,F_UserID,F_ShopClassRemark) values(@p0,@p1,@p2)",
                F_ShopClassName ?? "", UserID, F_ShopClassRemark ?? "") > 0;
        }

        public bool UpdateFShopClass(string F_ShopClassName, string F_ShopClassRemark, int F_ShopClassID)
        {
            return Execute("update HLShop_FShopClass set F_ShopClassName=@p0,F_ShopClassRemark=@p1 where F_ShopClassID=@p2",
                F_ShopClassName ?? "", F_ShopClassRemark ?? "", F_ShopClassID) > 0;
        }

        /// <summary>Removes the class; its shops stay among the favourites, without a class.</summary>
        public bool DeleteFShopClass(int F_ShopClassID)
        {
            Execute("update HLShop_MyFavourite set F_ClassID=-1 where F_Type=1 and F_ClassID=@p0", F_ShopClassID);
            return Execute("delete from HLShop_FShopClass where F_ShopClassID=@p0", F_ShopClassID) > 0;
        }
    }
}
