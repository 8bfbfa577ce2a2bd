using System;
using System.Data;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// A member's classes for the products among his favourites (HLShop_FProductClass); a favourite
    /// product's class is HLShop_MyFavourite.F_ClassID (-1: none).
    /// </summary>
    public class Shop_FProductClass : BllBase
    {
        public Shop_FProductClass()
        {
        }

        public Shop_FProductClass(Conn conn) : base(conn)
        {
        }

        /// <summary>The member's classes, oldest first.</summary>
        public DataTable GetFProductClassByUserID(int UserID)
        {
            return Table("select * from HLShop_FProductClass where F_UserID=@p0 order by F_ProductClassID", UserID);
        }
    }
}
