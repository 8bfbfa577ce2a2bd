using System.Data;
using MelneNex.Common;

namespace MelneNex.Data.Bll
{
    /// <summary>The company details of company customers (HL_ClientCompany).</summary>
    public class ClientCompany
    {
        private static readonly ClientCompany _instance = new ClientCompany();

        public static ClientCompany instance
        {
            get { return _instance; }
        }

        private const string Table = "HL_ClientCompany", Key = "CompanyID";

        /// <summary>The company details of the customer, null when there are none.</summary>
        public MelneNex.Data.Model.ClientCompany GetCompanyByClientID(int clientID)
        {
            using (Conn conn = new Conn())
                return ModelTable.First<MelneNex.Data.Model.ClientCompany>(Table, "ClientID=@ClientID", conn.CreateParameter("@ClientID", DbType.Int32, clientID));
        }

        /// <summary>Adds the details; returns the new CompanyID (0 when nothing was added).</summary>
        public int Add(MelneNex.Data.Model.ClientCompany model)
        {
            return ModelTable.Insert(model, Table, Key);
        }

        /// <summary>Saves the details with model.CompanyID; true when there were any.</summary>
        public bool Update(MelneNex.Data.Model.ClientCompany model)
        {
            return ModelTable.Update(model, Table, Key);
        }
    }
}
