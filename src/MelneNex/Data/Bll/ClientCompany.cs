using System.Data;
using MelneNex.Common;

namespace MelneNex.Data.Bll
{
    /// <summary>The company details of company customers (HL_ClientCompany).</summary>
    public class ClientCompany : ModelTable<MelneNex.Data.Model.ClientCompany>
    {
        private static readonly ClientCompany _instance = new ClientCompany();

        public static ClientCompany instance
        {
            get { return _instance; }
        }

        public ClientCompany() : base("HL_ClientCompany", "CompanyID")
        {
        }

        /// <summary>The company details of the customer, null when there are none.</summary>
        public MelneNex.Data.Model.ClientCompany GetCompanyByClientID(int clientID)
        {
            using (Conn conn = new Conn())
                return First("ClientID=@ClientID", conn.CreateParameter("@ClientID", DbType.Int32, clientID));
        }
    }
}
