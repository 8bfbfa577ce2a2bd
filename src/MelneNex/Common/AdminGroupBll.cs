using System;
using System.Data;

namespace MelneNex.Common
{
    /// <summary>
    /// Administrator groups (HL_AdminGroup), read with the names the administrator pages use:
    /// AdminGourpID, AdminGroupName, Remark, Power ('|'-separated flags, "1|0|1..."), Access (1 =
    /// every right). Who is in a group is kept on the accounts (HL_Admin.GroupIDs).
    /// </summary>
    public class AdminGroupBll
    {
        private readonly Conn conn;

        public AdminGroupBll(Conn conn)
        {
            this.conn = conn;
        }

        private const string Columns = "GroupID as AdminGourpID, GroupName as AdminGroupName, Description as Remark,"
            + " AdminPower as Power, Access";

        public DataTable GetAllAdminGroup()
        {
            return conn.GetDataTable("select " + Columns + " from HL_AdminGroup order by GroupID");
        }

        public DataTable GetAdminGroupByID(int groupID)
        {
            return conn.GetDataTable("select " + Columns + " from HL_AdminGroup where GroupID=" + groupID);
        }

        /// <summary>The groups the account is in.</summary>
        public DataTable GetAdminGroupByAdminID(int adminID)
        {
            return conn.GetDataTable("select " + Columns + " from HL_AdminGroup g where exists (select 1 from HL_Admin where AdminID="
                + adminID + " and ','+GroupIDs+',' like '%,'+cast(g.GroupID as varchar)+',%') order by GroupID");
        }

        /// <summary>How many accounts are in the group.</summary>
        public int GetAdminNumByGroupID(int groupID)
        {
            return conn.ExecuteCount("select count(*) from HL_Admin where " + AdminBll.InGroup(groupID));
        }

        public bool DeleteGroup(int groupID)
        {
            return conn.Execute("delete from HL_AdminGroup where GroupID=" + groupID) > 0;
        }

        private IDbDataParameter[] Parameters(string name, int access, string remark, string power)
        {
            return new IDbDataParameter[]
            {
                conn.CreateParameter("@GroupName", DbType.String, name ?? ""),
                conn.CreateParameter("@Access", DbType.Int16, access),
                conn.CreateParameter("@Description", DbType.String, remark ?? ""),
                conn.CreateParameter("@AdminPower", DbType.String, power ?? "")
            };
        }

        /// <summary>Adds a group with the accounts of the comma list of Admin_IDs in it.</summary>
        public bool AddAdminGroup(string name, int access, string remark, string power, string adminIDs)
        {
            int id = Convert.ToInt32(conn.GetScalar("insert into HL_AdminGroup(GroupName,Access,Description,AdminPower)"
                + " values(@GroupName,@Access,@Description,@AdminPower); select scope_identity()", Parameters(name, access, remark, power)));
            SetMembers(id, adminIDs);
            return id > 0;
        }

        /// <summary>Saves the group; the accounts of the comma list of Admin_IDs are its members, no others.</summary>
        public bool UpdateGroup(string name, int access, string remark, string power, int groupID, string adminIDs)
        {
            if (conn.Execute("update HL_AdminGroup set GroupName=@GroupName,Access=@Access,Description=@Description,AdminPower=@AdminPower"
                + " where GroupID=" + groupID, Parameters(name, access, remark, power)) == 0) return false;
            SetMembers(groupID, adminIDs);
            return true;
        }

        private void SetMembers(int groupID, string adminIDs)
        {
            string members = "," + Text.CheckNumList(adminIDs) + ",";
            AdminBll admins = new AdminBll(conn);
            foreach (DataRow row in conn.GetDataTable("select AdminID, GroupIDs from HL_Admin").Rows)
            {
                bool member = members.Contains("," + row["AdminID"] + ",");
                bool was = ("," + Text.CheckNumList(StaticFun.IsNull(row["GroupIDs"])) + ",").Contains("," + groupID + ",");
                if (was != member) admins.SetGroup(Convert.ToInt32(row["AdminID"]), groupID, member);
            }
        }
    }
}
