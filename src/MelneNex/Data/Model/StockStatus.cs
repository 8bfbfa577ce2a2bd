namespace MelneNex.Data.Model
{
    /// <summary>A stock document's StockStatus (HLJXC_StockInfoOrder): 3 the goods are out of stock.</summary>
    public enum StockStatus
    {
        StockSucccess = 3
    }
}
