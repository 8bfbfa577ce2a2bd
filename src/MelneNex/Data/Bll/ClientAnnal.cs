namespace MelneNex.Data.Bll
{
    /// <summary>The records of contact with customers (HL_ClientAnnal).</summary>
    public class ClientAnnal
    {
        private const string Table = "HL_ClientAnnal", Key = "ClientAnnalID";

        public MelneNex.Data.Model.ClientAnnal GetModel(int clientAnnalID)
        {
            return ModelTable.Get<MelneNex.Data.Model.ClientAnnal>(Table, Key, clientAnnalID);
        }

        /// <summary>The first record matching the where clause (the code's own SQL), null when there is none.</summary>
        public MelneNex.Data.Model.ClientAnnal GetAnnalItem(string strWhere)
        {
            return ModelTable.First<MelneNex.Data.Model.ClientAnnal>(Table, strWhere);
        }

        /// <summary>Adds the record; returns its new ClientAnnalID (0 when nothing was added).</summary>
        public int Add(MelneNex.Data.Model.ClientAnnal model)
        {
            return ModelTable.Insert(model, Table, Key);
        }

        /// <summary>Saves the record with model.ClientAnnalID; true when there was one.</summary>
        public bool Update(MelneNex.Data.Model.ClientAnnal model)
        {
            return ModelTable.Update(model, Table, Key);
        }

        public bool Delete(int clientAnnalID)
        {
            return ModelTable.Delete(Table, Key, clientAnnalID);
        }

        /// <summary>Removes the records with the comma-separated ids; true when any was.</summary>
        public bool DeleteList(string clientAnnalIDs)
        {
            return ModelTable.DeleteList(Table, Key, clientAnnalIDs);
        }
    }
}
