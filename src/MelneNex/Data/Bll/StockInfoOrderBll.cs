using System.Data;
using MelneNex.Common;

namespace MelneNex.Data.Bll
{
    /// <summary>The stock documents (HLJXC_StockInfoOrder), reached as BLLInstance.BllStockInfoOrder.</summary>
    public class StockInfoOrderBll : ModelTable<MelneNex.Data.Model.StockInfoOrder>
    {
        private const string Table = "HLJXC_StockInfoOrder", Key = "InfoOrderID";
        private const string Lines = "View_JXC_StockOrderInfoItemProduct";

        public StockInfoOrderBll() : base(Table, Key)
        {
        }

        /// <summary>The document with the money of its order (MoneyGoods, Deliver_TotalPrice, Invoice_TotalPrice; null without an order).</summary>
        public DataTable GetStockInfoOrderByStockOrderID(int infoOrderID)
        {
            using (Conn conn = new Conn())
                return conn.GetDataTable("select o.MoneyGoods,o.Deliver_TotalPrice,o.Invoice_TotalPrice,sio.* from " + Table
                    + " as sio left join HLShop_Order as o on o.OrderFormID=sio.OrderID where sio.InfoOrderID=@ID",
                    conn.CreateParameter("@ID", DbType.Int32, infoOrderID));
        }

        /// <summary>The number of the documents' product lines (View_JXC_StockOrderInfoItemProduct) that strWhere (" where ...") keeps.</summary>
        public int GetListInfoItemProductRecordCount(string strWhere)
        {
            return new ClientByPage().GetListCount("select count(*) from " + Lines + " " + strWhere);
        }

        /// <summary>The product lines numbered startIndex to endIndex (1-based) in the order strOrder ("order by ...") gives.</summary>
        public DataTable GetListInfoItemProductPage(string strWhere, string strOrder, int startIndex, int endIndex)
        {
            return new ClientByPage().GetListPage("select ROW_NUMBER() OVER (" + strOrder + ") as row,* from " + Lines + " " + strWhere, "row", startIndex, endIndex);
        }

        /// <summary>The status in words: 0 waiting to go in, 1 in stock, 2 being handled, 3 out of stock.</summary>
        public string GetStockStatusStr(object status)
        {
            switch (StaticFun.ToInt32(status, -1))
            {
                case 0: return "未入库";
                case 1: return "已入库";
                case 2: return "处理中";
                case 3: return "已出库";
                default: return "";
            }
        }
    }
}
