/*
 * Holds a trial product's values in public fields that match the HLShop_TryProduct columns, and
 * saves them to the database. UpdateProductTry does not read these fields: it takes every value as
 * a parameter, so a caller must pass the fields (or other values) in explicitly. It opens its own
 * connection for the single update.
 */
using System;
using System.Data;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>A product offered for free trial (a HLShop_TryProduct row) and its saving.</summary>
    public class ProductTry
    {
        /// <summary>
        /// The HLShop_TryProduct key; UpdateProductTry picks its row by the tryID argument, not by
        /// this field.
        /// </summary>
        public int TryID;
        public string ProductName = "";
        public int ClassID;
        /// <summary>Where it ships from: "全国", a province, or the province and its cities ("广东省,广州市,深圳市").</summary>
        public string ProductPlace = "";
        public string ProductImagePath = "";
        public string ConsignmentType = "";
        public int ProductNum;
        public decimal marketPrice;
        public decimal DiscountPrice;
        public decimal Postage;
        /// <summary>
        /// BeginDate and EndDate are stored as given; nothing here checks that BeginDate comes
        /// before EndDate.
        /// </summary>
        public DateTime BeginDate;
        public DateTime EndDate;
        public string ProductIntroduction = "";

        /// <summary>Saves the values to the trial product tryID; the number of rows changed (1, or 0 when there is none).</summary>
        public int UpdateProductTry(int tryID, string productName, int classID, string productPlace, string productImagePath,
            string consignmentType, int productNum, decimal marketPrice, decimal discountPrice, decimal postage,
            DateTime beginDate, DateTime endDate, string productIntroduction)
        {
            // Each call opens a connection, and the using disposes of it once the update returns.
            // Every listed column is overwritten, so a value that should stay the same must be
            // passed back unchanged. tryID goes into the SQL text as an integer, and the other
            // values go in as typed parameters. When no row has that TryID, the result is 0.
            using (Conn conn = new Conn())
                return conn.Execute("update HLShop_TryProduct set ProductName=@ProductName, ClassID=@ClassID, ProductPlace=@ProductPlace,"
                    + " ProductImagePath=@ProductImagePath, ConsignmentType=@ConsignmentType, ProductNum=@ProductNum, marketPrice=@marketPrice,"
                    + " DiscountPrice=@DiscountPrice, Postage=@Postage, BeginDate=@BeginDate, EndDate=@EndDate,"
                    + " ProductIntroduction=@ProductIntroduction where TryID=" + tryID,
                    conn.CreateParameter("@ProductName", DbType.String, productName),
                    conn.CreateParameter("@ClassID", DbType.Int32, classID),
                    conn.CreateParameter("@ProductPlace", DbType.String, productPlace),
                    conn.CreateParameter("@ProductImagePath", DbType.String, productImagePath),
                    conn.CreateParameter("@ConsignmentType", DbType.String, consignmentType),
                    conn.CreateParameter("@ProductNum", DbType.Int32, productNum),
                    conn.CreateParameter("@marketPrice", DbType.Decimal, marketPrice),
                    conn.CreateParameter("@DiscountPrice", DbType.Decimal, discountPrice),
                    conn.CreateParameter("@Postage", DbType.Decimal, postage),
                    conn.CreateParameter("@BeginDate", DbType.DateTime, beginDate),
                    conn.CreateParameter("@EndDate", DbType.DateTime, endDate),
                    conn.CreateParameter("@ProductIntroduction", DbType.String, productIntroduction));
        }
    }
}
