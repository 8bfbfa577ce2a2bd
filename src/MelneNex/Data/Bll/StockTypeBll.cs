using System.Data;
using MelneNex.Common;

namespace MelneNex.Data.Bll
{
    /// <summary>The kinds of stock movement (HLJXC_StockType), StockTypeStatue 'in' or 'out'; reached as BLLInstance.BllStockType.</summary>
    public class StockTypeBll
    {
        /// <summary>The kinds matching the pages' own condition (blank: all), in the order of their ids.</summary>
        public DataSet GetList(string strWhere)
        {
            return Conn.Query("select * from HLJXC_StockType" + (string.IsNullOrWhiteSpace(strWhere) ? "" : " where " + strWhere) + " order by StockTypeID");
        }
    }
}
