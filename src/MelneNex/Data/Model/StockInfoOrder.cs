using System;

namespace MelneNex.Data.Model
{
    /// <summary>
    /// A stock document (HLJXC_StockInfoOrder): a sales stock-out ("outSell", for order OrderID), a
    /// stock loss ("bad") or overflow ("baoyi"), ... StockStatus: 0 waiting to go in, 1 in stock,
    /// 2 being handled, 3 out of stock. The money columns are what the buyer owes (ReceiptMoney, by
    /// ReceiptEndDate) and has paid (AlreadyReceiptMoney, on ReceiptDate).
    /// </summary>
    public class StockInfoOrder
    {
        public int InfoOrderID { get; set; }
        public string InfoNumber { get; set; }
        public int OrderID { get; set; }
        public string StockOrderType { get; set; }
        public int StocktTypeID { get; set; }
        public int StockStatus { get; set; }
        public DateTime? StockDate { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime? UpdateDate { get; set; }
        public DateTime? ReceiptDate { get; set; }
        public DateTime? ReceiptEndDate { get; set; }
        public decimal Fee { get; set; }
        public decimal ReceiptMoney { get; set; }
        public decimal AlreadyReceiptMoney { get; set; }
        public decimal TotalMoney { get; set; }
        public string Inputer { get; set; }
        public string Remark { get; set; }
        public int OwnerID { get; set; }
    }
}
