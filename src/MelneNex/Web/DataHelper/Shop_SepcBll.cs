using System;
using System.Data;
using MelneNex.Common;

namespace MelneNex.Web.DataHelper
{
    /// <summary>
    /// The product specifications (HLShop_spec: sp_id, sp_name, sp_sort) with their values
    /// (HLshop_spec_value) and the product types that use them (HLShop_Type_Spec). Each call opens
    /// a connection of its own.
    /// </summary>
    public class Shop_SepcBll
    {
        /// <summary>One page (1-based) of the specifications, by sp_sort.</summary>
        public DataTable GetSepcAll(int pageIndex, int pageSize)
        {
            int size = Math.Max(1, pageSize), first = (Math.Max(1, pageIndex) - 1) * size + 1;
            using (Conn conn = new Conn())
                return conn.GetDataTable("select * from (select ROW_NUMBER() OVER (order by sp_sort,sp_id) as row,* from HLShop_spec) as t where row between "
                    + first + " and " + (first + size - 1) + " order by row");
        }

        /// <summary>Deletes the specification with its values and its links to product types; false when there was none.</summary>
        public bool GetDeleteSepc(int sp_id)
        {
            using (Conn conn = new Conn())
            {
                IDbDataParameter id = conn.CreateParameter("@sp_id", DbType.Int32, sp_id);
                conn.Execute("delete from HLshop_spec_value where sp_id=@sp_id", id);
                conn.Execute("delete from HLShop_Type_Spec where sp_id=@sp_id", id);
                return conn.Execute("delete from HLShop_spec where sp_id=@sp_id", id) > 0;
            }
        }
    }
}
