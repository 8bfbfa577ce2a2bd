namespace MelneNex.Data.Bll
{
    /// <summary>
    /// The services given to customers (HL_ClientServiceItem), reached as
    /// BLLInstance.BllClientServiceItem. Not named ClientServiceItem: ServiceManage.2.aspx.cs imports
    /// both MelneNex.Data.Bll and MelneNex.Data.Model and means the model by that bare name.
    /// </summary>
    public class ClientServiceItemBll : ModelTable<MelneNex.Data.Model.ClientServiceItem>
    {
        public ClientServiceItemBll() : base("HL_ClientServiceItem", "ItemID")
        {
        }
    }
}
