/*
 * Reads, adds and updates face values on top of CardTable's Table and Conn. GetModel maps one row
 * to a UserGiftCardFaceValueModel. Add and Update both go through Save, which binds FestivalName,
 * FaceValue and DiscountRate as parameters and runs the statement as a scalar query on a new
 * connection.
 */
using System;
using System.Data;
using MelneNex.Common;
using MelneNex.Data.Model;

namespace MelneNex.Data.Bll
{
    /// <summary>The face values offered for each holiday's gift cards (TORTAZO_UserGiftCardFaceValue).</summary>
    public class UserGiftCardFaceValue : CardTable
    {
        public UserGiftCardFaceValue() : base("TORTAZO_UserGiftCardFaceValue", "id")
        {
        }

        /// <summary>The face value with that id, null when there is none.</summary>
        public UserGiftCardFaceValueModel GetModel(long id)
        {
            DataTable dt = Conn.Query("select * from " + Table + " where id=" + id).Tables[0];
            // An unknown id gives null instead of a model, so callers must check the result before
            // they use it.
            if (dt.Rows.Count == 0) return null;
            DataRow row = dt.Rows[0];
            // The id comes from the argument and is not read back from the row.
            return new UserGiftCardFaceValueModel
            {
                id = id,
                FestivalName = StaticFun.IsNull(row["FestivalName"]),
                FaceValue = StaticFun.ToDecimal2(row["FaceValue"]),
                DiscountRate = StaticFun.ToInt32(row["DiscountRate"])
            };
        }

        /// <summary>Adds the face value and sets model.id to its new id.</summary>
        public void Add(UserGiftCardFaceValueModel model)
        {
            // The batch's second statement makes the scalar the identity of the row just inserted,
            // and Convert.ToInt64 turns that into the id.
            model.id = Convert.ToInt64(Save("insert into " + Table + "(FestivalName,FaceValue,DiscountRate) values(@FestivalName,@FaceValue,@DiscountRate); select @@IDENTITY", model));
        }

        public void Update(UserGiftCardFaceValueModel model)
        {
            // The scalar is ignored here, and model.id must already hold the row's id, from
            // GetModel or Add.
            Save("update " + Table + " set FestivalName=@FestivalName,FaceValue=@FaceValue,DiscountRate=@DiscountRate where id=" + model.id, model);
        }

        private object Save(string sql, UserGiftCardFaceValueModel model)
        {
            using (Conn conn = new Conn())
                return conn.GetScalar(sql,
                    conn.CreateParameter("@FestivalName", DbType.String, model.FestivalName),
                    conn.CreateParameter("@FaceValue", DbType.Decimal, model.FaceValue),
                    conn.CreateParameter("@DiscountRate", DbType.Int32, model.DiscountRate));
        }
    }
}
