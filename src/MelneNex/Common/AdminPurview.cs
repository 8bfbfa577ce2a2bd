namespace MelneNex.Common
{
    /// <summary>
    /// Named back-office rights: each is the number of its box in the administrator's power list
    /// (see AddAdmin.aspx.cs GetCheckBoxes), checked with OnlineAdmin.CheckAdminPower.
    /// </summary>
    public enum AdminPurview
    {
        Review_Check = 23,
        CityAreaManage = 25,
        CityAreaAdd = 25,
        CityAreaDel = 25,
        CityAreaCheck = 25,
        /// <summary>The gift-card pages' right (cb_giftcardmanage): categories sit with them.</summary>
        卡类管理 = 39,
        客户联系人管理 = 44
    }
}
