using System;
using System.Data;
using MelneNex.Common;

namespace MelneNex.Data.Bll
{
    /// <summary>The contact persons of the members' customers (HL_ClientContacter).</summary>
    public class ClientContacter : ModelTable<MelneNex.Data.Model.ClientContacter>
    {
        private static readonly ClientContacter _instance = new ClientContacter();

        public static ClientContacter instance
        {
            get { return _instance; }
        }

        /// <summary>Update leaves CreateTime as it is.</summary>
        public ClientContacter() : base("HL_ClientContacter", "ContacterID", "CreateTime")
        {
        }

        /// <summary>The first contact (of any member) with that name, null when there is none.</summary>
        public MelneNex.Data.Model.ClientContacter GetContacterByTrueName(string trueName)
        {
            using (Conn conn = new Conn())
                return First("TrueName=@TrueName", conn.CreateParameter("@TrueName", DbType.String, trueName ?? ""));
        }

        /// <summary>The member's first contact of that customer, null when there is none.</summary>
        public MelneNex.Data.Model.ClientContacter GetContacterByClientId(int clientID, int owner)
        {
            using (Conn conn = new Conn())
                return First("ClientID=@ClientID and Owner=@Owner",
                    conn.CreateParameter("@ClientID", DbType.Int32, clientID), conn.CreateParameter("@Owner", DbType.Int32, owner));
        }

        /// <summary>All contacts of the customer, in the order they were added.</summary>
        public DataTable GetContacterListByClientId(int clientID)
        {
            using (Conn conn = new Conn())
                return conn.GetDataTable("select * from HL_ClientContacter where ClientID=@ClientID order by ContacterID", conn.CreateParameter("@ClientID", DbType.Int32, clientID));
        }

        /// <summary>The contacts matching the where clause with their name, phones, QQ and e-mail (a company's quick list).</summary>
        public DataSet GetShortList(string strWhere)
        {
            using (Conn conn = new Conn())
                return conn.GetDataSet("select ContacterID,ClientID,Owner,TrueName,OfficePhone,Mobile,QQ,Email from HL_ClientContacter where "
                    + (strWhere == "" ? "1=1" : strWhere) + " order by ContacterID");
        }

        /// <summary>The number the count query gives (a "select count(*) from ..." over contacts).</summary>
        public int GetListCount(string strSql)
        {
            return new ClientByPage().GetListCount(strSql);
        }

        /// <summary>Rows startIndex to endIndex of the query, by its numbering column (see ClientByPage).</summary>
        public DataTable GetContacterListByPage(string strSql, string rowName, int startIndex, int endIndex)
        {
            return new ClientByPage().GetListPage(strSql, rowName, startIndex, endIndex);
        }

        /// <summary>Adds a contact with only its customer, owner, name, phones, QQ and e-mail (a company's quick contact).</summary>
        public int AddShort(MelneNex.Data.Model.ClientContacter model)
        {
            using (Conn conn = new Conn())
            {
                object id = conn.GetScalar("insert into HL_ClientContacter(ClientID,Owner,TrueName,OfficePhone,Mobile,QQ,Email,CreateTime,UpdateTime)"
                    + " values(@ClientID,@Owner,@TrueName,@OfficePhone,@Mobile,@QQ,@Email,getdate(),getdate()); select @@IDENTITY",
                    conn.CreateParameter("@ClientID", DbType.Int32, model.ClientID),
                    conn.CreateParameter("@Owner", DbType.Int32, model.Owner),
                    conn.CreateParameter("@TrueName", DbType.String, model.TrueName),
                    conn.CreateParameter("@OfficePhone", DbType.String, model.OfficePhone),
                    conn.CreateParameter("@Mobile", DbType.String, model.Mobile),
                    conn.CreateParameter("@QQ", DbType.String, model.QQ),
                    conn.CreateParameter("@Email", DbType.String, model.Email));
                return id == null ? 0 : Convert.ToInt32(id);
            }
        }
    }
}
