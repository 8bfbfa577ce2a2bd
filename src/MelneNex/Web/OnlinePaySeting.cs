using System;
using System.Data;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// The online payment gateways (HL_OnlinePaySeting): PayTitle the name shown, SysStr the
    /// gateway ("alipay"), PartnerID / PayKey / SellerEmail the account at the gateway, IsActive 1
    /// switched on. UserID 0 is the mall's own gateway, otherwise a seller's account.
    /// </summary>
    public class OnlinePaySeting : BllBase
    {
        public OnlinePaySeting()
        {
        }

        public OnlinePaySeting(Conn conn) : base(conn)
        {
        }

        /// <summary>
        /// The mall's gateways that are switched on, by OrderID. Without the mall's Alipay key (key
        /// "") the Alipay ones are left out: they could not sign a request.
        /// </summary>
        public DataTable GetActivePaySeting(string key)
        {
            return Table("select * from HL_OnlinePaySeting where IsActive=1 and UserID=0" + (string.IsNullOrEmpty(key) ? " and SysStr<>'alipay'" : "")
                + " order by OrderID,ID");
        }

        public DataTable GetPaySetingByID(int ID)
        {
            return Table("select * from HL_OnlinePaySeting where ID=@p0", ID);
        }

        /// <summary>The seller's own gateway accounts.</summary>
        public DataTable GetPaySetingByUserID(int UserID)
        {
            return Table("select * from HL_OnlinePaySeting where UserID=@p0 order by ID", UserID);
        }

        /// <summary>Switches the gateway on (1) or off (0).</summary>
        public bool SetActive(int ID, int IsActive)
        {
            return Execute("update HL_OnlinePaySeting set IsActive=@p1 where ID=@p0", ID, IsActive) > 0;
        }

        /// <summary>A seller's gateway account.</summary>
        public bool AddByUserID(string PayTitle, string PartnerID, string PayKey, string SellerEmail, int IsActive, string SysStr, int UserID)
        {
            return Execute("insert into HL_OnlinePaySeting(PayTitle,PartnerID,PayKey,SellerEmail,IsActive,SysStr,UserID) values(@p0,@p1,@p2,@p3,@p4,@p5,@p6)",
                PayTitle ?? "", PartnerID ?? "", PayKey ?? "", SellerEmail ?? "", IsActive, SysStr ?? "", UserID) > 0;
        }

        /// <summary>The seller's newest gateway account is his (true when he has one).</summary>
        public bool updateUserID(int UserID)
        {
            return Execute("update HL_OnlinePaySeting set UserID=@p0 where ID=(select max(ID) from HL_OnlinePaySeting where UserID=@p0)", UserID) > 0;
        }

        /// <summary>Saves the seller's gateway account.</summary>
        public bool updateByUserID(int UserID, string PayTitle, string PartnerID, string PayKey, string SellerEmail)
        {
            return Execute("update HL_OnlinePaySeting set PayTitle=@p1,PartnerID=@p2,PayKey=@p3,SellerEmail=@p4 where UserID=@p0",
                UserID, PayTitle ?? "", PartnerID ?? "", PayKey ?? "", SellerEmail ?? "") > 0;
        }

        /// <summary>The mall's own gateways (UserID 0), by OrderID, switched on or not.</summary>
        public DataTable GetMallPaySetings()
        {
            return Table("select * from HL_OnlinePaySeting where UserID=0 order by OrderID,ID");
        }

        /// <summary>Adds a gateway of the mall, switched off until it is switched on; false without a name.</summary>
        public bool AddMallPaySeting(string PayTitle, string SysStr, string PartnerID, string PayKey, string SellerEmail, string OrderID)
        {
            return !string.IsNullOrWhiteSpace(PayTitle) && Execute("insert into HL_OnlinePaySeting(PayTitle,SysStr,PartnerID,PayKey,SellerEmail,IsActive,UserID,OrderID)"
                + " values(@p0,@p1,@p2,@p3,@p4,0,0,@p5)", PayTitle.Trim(), SysStr ?? "", PartnerID ?? "", PayKey ?? "", SellerEmail ?? "", StaticFun.ToInt32(OrderID)) > 0;
        }

        /// <summary>Saves a gateway of the mall; false without a name.</summary>
        public bool UpdateMallPaySeting(int ID, string PayTitle, string SysStr, string PartnerID, string PayKey, string SellerEmail, string OrderID)
        {
            return !string.IsNullOrWhiteSpace(PayTitle) && Execute("update HL_OnlinePaySeting set PayTitle=@p1,SysStr=@p2,PartnerID=@p3,PayKey=@p4,SellerEmail=@p5,OrderID=@p6"
                + " where ID=@p0 and UserID=0", ID, PayTitle.Trim(), SysStr ?? "", PartnerID ?? "", PayKey ?? "", SellerEmail ?? "", StaticFun.ToInt32(OrderID)) > 0;
        }
    }
}
