namespace MelneNex.Common
{
    /// <summary>
    /// Back-office rights of the customer, mail and money pages: each is the number of its box in the
    /// administrator's power list (see AddAdmin.aspx.cs GetCheckBoxes), checked with OnlineAdmin.CheckAdminPower.
    /// </summary>
    public enum Privilege
    {
        /// <summary>cb_Email: the mailing page, both to look and to send.</summary>
        Client_EmailView = 9,
        Client_EmailCreate = 9,
        /// <summary>cb_ShopMoney: the shops' money records.</summary>
        Client_ChargeItemView = 27,
        /// <summary>cb_useclientrelation: the customer (CRM) pages.</summary>
        Client_AnnalManage = 44
    }
}
