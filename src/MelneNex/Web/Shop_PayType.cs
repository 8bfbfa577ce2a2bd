using System;
using System.Data;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// The ways a seller takes payment (HLShop_PayType; a product's PayType lists TypeIDs joined
    /// by "|"). PayType 0 online (OnlinePay names the gateway, e.g. "Alipay"), 1 the mall's
    /// balance, 2 offline (OutlinePay names how, e.g. a bank); IsDefault marks the seller's
    /// default, IsDisabled one not in use (both read back as true/false).
    /// </summary>
    public class Shop_PayType : BllBase
    {
        public Shop_PayType()
        {
        }

        public Shop_PayType(Conn conn) : base(conn)
        {
        }

        // The rows with the flags as true/false, and the column names the back office reads too.
        private DataTable Select(string where, params object[] values)
        {
            DataTable dt = Table("select *,PayAccount as U_Email,BussinessCount as OnlinePayAccount,payTypeFlag as OnlinePayFlag,"
                + "PayType as PayAttribute from HLShop_PayType where " + where + " order by IsDefault desc,TypeID", values);
            return StaticFun.BitsAsBool(dt, "IsDefault", "IsDisabled", "MailNotify");
        }

        /// <summary>Every way of payment of the seller, the default first.</summary>
        public DataTable GetPayTypeByUserID(int UserID)
        {
            return Select("UserID=@p0", UserID);
        }

        /// <summary>The seller's ways of payment in use.</summary>
        public DataTable GetUnDisabledPayTypeByUserID(int UserID)
        {
            return Select("UserID=@p0 and IsDisabled=0", UserID);
        }

        /// <summary>The seller's ways of payment in use that are not online.</summary>
        public DataTable GetOffLinePayTypeByUserID(int UserID)
        {
            return Select("UserID=@p0 and IsDisabled=0 and PayType<>0", UserID);
        }

        /// <summary>The seller's ways of payment among the TypeIDs (a list joined by "," or "|").</summary>
        public DataTable GetPayTypeByUserIDTypeID(int UserID, string TypeIDs)
        {
            string ids = Text.CheckNumList((TypeIDs ?? "").Replace('|', ','));
            return Select("UserID=@p0 and TypeID in (" + (ids == "" ? "0" : ids) + ")", UserID);
        }

        public DataTable GetPayTypeByUserIDTypeID(int UserID, int TypeID)
        {
            return GetPayTypeByUserIDTypeID(UserID, TypeID.ToString());
        }

        /// <summary>The seller's way of payment with that TypeID if it is in use.</summary>
        public DataTable GetPayTypeByTypeIDUserIDNotDisabled(int TypeID, int UserID)
        {
            return Select("TypeID=@p0 and UserID=@p1 and IsDisabled=0", TypeID, UserID);
        }

        /// <summary>The way of payment's row.</summary>
        public DataTable GetTypeByID(int TypeID)
        {
            return Select("TypeID=@p0", TypeID);
        }

        /// <summary>The seller's ways of payment through that gateway (OnlinePay, e.g. "Alipay"), as the payment-method page finds them.</summary>
        public DataTable GetPayTypeByOnlinePay(string OnlinePay, int UserID)
        {
            return Select("OnlinePay=@p0 and UserID=@p1", OnlinePay ?? "", UserID);
        }

        /// <summary>The member's payment fee (paytip, in percent): the mall's PayFee setting.</summary>
        public DataTable GetShousuPay(int UserID)
        {
            DataTable dt = Table("select PayFee as paytip from HLShop_Config");
            if (dt.Rows.Count == 0) dt.Rows.Add("0");
            return dt;
        }

        /// <summary>How many ways of payment the seller has.</summary>
        public int CountUserPayTypeNum(int UserID)
        {
            return Count("select count(*) from HLShop_PayType where UserID=@p0", UserID);
        }

        /// <summary>
        /// Adds a seller's way of payment (PayType 0 online through OnlinePay, 2 offline as OutlinePay).
        /// </summary>
        public bool AddPayType(string OnlinePay, decimal Discount, string TypeName, int UserID, string PayAccount, string BussinesMD5Key,
            string BussinessCount, string payTypeFlag, bool MailNotify, bool IsDisabled, string Intro, int PayType, string OutlinePay)
        {
            return Execute("insert into HLShop_PayType(OnlinePay,Discount,TypeName,UserID,PayAccount,BussinesMD5Key,BussinessCount,payTypeFlag,MailNotify,"
                + "IsDisabled,Intro,PayType,OutlinePay) values(@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8,@p9,@p10,@p11,@p12)",
                OnlinePay ?? "", Discount, TypeName ?? "", UserID, PayAccount ?? "", BussinesMD5Key ?? "", BussinessCount ?? "", payTypeFlag ?? "",
                MailNotify, IsDisabled, Intro ?? "", PayType, OutlinePay ?? "") > 0;
        }

        /// <summary>Adds a member's way of payment through a gateway (TypeName is the gateway, kept as OnlinePay too; the member is MemberID and UserID).</summary>
        public bool AddPayType(string TypeName, decimal Discount, string BussinessCount, int MemberID, string PayAccount, string BussinesMD5Key,
            string YunYingShangID, string CompanyName, bool IsDefault, bool IsDisabled, string Intro, int OnlinePay)
        {
            return Execute("insert into HLShop_PayType(TypeName,OnlinePay,Discount,BussinessCount,MemberID,PayAccount,BussinesMD5Key,YunYingShangID,CompanyName,"
                + "IsDefault,IsDisabled,Intro,PayType,UserID) values(@p0,@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8,@p9,@p10,@p11,@p3)",
                TypeName ?? "", Discount, BussinessCount ?? "", MemberID, PayAccount ?? "", BussinesMD5Key ?? "", YunYingShangID ?? "", CompanyName ?? "",
                IsDefault, IsDisabled, Intro ?? "", OnlinePay) > 0;
        }

        /// <summary>Saves a seller's way of payment.</summary>
        public bool UpdatePayType(string OnlinePay, decimal Discount, string TypeName, int UserID, string PayAccount, string BussinesMD5Key,
            string BussinessCount, string payTypeFlag, bool IsDisabled, string Intro, int PayType, int TypeID, string OutlinePay)
        {
            return Execute("update HLShop_PayType set OnlinePay=@p0,Discount=@p1,TypeName=@p2,PayAccount=@p4,BussinesMD5Key=@p5,BussinessCount=@p6,"
                + "payTypeFlag=@p7,IsDisabled=@p8,Intro=@p9,PayType=@p10,OutlinePay=@p12 where TypeID=@p11 and UserID=@p3",
                OnlinePay ?? "", Discount, TypeName ?? "", UserID, PayAccount ?? "", BussinesMD5Key ?? "", BussinessCount ?? "", payTypeFlag ?? "",
                IsDisabled, Intro ?? "", PayType, TypeID, OutlinePay ?? "") > 0;
        }

        /// <summary>Saves a way of payment through a gateway (by TypeID).</summary>
        public bool UpdatePayType(string TypeName, decimal Discount, string BussinessCount, int MemberID, string PayAccount, string BussinesMD5Key,
            string YunYingShangID, string CompanyName, bool IsDisabled, string Intro, int OnlinePay, int TypeID)
        {
            return Execute("update HLShop_PayType set TypeName=@p0,OnlinePay=@p0,Discount=@p1,BussinessCount=@p2,MemberID=@p3,PayAccount=@p4,BussinesMD5Key=@p5,"
                + "YunYingShangID=@p6,CompanyName=@p7,IsDisabled=@p8,Intro=@p9,PayType=@p10 where TypeID=@p11",
                TypeName ?? "", Discount, BussinessCount ?? "", MemberID, PayAccount ?? "", BussinesMD5Key ?? "", YunYingShangID ?? "", CompanyName ?? "",
                IsDisabled, Intro ?? "", OnlinePay, TypeID) > 0;
        }

        /// <summary>Removes the seller's way of payment.</summary>
        public bool DeleteType(int TypeID, int UserID)
        {
            return Execute("delete from HLShop_PayType where TypeID=@p0 and UserID=@p1", TypeID, UserID) > 0;
        }

        /// <summary>Makes that way of payment the seller's default (and no other).</summary>
        public bool SetPayTypeAsDefault(int UserID, int TypeID)
        {
            Execute("update HLShop_PayType set IsDefault=0 where UserID=@p0", UserID);
            return Execute("update HLShop_PayType set IsDefault=1 where UserID=@p0 and TypeID=@p1", UserID, TypeID) > 0;
        }
    }
}
