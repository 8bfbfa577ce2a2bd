using System;
using System.Collections.Generic;
using System.Data;
using MelneNex.Common;

namespace MelneNex.Web.DataHelper
{
    /// <summary>
    /// Witkey tasks (HLShop_Witkey): a member posts a reward task (ww_TradeType 1, reward ww_xsPrice
    /// paid from the account ww_AliPay) or a call for bids (price band ww_zbPrice); other members
    /// join it (HLShop_WitkeyUser). Task types are a two-level list (HLShop_WitkeyType, TypeFId 0 at
    /// the top). ww_Statu is a number, one of StatuNames. Built with a page's Conn it works on that
    /// connection; built without one each call opens and closes a connection of its own.
    /// </summary>
    public class Shop_Witkey
    {
        /// <summary>The name of each status, by its number (a new task is 0; one that ran out unfinished, 7).</summary>
        public static readonly string[] StatuNames = { "未付款", "待审核", "进行中", "选稿中", "公示中", "任务结束", "冻结", "任务失败", "已关闭", "已删除" };

        private readonly Conn conn;

        public Shop_Witkey()
        {
        }

        public Shop_Witkey(Conn conn)
        {
            this.conn = conn;
        }

        private T Use<T>(Func<Conn, T> work)
        {
            if (conn != null) return work(conn);
            using (Conn own = new Conn()) return work(own);
        }

        /// <summary>The types under that type (0: the top types), by OrderID: TypeID, TypeName, TypeFId.</summary>
        public DataTable GetWitkeyTypeByTypeFId(int typeFId)
        {
            return Use(c => c.GetDataTable("select TypeID,TypeName,TypeFId from HLShop_WitkeyType where TypeFId=@TypeFId order by OrderID,TypeID",
                c.CreateParameter("@TypeFId", DbType.Int32, typeFId)));
        }

        /// <summary>Adds a task; its row comes back (ww_ID is its number).</summary>
        public DataTable AddWitkey(int tradeType, string typeID, string taskTitle, string content, string workType1, string workType2,
            int userID, string userName, DateTime createTime, DateTime endTime, string zbPrice, decimal xsPrice, int statu,
            string attachment, int payMode, string aliPay, string email, string mobile)
        {
            return Use(c => c.GetDataTable("insert into HLShop_Witkey(ww_TradeType,ww_TypeID,ww_TaskTitle,ww_Content,ww_WorkType1,ww_WorkType2,"
                + "ww_Uid,ww_UserName,ww_CreateTime,ww_EndTime,ww_zbPrice,ww_xsPrice,ww_Statu,ww_Attachment,ww_PayMode,ww_AliPay,ww_Email,ww_Mobile)"
                + " values(@TradeType,@TypeID,@TaskTitle,@Content,@WorkType1,@WorkType2,@Uid,@UserName,@CreateTime,@EndTime,@zbPrice,@xsPrice,"
                + "@Statu,@Attachment,@PayMode,@AliPay,@Email,@Mobile); select * from HLShop_Witkey where ww_ID=@@IDENTITY",
                c.CreateParameter("@TradeType", DbType.Int32, tradeType),
                c.CreateParameter("@TypeID", DbType.String, typeID ?? ""),
                c.CreateParameter("@TaskTitle", DbType.String, taskTitle ?? ""),
                c.CreateParameter("@Content", DbType.String, content ?? ""),
                c.CreateParameter("@WorkType1", DbType.String, workType1 ?? ""),
                c.CreateParameter("@WorkType2", DbType.String, workType2 ?? ""),
                c.CreateParameter("@Uid", DbType.Int32, userID),
                c.CreateParameter("@UserName", DbType.String, userName ?? ""),
                c.CreateParameter("@CreateTime", DbType.DateTime, createTime),
                c.CreateParameter("@EndTime", DbType.DateTime, endTime),
                c.CreateParameter("@zbPrice", DbType.String, zbPrice ?? ""),
                c.CreateParameter("@xsPrice", DbType.Decimal, xsPrice),
                c.CreateParameter("@Statu", DbType.Int32, statu),
                c.CreateParameter("@Attachment", DbType.String, attachment ?? ""),
                c.CreateParameter("@PayMode", DbType.Int32, payMode),
                c.CreateParameter("@AliPay", DbType.String, aliPay ?? ""),
                c.CreateParameter("@Email", DbType.String, email ?? ""),
                c.CreateParameter("@Mobile", DbType.String, mobile ?? "")));
        }

