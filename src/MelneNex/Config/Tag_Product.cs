/*
 * Gives names to the five product-type codes, numbered 1 to 5.
 */
namespace MelneNex.Config
{
    /// <summary>The codes of the product tables.</summary>
    public static class Tag_Product
    {
        /// <summary>HLShop_Product.ProductType.</summary>
        public enum ProductType
        {
            /// <summary>
            /// Numbering starts at 1, so a stored 0 matches no member.
            /// </summary>
            MarketPriceProduct = 1,
            AuctionProduct = 2,
            TuanProduct = 3,
            PromoteProduct = 4,
            PresentProduct = 5
        }
    }
}
