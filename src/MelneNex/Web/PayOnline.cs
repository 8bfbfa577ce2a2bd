using System;
using System.Data;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// Members' payments through an online gateway (HL_PayOnline): PayNum is the trade number sent
    /// to the gateway, eBankID the gateway (HL_OnlinePaySeting.ID), PayMoney what is paid and
    /// MoneyTrue what the member's account gets; PayStatus 0 waiting, 1 paid.
    /// </summary>
    public class PayOnline : BllBase
    {
        public PayOnline()
        {
        }

        public PayOnline(Conn conn) : base(conn)
        {
        }

        /// <summary>A new payment, waiting (PayStatus 0). OrderFormID 0: a top-up, not an order's payment.</summary>
        public bool Add(int UserID, string UserName, int OrderFormID, string PayNum, int eBankID, decimal PayMoney, decimal MoneyTrue,
            string Remark, string BankTradeNo)
        {
            return Execute("insert into HL_PayOnline(UserID,UserName,OrderFormID,PayNum,eBankID,PayMoney,MoneyTrue,Remark,BankTradeNo,PayStatus,CreateTime)"
                + " values(@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8,0,getdate())",
                UserID, UserName ?? "", OrderFormID, PayNum ?? "", eBankID, PayMoney, MoneyTrue, Remark ?? "", BankTradeNo ?? "") > 0;
        }

        /// <summary>Marks the payment with that trade number paid.</summary>
        public bool SetPayOK(string PayNum)
        {
            return Execute("update HL_PayOnline set PayStatus=1,PayTime=getdate() where PayNum=@p0", PayNum ?? "") > 0;
        }

        /// <summary>The payment's row with its gateway's name (eBankName).</summary>
        public DataTable GetByID(int OnlinePayID)
        {
            return Table("select p.*,s.PayTitle as eBankName from HL_PayOnline p left join HL_OnlinePaySeting s on s.ID=p.eBankID where p.OnlinePayID=@p0", OnlinePayID);
        }
    }
}
