namespace MelneNex.Data.Bll
{
    /// <summary>
    /// A named back-office right: value is its number in the administrators' power list (see
    /// AddAdmin.aspx.cs GetCheckBoxes), checked with OnlineAdmin.CheckAdminPower.
    /// </summary>
    public class PowerCheckPoint
    {
        /// <summary>Checking members' identity and company requests (cb_CheckUser, as Admin_ShopUserCheck).</summary>
        public static readonly PowerCheckPoint BuyerCheckManage = new PowerCheckPoint(5);

        public readonly int value;

        private PowerCheckPoint(int value)
        {
            this.value = value;
        }
    }
}
