using System;
using System.Collections.Generic;
using System.Data;
using MelneNex.Common;

namespace MelneNex.Web.DataHelper
{
    /// <summary>
    /// The products the home page shows (HLShop_Product). Each call opens and closes a connection
    /// of its own.
    /// </summary>
    public class CM_ProductsBll
    {
        private static readonly CM_ProductsBll _instance = new CM_ProductsBll();

        public static CM_ProductsBll instance
        {
            get { return _instance; }
        }

        public CM_ProductsBll()
        {
        }

        /// <summary>
        /// The products on sale (EnableSale 1, not deleted) of that class and every class below it,
        /// recommended ones first, then the newest: <paramref name="count"/> of them (0 or less: all
        /// the rest) after skipping the first <paramref name="startIndex"/>. Columns: rowid (0, 1,
        /// ... within the result), ProductID, ProductName, ClassID, ProductImageUrl,
        /// ProductSmallImageUrl, ProductType, CurrentPrice, StandPrice, Stocks, PUnit, ShopID,
        /// SalerID, Hits, BuyTimes, IsElite, UpdateTime.
        /// </summary>
        public DataTable GetShopInfoByClassID(int classID, int count, int startIndex)
        {
            if (startIndex < 0) startIndex = 0;
            using (Conn conn = new Conn())
            {
                DataTable classes = conn.GetDataTable("select ClassID,ParentPath from HLShop_Class");
                List<string> ids = new List<string> { classID.ToString() };
                foreach (DataRow row in classes.Rows)
                {
                    string path = "," + (row["ParentPath"] == DBNull.Value ? "" : row["ParentPath"].ToString()).Replace(" ", "") + ",";
                    if (path.Contains("," + classID + ",")) ids.Add(Convert.ToInt32(row["ClassID"]).ToString());
                }
                string range = count > 0 ? "row between " + (startIndex + 1) + " and " + (startIndex + count) : "row>" + startIndex;
                DataTable dt = conn.GetDataTable("select (row-" + (startIndex + 1) + ") as rowid,ProductID,ProductName,ClassID,ProductImageUrl,ProductSmallImageUrl,ProductType,"
                    + "CurrentPrice,StandPrice,Stocks,PUnit,ShopID,SalerID,Hits,BuyTimes,IsElite,UpdateTime from"
                    + " (select ROW_NUMBER() OVER (order by IsElite desc, UpdateTime desc, ProductID desc) as row,*"
                    + " from HLShop_Product where ClassID in (" + string.Join(",", ids.ToArray()) + ")"
                    + " and EnableSale=1 and isnull(IsDeleted,0)=0) as t where " + range + " order by row");
                return dt;
            }
        }
    }
}
