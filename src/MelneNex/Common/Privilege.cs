namespace MelneNex.Common
{
    /// <summary>Back-office rights of the member-service pages by name: each is the number of its box in the power list (AddAdmin.aspx.cs GetCheckBoxes).</summary>
    public enum Privilege
    {
        /// <summary>Mail to members (cb_Email).</summary>
        Client_EmailView = 9,
        Client_EmailCreate = 9,
        /// <summary>The shops' money records (cb_ShopMoney).</summary>
        Client_ChargeItemView = 27,
        /// <summary>Customer relations (cb_useclientrelation).</summary>
        Client_AnnalManage = 44
    }
}
