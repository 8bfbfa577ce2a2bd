namespace MelneNex.Common
{
    /// <summary>
    /// Back-office rights of the member-service pages: each is the number of its box in the
    /// administrator's power list (see AddAdmin.aspx.cs GetCheckBoxes), checked with
    /// OnlineAdmin.CheckAdminPower.
    /// </summary>
    public enum Privilege
    {
        /// <summary>Mail to members (cb_Email).</summary>
        Client_EmailView = 9,
        Client_EmailCreate = 9,
        /// <summary>Members' money movements (cb_ShopBank).</summary>
        Client_ChargeItemView = 29,
        /// <summary>Customer records (cb_useclientrelation).</summary>
        Client_AnnalManage = 44
    }
}
