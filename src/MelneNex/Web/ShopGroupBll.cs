using System;
using System.Data;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// Shop groups (HL_ShopGroup; a shop's HLShop_Shop.ShopGroupID). Power is the comma list of the
    /// power names the shop pages check ("needcheck", "changeskin", "showShopInfo"); IsUseSecUrl
    /// 1 lets the shops use a second-level address. A group's closing date is kept apart, in
    /// App_Data/CloseDate.xml. Built with a page's Conn it works on that connection; built without
    /// one (as an ObjectDataSource does) each call opens a connection of its own.
    /// </summary>
    public class ShopGroupBll
    {
        private readonly Conn conn;

        public ShopGroupBll()
        {
        }

        public ShopGroupBll(Conn conn)
        {
            this.conn = conn;
        }

        private T Use<T>(Func<Conn, T> work)
        {
            if (conn != null) return work(conn);
            using (Conn own = new Conn()) return work(own);
        }

        /// <summary>Every group, by ID.</summary>
        public DataTable GetGroups()
        {
            return Use(c => c.GetDataTable("select * from HL_ShopGroup order by ID"));
        }

        /// <summary>The group's row; no rows when there is no such group.</summary>
        public DataTable GetGroupByID(int ID)
        {
            return Use(c => c.GetDataTable("select * from HL_ShopGroup where ID=" + ID));
        }

        /// <summary>The group's Power list; "" when there is no such group.</summary>
        public string GetGroupPowerById(int ID)
        {
            return StaticFun.IsNull(Use(c => c.GetScalar("select Power from HL_ShopGroup where ID=" + ID)));
        }

        /// <summary>The Power list of the shop's group; "" when the shop or its group is missing.</summary>
        public string GetGroupPowerByShopID(int ShopID)
        {
            return StaticFun.IsNull(Use(c => c.GetScalar("select g.Power from HLShop_Shop s, HL_ShopGroup g where s.ShopGroupID=g.ID and s.ShopID=" + ShopID)));
        }

        /// <summary>The comma list of powers holds the power (any case).</summary>
        public bool CheckGroupPower(string power, string name)
        {
            return new GroupBll().CheckGroupPower(power, name);
        }

        /// <summary>How many shops are in the group.</summary>
        public int CountShopNum(int ID)
        {
            return Use(c => c.ExecuteCount("select count(*) from HLShop_Shop where ShopGroupID=" + ID));
        }

        public bool DeleteGroup(int ID)
        {
            return Use(c => c.Execute("delete from HL_ShopGroup where ID=" + ID)) > 0;
        }

        private IDbDataParameter[] Parameters(Conn c, string GroupName, string GroupIntro, string Power)
        {
            return new IDbDataParameter[]
            {
                c.CreateParameter("@GroupName", DbType.String, GroupName ?? ""),
                c.CreateParameter("@GroupIntro", DbType.String, GroupIntro ?? ""),
                c.CreateParameter("@Power", DbType.String, Power ?? "")
            };
        }

        public bool AddGroup(string GroupName, string GroupIntro, string Power, int IsUseSecUrl)
        {
            return Use(c => c.Execute("insert into HL_ShopGroup(GroupName,GroupIntro,Power,IsUseSecUrl) values(@GroupName,@GroupIntro,@Power," + IsUseSecUrl + ")",
                Parameters(c, GroupName, GroupIntro, Power))) > 0;
        }

        public bool UpdateGroup(int ID, string GroupName, string GroupIntro, string Power, int IsUseSecUrl)
        {
            return Use(c => c.Execute("update HL_ShopGroup set GroupName=@GroupName,GroupIntro=@GroupIntro,Power=@Power,IsUseSecUrl=" + IsUseSecUrl
                + " where ID=" + ID, Parameters(c, GroupName, GroupIntro, Power))) > 0;
        }
    }
}
