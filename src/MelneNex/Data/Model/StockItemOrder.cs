namespace MelneNex.Data.Model
{
    /// <summary>A product line of a stock document (HLJXC_StockItemOrder): how many (StockCount) at what price.</summary>
    public class StockItemOrder
    {
        public int ItemOrderID { get; set; }
        public int InfoOrderID { get; set; }
        public string InfoNumber { get; set; }
        public int ProductID { get; set; }
        public int StockCount { get; set; }
        public decimal Price { get; set; }
    }
}
