using System;
using System.Data;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// Member groups (HL_Group). GroupPower is the comma list of the power names the member pages
    /// check ("showbuy", "allowopenshop", ...); IsShow and Locked are 0/1. Built with a page's
    /// Conn it works on that connection; built without one (as an ObjectDataSource does) each call
    /// opens a connection of its own.
    /// </summary>
    public class GroupBll
    {
        private readonly Conn conn;

        public GroupBll()
        {
        }

        public GroupBll(Conn conn)
        {
            this.conn = conn;
        }

        private T Use<T>(Func<Conn, T> work)
        {
            if (conn != null) return work(conn);
            using (Conn own = new Conn()) return work(own);
        }

        /// <summary>Every group, in its order.</summary>
        public DataTable GetGroups()
        {
            return Use(c => c.GetDataTable("select * from HL_Group order by OrderID, GroupID"));
        }

        /// <summary>The groups' names and ids (columns GroupName, GroupID), in their order.</summary>
        public DataTable GetGroupsNameID()
        {
            return Use(c => c.GetDataTable("select GroupName, GroupID from HL_Group order by OrderID, GroupID"));
        }

        /// <summary>The group's row (its powers and flags); no rows when there is no such group.</summary>
        public DataTable GetGroupPowerByID(int GroupID)
        {
            return Use(c => c.GetDataTable("select * from HL_Group where GroupID=" + GroupID));
        }

        /// <summary>The comma list of powers holds the power (any case).</summary>
        public bool CheckGroupPower(string groupPower, string power)
        {
            foreach (string p in (groupPower ?? "").Split(','))
                if (string.Equals(p.Trim(), power, StringComparison.OrdinalIgnoreCase)) return true;
            return false;
        }

        public int CountGroup()
        {
            return Use(c => c.ExecuteCount("select count(*) from HL_Group"));
        }

        public int CountMemberNumByGroupID(int GroupID)
        {
            return Use(c => c.ExecuteCount("select count(*) from HL_User where GroupID=" + GroupID));
        }

        public bool DeleteGroup(int GroupID)
        {
            return Use(c => c.Execute("delete from HL_Group where GroupID=" + GroupID)) > 0;
        }

        private IDbDataParameter[] Parameters(Conn c, string GroupName, string GroupIntro, string GroupPower)
        {
            return new IDbDataParameter[]
            {
                c.CreateParameter("@GroupName", DbType.String, GroupName ?? ""),
                c.CreateParameter("@GroupIntro", DbType.String, GroupIntro ?? ""),
                c.CreateParameter("@GroupPower", DbType.String, GroupPower ?? "")
            };
        }

        /// <summary>Adds a group after the others; its new GroupID.</summary>
        public int AddGroup(string GroupName, string GroupIntro, string GroupPower, int IsShow, int Locked)
        {
            return Use(c => Convert.ToInt32(c.GetScalar("insert into HL_Group(GroupName,GroupIntro,GroupPower,IsShow,Locked,OrderID)"
                + " values(@GroupName,@GroupIntro,@GroupPower," + IsShow + "," + Locked + ",(select isnull(max(OrderID),0)+1 from HL_Group));"
                + " select scope_identity()", Parameters(c, GroupName, GroupIntro, GroupPower))));
        }

        public bool UpdateGroup(int GroupID, string GroupName, string GroupIntro, string GroupPower, int IsShow, int Locked)
        {
            return Use(c => c.Execute("update HL_Group set GroupName=@GroupName,GroupIntro=@GroupIntro,GroupPower=@GroupPower,IsShow=" + IsShow
                + ",Locked=" + Locked + " where GroupID=" + GroupID, Parameters(c, GroupName, GroupIntro, GroupPower))) > 0;
        }
    }
}
