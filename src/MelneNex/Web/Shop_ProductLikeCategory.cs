using System;
using System.Data;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// A shop's own product categories (HLShop_ProductLikeCategory); a product's category is
    /// HLShop_Product.ShopProductClassID (0: none, "未分类").
    /// </summary>
    public class Shop_ProductLikeCategory : BllBase
    {
        public Shop_ProductLikeCategory()
        {
        }

        public Shop_ProductLikeCategory(Conn conn) : base(conn)
        {
        }

        /// <summary>The shop's categories, by OrderID.</summary>
        public DataTable GetProductLikeCategory(int ShopID)
        {
            return Table("select * from HLShop_ProductLikeCategory where ShopID=@p0 order by OrderID,ShopProductClassID", ShopID);
        }

        /// <summary>
        /// Moves the products of the comma list checkedIDs, listed under the category shownClassID
        /// (0: all), to newClassID (0: none); the products of uncheckedIDs stay where they are.
        /// </summary>
        public bool UpdateShopCategory(int shownClassID, int newClassID, string uncheckedIDs, string checkedIDs)
        {
            string ids = Text.CheckNumList(checkedIDs);
            if (ids == "") return false;
            return Execute("update HLShop_Product set ShopProductClassID=@p1 where (@p0=0 or ShopProductClassID=@p0) and ProductID in (" + ids + ")",
                shownClassID, newClassID) > 0;
        }
    }
}
