using System;
using MelneNex.Common;

namespace MelneNex.Web.Shop.Member
{
    /// <summary>
    /// The base of the member centre's pages: a visitor who is not signed in is sent to the sign-in
    /// page, and back here afterwards.
    /// </summary>
    public class Member : Shop
    {
        protected override void OnPreInit(EventArgs e)
        {
            if (!user.CheckUserLogin())
                Response.Redirect(InstallDir + "Passport/Login.aspx?ComeUrl=" + Server.UrlEncode(Request.RawUrl), true);
            base.OnPreInit(e);
        }

        /// <summary>
        /// The group of the member with that ID has the power named. The names are those of
        /// HL_Group.GroupPower that the member centre's menu checks (Index.4.aspx.cs).
        /// </summary>
        private bool OwnerPower(int userID, string power)
        {
            return OnlineUser.GroupHasPower(conn.GetDataTable("select g.* from HL_Group g inner join HL_User u on u.GroupID=g.GroupID where u.UserID=" + userID), power);
        }

        public bool OwnerPowerClientRelation(int userID)
        {
            return OwnerPower(userID, "useclientrelation");
        }

        public bool OwnerPowerFinancemanage(int userID)
        {
            return OwnerPower(userID, "Financemanage");
        }

        public bool OwnerStockPower(int userID)
        {
            return OwnerPower(userID, "stockmanage");
        }

        public bool OwnerPromotionPower(int userID)
        {
            return OwnerPower(userID, "promotionmanage");
        }
    }
}
