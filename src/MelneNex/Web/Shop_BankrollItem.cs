using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// A shop's money records (HLShop_BankrollItem): what a seller gave back or gave to a member,
    /// kept beside the money itself (the callers move the balances). MoneyType 3 into the member's
    /// balance, 4 another way; OrderFormID -1 when no order goes with it; Status 1 done.
    /// </summary>
    public class Shop_BankrollItem : BllBase
    {
        public Shop_BankrollItem()
        {
        }

        public Shop_BankrollItem(Conn conn) : base(conn)
        {
        }

        /// <summary>Records money of the seller (SalerID) for the member (UserID); Memo a short state ("卖家已经确认").</summary>
        public bool AddBankrollItem(int UserID, int SalerID, decimal Money, int MoneyType, int CurrencyType, int eBankID, int PaymentID,
            int Status, int OrderFormID, int AdminID, string Remark, string Memo)
        {
            return Execute("insert into HLShop_BankrollItem(UserID,SalerID,Money,MoneyType,CurrencyType,eBankID,PaymentID,Status,OrderFormID,AdminID,Remark,Memo) "
                + "values(@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8,@p9,@p10,@p11)", UserID, SalerID, Money, MoneyType, CurrencyType, eBankID, PaymentID,
                Status, OrderFormID, AdminID, Remark ?? "", Memo ?? "") > 0;
        }
    }
}
