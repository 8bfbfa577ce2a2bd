using System.Data;
using MelneNex.Common;

namespace MelneNex.Web.Shop
{
    /// <summary>The product as the product and buying pages read it (through Shop_Product).</summary>
    public class MelneNexProduct
    {
        private readonly Shop_Product products;

        public MelneNexProduct(Conn conn)
        {
            products = new Shop_Product(conn);
        }

        /// <summary>The product's row with LeftTime, its flags as true/false (an empty table when there is none).</summary>
        public DataTable GetProductByID(int ProductID)
        {
            return products.GetProductByProductID(ProductID);
        }
    }
}
