using System.Data;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// A member's points (HL_User.UserEP) and their record (HL_UserExpRecorde: UserID, UserEP signed,
    /// CType, CreateTime, Remark). Works on the caller's connection, so inside its transaction too.
    /// </summary>
    public class UserExpAction
    {
        /// <summary>Why points changed (HL_UserExpRecorde.CType): 0 lost, 1 gained through goods.</summary>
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

        /// <summary>Records points the member got (the caller changes HL_User.UserEP itself).</summary>
        public bool AddUserExp(int userID, int exp, int cType, string remark)
        {
            return conn.Execute("insert into HL_UserExpRecorde(UserID,UserEP,CType,CreateTime,Remark) values(" + userID + "," + exp + "," + cType + ",getdate(),@Remark)",
                conn.CreateParameter("@Remark", DbType.String, remark ?? "")) > 0;
        }

        /// <summary>Adds (sign "+") or takes (sign "-") the points from HL_User.UserEP and records the change.</summary>
        public bool AddUserExpSql(int userID, int exp, int cType, string remark, string sign)
        {
            int change = sign == "-" ? -exp : exp;
            if (conn.Execute("update HL_User set UserEP=UserEP+(" + change + ") where UserID=" + userID) == 0) return false;
            return AddUserExp(userID, change, cType, remark);
        }

        public bool AddUserExpSql(int userID, int exp, eExpChangeType cType, string remark, string sign)
        {
            return AddUserExpSql(userID, exp, (int)cType, remark, sign);
        }

        /// <summary>As AddUserExpSql, inside the transaction the caller opened on the connection.</summary>
        public bool AddUserExpTransaction(int userID, int exp, int cType, string remark, string sign)
        {
            return AddUserExpSql(userID, exp, cType, remark, sign);
        }
    }
}
