using System;
using System.Data;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>A member's details: HL_User with his HL_UserInfo (contact, IM and address).</summary>
    public class UserInfoBll : BllBase
    {
        public UserInfoBll()
        {
        }

        public UserInfoBll(Conn conn) : base(conn)
        {
        }

        /// <summary>
        /// The member's HL_UserInfo columns (his shop's ShopID and IM names among them) with
        /// UserName, Email, RegTime, GroupID, SaleCrediet and BuyCrediet of HL_User (an empty table
        /// when there is no such member).
        /// </summary>
        public DataTable GetUserInfoByUserID(int UserID)
        {
            return Table("select i.*,u.UserName,u.Email,u.RegTime,u.GroupID,u.SaleCrediet,u.BuyCrediet"
                + " from HL_User u left join HL_UserInfo i on i.UserID=u.UserID where u.UserID=@p0", UserID);
        }

        /// <summary>
        /// The member as a shop owner shows: UserName, ShopID, SaleCrediet, BuyCrediet, RegTime and the identity
        /// badges AuthenticationType, CompanyIdentify, MobileIdentify, BandShopIdentify and OtherIdentify1.
        /// </summary>
        public DataTable GetShopUserBaseInfoByUserID(int UserID)
        {
            return Table("select u.UserName,u.ShopID,u.SaleCrediet,u.BuyCrediet,u.RegTime,i.AuthenticationType,i.CompanyIdentify,i.MobileIdentify,i.BandShopIdentify,i.OtherIdentify1"
                + " from HL_User u left join HL_UserInfo i on i.UserID=u.UserID where u.UserID=@p0", UserID);
        }

        /// <summary>The member's QQ (OICQ) and Taobao Wangwang names.</summary>
        public DataTable GetQQTaobaoByUserID(int UserID)
        {
            return Table("select OICQ,Taobaowangwang from HL_UserInfo where UserID=@p0", UserID);
        }
    }
}
