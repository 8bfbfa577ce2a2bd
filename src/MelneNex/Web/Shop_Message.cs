using System;
using System.Data;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// Messages left to sellers and their answers (HLShop_Message). M_Type 0 a question on a
    /// product (M_ProductID), 1 a seller's notice to all buyers, 2 a message on a buy request
    /// (M_ProductID and M_RequestID: the request). M_UserType is the sender's side, "buyer" or
    /// "saler"; an answer points to its message by M_ReplayID, and an answered message has M_Status 1.
    /// </summary>
    public class Shop_Message : BllBase
    {
        public Shop_Message()
        {
        }

        public Shop_Message(Conn conn) : base(conn)
        {
        }

        /// <summary>Leaves a message; true when it was saved.</summary>
        public bool InsertMessage(int M_Type, int M_ProductID, int M_ShopID, int M_UserID, bool M_Status, string M_Content, string M_SenderName,
            int M_ReceiverID, string M_ReceiverName, string M_UserType, int M_RequestID)
        {
            return Execute("insert into HLShop_Message(M_Type,M_ProductID,M_ShopID,M_UserID,M_Status,M_Content,M_SenderName,M_ReceiverID,M_ReceiverName,"
                + "M_UserType,M_RequestID) values(@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8,@p9,@p10)", M_Type, M_ProductID, M_ShopID, M_UserID, M_Status,
                M_Content ?? "", M_SenderName ?? "", M_ReceiverID, M_ReceiverName ?? "", M_UserType ?? "", M_RequestID) > 0;
        }

        /// <summary>The message's row (an empty table when there is none).</summary>
        public DataTable GetMessageByMessageID(int MessageID)
        {
            return Table("select * from HLShop_Message where M_ID=@p0", MessageID);
        }

        /// <summary>
        /// Answers the message MessageID as the member SenderID, to its sender. Refused (false) when
        /// there is no such message, it is the member's own, or it has an answer already.
        /// </summary>
        public bool ReplayMessage(string Content, int SenderID, int MessageID, string SenderName)
        {
            DataTable dt = GetMessageByMessageID(MessageID);
            if (dt.Rows.Count == 0) return false;
            DataRow m = dt.Rows[0];
            if (StaticFun.ToInt32(m["M_UserID"]) == SenderID || Count("select count(*) from HLShop_Message where M_ReplayID=@p0", MessageID) > 0) return false;
            string side = StaticFun.IsNull(m["M_UserType"]) == "saler" ? "buyer" : "saler";
            Execute("insert into HLShop_Message(M_ReplayID,M_Type,M_ProductID,M_ShopID,M_UserID,M_Status,M_Content,M_SenderName,M_ReceiverID,M_ReceiverName,"
                + "M_UserType,M_RequestID) values(@p0,@p1,@p2,@p3,@p4,1,@p5,@p6,@p7,@p8,@p9,@p10)", MessageID, StaticFun.ToInt32(m["M_Type"]),
                StaticFun.ToInt32(m["M_ProductID"]), StaticFun.ToInt32(m["M_ShopID"]), SenderID, Content ?? "", SenderName ?? "",
                StaticFun.ToInt32(m["M_UserID"]), StaticFun.IsNull(m["M_SenderName"]), side, StaticFun.ToInt32(m["M_RequestID"]));
            return Execute("update HLShop_Message set M_Status=1 where M_ID=@p0", MessageID) > 0;
        }

        /// <summary>Changes the text of a message (a seller's answer).</summary>
        public bool UpdateMessageByMessageID(int MessageID, string Content)
        {
            return Execute("update HLShop_Message set M_Content=@p1,M_DateTime=getdate() where M_ID=@p0", MessageID, Content ?? "") > 0;
        }

        /// <summary>
        /// The buyers' messages to the shop or its owner, newest first, each with its answer's text and
        /// id (ReplayContent, R_ID; empty when unanswered) and the product's name (ProductName).
        /// </summary>
        public DataTable GetShopMessageByShopID(int ShopID)
        {
            return Table("select m.*,p.ProductName,r.M_Content as ReplayContent,r.M_ID as R_ID from HLShop_Message m"
                + " left join HLShop_Message r on r.M_ReplayID=m.M_ID left join HLShop_Product p on p.ProductID=m.M_ProductID and m.M_Type=0"
                + " where m.M_UserType='buyer' and m.M_ReplayID=0 and (m.M_ShopID=@p0 or m.M_ReceiverID=(select ShopOwnerID from HLShop_Shop where ShopID=@p0))"
                + " order by m.M_ID desc", ShopID);
        }

        /// <summary>
        /// The buyers' messages to the member or his shop, newest first, with the sender's QQ (OICQ) and
        /// Taobao Wangwang (Taobaowangwang) for their status icons.
        /// </summary>
        public DataTable GetBuyerMessageByUserID(int UserID)
        {
            return Table("select m.*,isnull(i.OICQ,'') as OICQ,isnull(i.Taobaowangwang,'') as Taobaowangwang from HLShop_Message m"
                + " left join HL_UserInfo i on i.UserID=m.M_UserID where m.M_UserType='buyer'"
                + " and (m.M_ReceiverID=@p0 or m.M_ShopID in (select ShopID from HLShop_Shop where ShopOwnerID=@p0)) order by m.M_ID desc", UserID);
        }
    }
}
