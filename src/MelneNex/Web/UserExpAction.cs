using System.Data;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// Members' points (HL_User.UserEP) and their record (HL_UserExpRecorde: ID, UserID, UserEP
    /// (the signed change), CType (why), CreateTime, Remark). Works on the page's Conn, inside its
    /// transaction when one is open.
    /// </summary>
    public class UserExpAction
    {
        /// <summary>Why points change when goods are returned: the buyer gets back, the seller loses.</summary>
        public enum eExpChangeType
        {
            LossProduct = 0,
            Product = 1
        }

        private readonly Conn conn;

        public UserExpAction(Conn conn)
        {
            this.conn = conn;
        }

        /// <summary>Records points the member was given (the caller has added them to UserEP itself).</summary>
        public bool AddUserExp(int UserID, int Exp, int CType, string Remark)
        {
            return Record(UserID, Exp, CType, Remark);
        }

        /// <summary>Adds (<paramref name="sign"/> "+") or takes ("-") the points from the member's UserEP and records the change.</summary>
        public bool AddUserExpSql(int UserID, int Exp, int CType, string Remark, string sign)
        {
            int change = sign == "-" ? -Exp : Exp;
            if (conn.Execute("update HL_User set UserEP=isnull(UserEP,0)+@Change where UserID=@UserID",
                conn.CreateParameter("@Change", DbType.Int32, change),
                conn.CreateParameter("@UserID", DbType.Int32, UserID)) <= 0) return false;
            return Record(UserID, change, CType, Remark);
        }

        public bool AddUserExpSql(int UserID, int Exp, eExpChangeType CType, string Remark, string sign)
        {
            return AddUserExpSql(UserID, Exp, (int)CType, Remark, sign);
        }

        /// <summary>As AddUserExpSql, inside the transaction the page opened on its Conn.</summary>
        public bool AddUserExpTransaction(int UserID, long Exp, int CType, string Remark, string sign)
        {
            return AddUserExpSql(UserID, (int)Exp, CType, Remark, sign);
        }

        private bool Record(int UserID, int change, int CType, string Remark)
        {
            return conn.Execute("insert into HL_UserExpRecorde(UserID,UserEP,CType,CreateTime,Remark) values(@UserID,@UserEP,@CType,getdate(),@Remark)",
                conn.CreateParameter("@UserID", DbType.Int32, UserID),
                conn.CreateParameter("@UserEP", DbType.Int32, change),
                conn.CreateParameter("@CType", DbType.Int32, CType),
                conn.CreateParameter("@Remark", DbType.String, Remark ?? "")) > 0;
        }
    }
}
