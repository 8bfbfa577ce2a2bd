using System.Data;
using MelneNex.Common;

namespace MelneNex.Data.Bll
{
    /// <summary>The lines of the vouchers (HLJXC_AccountAoucherItem), reached as BLLInstance.BllAccountAoucherItem.</summary>
    public class AccountAoucherItemBll : ModelTable<MelneNex.Data.Model.AccountAoucherItem>
    {
        public AccountAoucherItemBll() : base("HLJXC_AccountAoucherItem", "AccountAItemID")
        {
        }

        /// <summary>
        /// Adds a line to the voucher on the subject of that name (HLJXC_AccountSubject.AccountSName),
        /// debit borrowPrice and credit loanPrice; returns its new AccountAItemID (0 when there is no
        /// such subject).
        /// </summary>
        public int AddAccountAoucherItem(int accountAoucherID, decimal borrowPrice, decimal loanPrice, string explain, string subjectName)
        {
            MelneNex.Data.Model.AccountSubject subject = new AccountSubject().GetModelByName(subjectName);
            if (subject == null) return 0;
            return Add(new MelneNex.Data.Model.AccountAoucherItem
            {
                AccountAoucherID = accountAoucherID,
                AAItemAccountSID = subject.AccountSubjectID,
                AAItemExplain = explain,
                BorrowPrice = borrowPrice,
                LoanPrice = loanPrice
            });
        }

        /// <summary>
        /// The lines of a sale's voucher: the receivable (应收账款) as debit, and as credits what makes
        /// it up: the goods (商品销售收入), carriage (运输费), invoice (发票费) and fee (手续费). An
        /// amount of 0 gets no line. Returns the number of lines added.
        /// </summary>
        public int AccountAoucherItemAddBySell(int accountAoucherID, decimal receiptMoney, decimal moneyGoods, decimal deliverPrice, decimal invoicePrice, decimal fee)
        {
            int added = 0;
            if (receiptMoney != 0 && AddAccountAoucherItem(accountAoucherID, receiptMoney, 0, "销售出库单", "应收账款") > 0) added++;
            string[] names = { "商品销售收入", "运输费", "发票费", "手续费" };
            decimal[] credits = { moneyGoods, deliverPrice, invoicePrice, fee };
            for (int i = 0; i < names.Length; i++)
                if (credits[i] != 0 && AddAccountAoucherItem(accountAoucherID, 0, credits[i], "销售出库单", names[i]) > 0) added++;
            return added;
        }
    }
}
