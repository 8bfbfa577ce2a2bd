using System;

namespace MelneNex.Data.Model
{
    /// <summary>One row of a member's shopping cart (HLShop_ShoppingCarts).</summary>
    [Serializable]
    public class ShoppingCarts
    {
        public int CartID { get; set; }
        public int userID { get; set; }
        public int productID { get; set; }
        /// <summary>The product's stock when it was put into the cart or last checked.</summary>
        public int productStocks { get; set; }
        public decimal productPrice { get; set; }
        public int buyproductNum { get; set; }
        /// <summary>productPrice times buyproductNum.</summary>
        public decimal productMoney { get; set; }
        public DateTime InputTime { get; set; }
        public DateTime UpdateTime { get; set; }
    }
}