        /// <summary>Every task of every member, ww_Statu as its number.</summary>
        public DataTable GetWitkeyAll()
        {
            return Use(c => c.GetDataTable("select * from HLShop_Witkey order by ww_ID"));
        }

        public bool UpdateWitkeyStatu(int wwID, int statu)
        {
            return Use(c => c.Execute("update HLShop_Witkey set ww_Statu=@Statu where ww_ID=@ID",
                c.CreateParameter("@Statu", DbType.Int32, statu), c.CreateParameter("@ID", DbType.Int32, wwID))) > 0;
        }

        /// <summary>
        /// The tasks the member posted, newest first, ww_Statu as its name. A filter of 0
        /// or "" takes any value: trade type, type (ww_TypeID), first and second type names, status
        /// and a part of the title.
        /// </summary>
        public DataTable GetWitkeyAllByType(int userID, int tradeType, int typeID, string workType1, string workType2, int statu, string title)
        {
            return List("ww_Uid=@Uid", userID, tradeType, typeID, workType1, workType2, statu, title);
        }

        /// <summary>The tasks the member joined (HLShop_WitkeyUser), newest first, filtered as GetWitkeyAllByType.</summary>
        public DataTable GetWitkeyUser(int userID, int tradeType, string title, int statu)
        {
            return List("ww_ID in (select ww_ID from HLShop_WitkeyUser where wu_Uid=@Uid)", userID, tradeType, 0, "", "", statu, title);
        }

        private DataTable List(string whose, int userID, int tradeType, int typeID, string workType1, string workType2, int statu, string title)
        {
            return Use(c =>
            {
                string statuName = "case ww_Statu";
                for (int i = 0; i < StatuNames.Length; i++) statuName += " when " + i + " then '" + StatuNames[i] + "'";
                List<IDbDataParameter> ps = new List<IDbDataParameter> { c.CreateParameter("@Uid", DbType.Int32, userID) };
                string where = " where " + whose;
                if (tradeType != 0) { where += " and ww_TradeType=@TradeType"; ps.Add(c.CreateParameter("@TradeType", DbType.Int32, tradeType)); }
                if (typeID != 0) { where += " and ww_TypeID=@TypeID"; ps.Add(c.CreateParameter("@TypeID", DbType.String, typeID.ToString())); }
                if (!string.IsNullOrEmpty(workType1)) { where += " and ww_WorkType1=@WorkType1"; ps.Add(c.CreateParameter("@WorkType1", DbType.String, workType1)); }
                if (!string.IsNullOrEmpty(workType2)) { where += " and ww_WorkType2=@WorkType2"; ps.Add(c.CreateParameter("@WorkType2", DbType.String, workType2)); }
                if (statu != 0) { where += " and ww_Statu=@Statu"; ps.Add(c.CreateParameter("@Statu", DbType.Int32, statu)); }
                if (!string.IsNullOrEmpty(title)) { where += " and ww_TaskTitle like @Title"; ps.Add(c.CreateParameter("@Title", DbType.String, "%" + title + "%")); }
                return c.GetDataTable("select ww_ID,ww_TradeType,ww_TaskTitle,ww_WorkType1,ww_WorkType2,ww_Uid,ww_UserName,ww_CreateTime,ww_EndTime,"
                    + "ww_zbPrice,ww_xsPrice,ww_Complete," + statuName + " else '' end as ww_Statu from HLShop_Witkey" + where
                    + " order by ww_ID desc", ps.ToArray());
            });
        }
    }
}
