using System;

namespace MelneNex.Data.Model
{
    /// <summary>
    /// A member's bookkeeping voucher (HLJXC_AccountAoucher, number "JZPZ..."), made for one stock
    /// document (StockOrderID); its lines are AccountAoucherItem rows. IsCaudit / IsAccount say it was
    /// approved / entered, by whom and when.
    /// </summary>
    public class AccountAoucher
    {
        public int AccountAoucherID { get; set; }
        public int StockOrderID { get; set; }
        public string AccountANumber { get; set; }
        public int AccountACount { get; set; }
        public string AccountAExplain { get; set; }
        public string Inputer { get; set; }
        public bool IsCaudit { get; set; }
        public string CauditName { get; set; }
        public DateTime? CauditDate { get; set; }
        public bool IsAccount { get; set; }
        public string AccountName { get; set; }
        public DateTime? AccountDate { get; set; }
        public DateTime InputDate { get; set; }
        public DateTime? UpdateDate { get; set; }
        public int OwnerID { get; set; }
    }
}
