namespace MelneNex.Data.Bll
{
    /// <summary>
    /// The services given to customers (HL_ClientServiceItem), reached as
    /// BLLInstance.BllClientServiceItem. Not named ClientServiceItem: ServiceManage.2.aspx.cs imports
    /// both MelneNex.Data.Bll and MelneNex.Data.Model and means the model by that bare name.
    /// </summary>
    public class ClientServiceItemBll
    {
        private const string Table = "HL_ClientServiceItem", Key = "ItemID";

        public MelneNex.Data.Model.ClientServiceItem GetModel(int itemID)
        {
            return ModelTable.Get<MelneNex.Data.Model.ClientServiceItem>(Table, Key, itemID);
        }

        /// <summary>Adds the service; returns its new ItemID (0 when nothing was added).</summary>
        public int Add(MelneNex.Data.Model.ClientServiceItem model)
        {
            return ModelTable.Insert(model, Table, Key);
        }

        /// <summary>Saves the service with model.ItemID; true when there was one.</summary>
        public bool Update(MelneNex.Data.Model.ClientServiceItem model)
        {
            return ModelTable.Update(model, Table, Key);
        }

        public bool Delete(int itemID)
        {
            return ModelTable.Delete(Table, Key, itemID);
        }

        /// <summary>Removes the services with the comma-separated ids; true when any was.</summary>
        public bool DeleteList(string itemIDs)
        {
            return ModelTable.DeleteList(Table, Key, itemIDs);
        }
    }
}
