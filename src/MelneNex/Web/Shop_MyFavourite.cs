using System;
using System.Data;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// Members' favourites (HLShop_MyFavourite): F_Type 0 a product (F_ProductID), 1 a shop
    /// (F_ShopID); F_ClassID the member's class for it (HLShop_FProductClass or HLShop_FShopClass),
    /// -1 none. In the lists a class 0 means every class.
    /// </summary>
    public class Shop_MyFavourite : BllBase
    {
        public Shop_MyFavourite()
        {
        }

        public Shop_MyFavourite(Conn conn) : base(conn)
        {
        }

        public int GetAllProductCount(int UserID)
        {
            return Count("select count(*) from HLShop_MyFavourite where F_UserID=@p0 and F_Type=0", UserID);
        }

        public int GetAllShopCount(int UserID)
        {
            return Count("select count(*) from HLShop_MyFavourite where F_UserID=@p0 and F_Type=1", UserID);
        }

        /// <summary>How many of the member's favourite shops are in the class (0: all).</summary>
        public int GetShopCountByClassID(int UserID, int F_ShopClassID)
        {
            return Count("select count(*) from HLShop_MyFavourite where F_UserID=@p0 and F_Type=1 and (@p1=0 or F_ClassID=@p1)", UserID, F_ShopClassID);
        }

        /// <summary>The member's favourite products in the class (0: all) with the product's name, price and picture, newest first.</summary>
        public DataTable GetFavouriteProducts(int F_UserID, int F_ProductClassID)
        {
            return Table("select f.F_ID,f.F_ClassID,f.F_AddTime,p.ProductID,p.ProductName,p.StandPrice,p.ProductSmallImageUrl from HLShop_MyFavourite f"
                + " join HLShop_Product p on p.ProductID=f.F_ProductID where f.F_UserID=@p0 and f.F_Type=0 and (@p1=0 or f.F_ClassID=@p1)"
                + " order by f.F_ID desc", F_UserID, F_ProductClassID);
        }

        /// <summary>
        /// The member's favourite shops in the class (0: all) and of the root shop class ShopChildID
        /// (-1: any), with the shop's name and owner, newest first.
        /// </summary>
        public DataTable GetFavouriteShops(int F_UserID, int F_ShopClassID, int ShopChildID)
        {
            return Table("select f.F_ID,f.F_ClassID,f.F_AddTime,s.ShopID,s.ShopName,s.ShopOwnerName from HLShop_MyFavourite f"
                + " join HLShop_Shop s on s.ShopID=f.F_ShopID where f.F_UserID=@p0 and f.F_Type=1 and (@p1=0 or f.F_ClassID=@p1)"
                + " and (@p2=-1 or s.ShopCategoryID=@p2) order by f.F_ID desc", F_UserID, F_ShopClassID, ShopChildID);
        }

        /// <summary>Removes the favourites of the comma list of F_IDs.</summary>
        public bool DeleteMyFavourite(string F_IDs)
        {
            string ids = Text.CheckNumList(F_IDs);
            return ids != "" && Execute("delete from HLShop_MyFavourite where F_ID in (" + ids + ")") > 0;
        }

        /// <summary>Puts the favourite shops of the comma list of F_IDs into the class (-1: none).</summary>
        public bool MoveFShopClass(int F_ShopClassID, string F_IDs)
        {
            return Move(1, F_ShopClassID, F_IDs);
        }

        /// <summary>Puts the favourite products of the comma list of F_IDs into the class (-1: none).</summary>
        public bool MoveFProductClass(int F_ProductClassID, string F_IDs)
        {
            return Move(0, F_ProductClassID, F_IDs);
        }

        private bool Move(int type, int classID, string F_IDs)
        {
            string ids = Text.CheckNumList(F_IDs);
            return ids != "" && Execute("update HLShop_MyFavourite set F_ClassID=@p1 where F_Type=@p0 and F_ID in (" + ids + ")", type, classID) > 0;
        }
    }
}
