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
    }
}
