namespace MelneNex.Data.Bll
{
    /// <summary>The records of contact with customers (HL_ClientAnnal).</summary>
    public class ClientAnnal : ModelTable<MelneNex.Data.Model.ClientAnnal>
    {
        public ClientAnnal() : base("HL_ClientAnnal", "ClientAnnalID")
        {
        }

        /// <summary>The first record matching the where clause (the code's own SQL), null when there is none.</summary>
        public MelneNex.Data.Model.ClientAnnal GetAnnalItem(string strWhere)
        {
            return First(strWhere);
        }
    }
}
