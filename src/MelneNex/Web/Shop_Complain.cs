using System;
using System.Data;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// Complaints (ComplainType 投诉) and reports (举报) that a member (UserID) files against another
    /// (ComplainUserID), and the answer (Result) of the one complained about: Status 0 waiting, 1 answered.
    /// </summary>
    public class Shop_Complain : BllBase
    {
        public Shop_Complain(Conn conn) : base(conn)
        {
        }

        public bool AddComplain(int UserID, string ComplainType, int ComplainUserID, string ComplainUserName, string Reason, int Status,
            string Result, DateTime StartTime, string UserName)
        {
            return Execute("insert into HLShop_Complain(UserID,ComplainType,ComplainUserID,ComplainUserName,Reason,Status,Result,StartTime,UserName)"
                + " values(@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8)", UserID, ComplainType ?? "", ComplainUserID, ComplainUserName ?? "", Reason ?? "",
                Status, Result ?? "", StartTime, UserName ?? "") > 0;
        }

        /// <summary>Answers the complaint: its status and result, with the time.</summary>
        public bool EditComplainResultByComplainID(int ComplainID, int Status, string Result)
        {
            return Execute("update HLShop_Complain set Status=@p1,Result=@p2,ResultTime=getdate() where ComplainID=@p0", ComplainID, Status, Result ?? "") > 0;
        }

        public DataTable GetComplainByComplainID(int ComplainID)
        {
            return Table("select * from HLShop_Complain where ComplainID=@p0", ComplainID);
        }

        /// <summary>The complaints the member filed, newest first.</summary>
        public DataTable getMyComplainByUserID(int UserID)
        {
            return Table("select * from HLShop_Complain where UserID=@p0 order by ComplainID desc", UserID);
        }

        /// <summary>The complaints filed against the member, newest first.</summary>
        public DataTable getRevieComplainByUserID(int UserID)
        {
            return Table("select * from HLShop_Complain where ComplainUserID=@p0 order by ComplainID desc", UserID);
        }
    }
}
