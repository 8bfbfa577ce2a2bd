namespace MelneNex.Data.Model
{
    /// <summary>A line of a voucher (HLJXC_AccountAoucherItem): the subject (AAItemAccountSID) and its debit (BorrowPrice) or credit (LoanPrice).</summary>
    public class AccountAoucherItem
    {
        public int AccountAItemID { get; set; }
        public int AccountAoucherID { get; set; }
        public int AAItemAccountSID { get; set; }
        public string AAItemExplain { get; set; }
        public decimal BorrowPrice { get; set; }
        public decimal LoanPrice { get; set; }
    }
}
