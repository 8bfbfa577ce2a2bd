/*
 * Reads and writes the gift-card holidays in TORTAZO_UserGiftCardFestival, each named by
 * FestivalName. GetModel fetches one row by name through a parameter. Add and Update both hand
 * their SQL to Save, which binds the same five parameters to whichever statements it is given.
 * Update renames a holiday in three statements, so the design and face-value tables keep pointing
 * at it.
 */
using System;
using System.Data;
using MelneNex.Common;
using MelneNex.Data.Model;

namespace MelneNex.Data.Bll
{
    /// <summary>The gift-card holidays (TORTAZO_UserGiftCardFestival), named by FestivalName.</summary>
    public class UserGiftCardFestival : CardTable
    {
        public UserGiftCardFestival() : base("TORTAZO_UserGiftCardFestival", "FestivalName")
        {
        }

        /// <summary>The holidays as FieldValue / FieldText (both the name) for a drop-down list.</summary>
        public DataTable GetDropDownListData(string where)
        {
            // The name is both value and text, so the selected item of the list is the holiday's
            // name itself.
            return GetList("FestivalName as FieldValue, FestivalName as FieldText", where).Tables[0];
        }

        /// <summary>The holiday of that name, null when there is none.</summary>
        public UserGiftCardFestivalModel GetModel(string festivalName)
        {
            using (Conn conn = new Conn())
            {
                DataTable dt = conn.GetDataTable("select * from " + Table + " where FestivalName=@FestivalName",
                    conn.CreateParameter("@FestivalName", DbType.String, festivalName));
                if (dt.Rows.Count == 0) return null;
                DataRow row = dt.Rows[0];
                // The date columns may be DBNull, which Convert.ToDateTime cannot take, so they
                // are checked first and become null.
                return new UserGiftCardFestivalModel
                {
                    FestivalName = StaticFun.IsNull(row["FestivalName"]),
                    FestivalType = StaticFun.ToInt32(row["FestivalType"]),
                    FestivalBegin = row["FestivalBegin"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(row["FestivalBegin"]),
                    FestivalEnd = row["FestivalEnd"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(row["FestivalEnd"])
                };
            }
        }

        /// <summary>Adds the holiday; a name already there is an error.</summary>
        public void Add(UserGiftCardFestivalModel model)
        {
            // Save gets no old name here, so @OldName is bound but the insert never reads it.
            Save("insert into " + Table + "(FestivalName,FestivalType,FestivalBegin,FestivalEnd) values(@FestivalName,@FestivalType,@FestivalBegin,@FestivalEnd)", model);
        }

        /// <summary>Saves the name, type and dates of the holiday named festivalName; its card designs
        /// and face values follow a new name.</summary>
        public void Update(UserGiftCardFestivalModel model, string festivalName)
        {
            // The holiday row is found by @OldName and given its new values first. The two
            // statements after it move the designs and face values from the old name to the new
            // one. Example: renaming 'A' to 'B' rewrites FestivalName 'A' to 'B' in all three
            // tables.
            Save("update " + Table + " set FestivalName=@FestivalName,FestivalType=@FestivalType,FestivalBegin=@FestivalBegin,FestivalEnd=@FestivalEnd where FestivalName=@OldName;"
                + "update TORTAZO_UserGiftCardCategory set FestivalName=@FestivalName where FestivalName=@OldName;"
                + "update TORTAZO_UserGiftCardFaceValue set FestivalName=@FestivalName where FestivalName=@OldName", model, festivalName);
        }

        /// <summary>
        /// Every statement gets all five parameters, whether it reads them or not, so one method
        /// serves both the insert and the three updates.
        /// </summary>
        private void Save(string sql, UserGiftCardFestivalModel model, string festivalName = null)
        {
            // Each save opens its own connection, and it is disposed once Execute returns.
            using (Conn conn = new Conn())
                conn.Execute(sql,
                    conn.CreateParameter("@OldName", DbType.String, festivalName),
                    conn.CreateParameter("@FestivalName", DbType.String, model.FestivalName),
                    conn.CreateParameter("@FestivalType", DbType.Int32, model.FestivalType),
                    conn.CreateParameter("@FestivalBegin", DbType.DateTime, model.FestivalBegin),
                    conn.CreateParameter("@FestivalEnd", DbType.DateTime, model.FestivalEnd));
        }
    }
}
