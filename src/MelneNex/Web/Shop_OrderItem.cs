using System.Data;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>The items of the orders (HLShop_OrderItem).</summary>
    public class Shop_OrderItem : BllBase
    {
        public Shop_OrderItem()
        {
        }

        public Shop_OrderItem(Conn conn) : base(conn)
        {
        }

        /// <summary>The order's items with the product's small picture (ProductSmallImageUrl).</summary>
        public DataTable GetByOrderNum(string OrderFormNum)
        {
            return Table("select i.*,p.ProductSmallImageUrl from HLShop_OrderItem i left join HLShop_Product p on p.ProductID=i.ProductID where i.OrderFormNum=@p0 order by i.ItemID",
                OrderFormNum ?? "");
        }
    }
}
