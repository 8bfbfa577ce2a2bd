/*
 * Adds card-use rows to TORTAZO_UserCardRecord, passing the table name and the "id" key to
 * CardTable, whose Table the insert uses.
 */
using System.Data;
using MelneNex.Common;
using MelneNex.Data.Model;

namespace MelneNex.Data.Bll
{
    /// <summary>The uses of members' cards (TORTAZO_UserCardRecord).</summary>
    public class UserCardRecord : CardTable
    {
        public UserCardRecord() : base("TORTAZO_UserCardRecord", "id")
        {
        }

        /// <summary>Saves the record at the current time.</summary>
        public void Add(UserCardRecordModel record)
        {
            // UserTime comes from the database server's getdate(), not from the record. The count
            // that Execute returns is dropped, so callers cannot tell whether a row was written.
            using (Conn conn = new Conn())
                conn.Execute("insert into " + Table + "(CardType,CardNumber,UserID,Amount,Remark,UserTime) values(@CardType,@CardNumber,@UserID,@Amount,@Remark,getdate())",
                    conn.CreateParameter("@CardType", DbType.String, record.CardType),
                    conn.CreateParameter("@CardNumber", DbType.String, record.CardNumber),
                    conn.CreateParameter("@UserID", DbType.Int32, record.UserID),
                    conn.CreateParameter("@Amount", DbType.Decimal, record.Amount),
                    conn.CreateParameter("@Remark", DbType.String, record.Remark));
        }
    }
}
