using System.Data;
using MelneNex.Common;

namespace MelneNex.Data.Bll
{
    /// <summary>
    /// The members' vouchers (HLJXC_AccountAoucher), reached as BLLInstance.BllAccountAoucher. Not
    /// named AccountAoucher: the pages import MelneNex.Data.Bll and MelneNex.Data.Model and mean the
    /// model by that bare name.
    /// </summary>
    public class AccountAoucherBll : ModelTable<MelneNex.Data.Model.AccountAoucher>
    {
        public AccountAoucherBll() : base("HLJXC_AccountAoucher", "AccountAoucherID")
        {
        }

        /// <summary>
        /// The voucher lines with their subjects (HLJXC_View_AccountAoucherItemSubjcet) and the owner's
        /// name (OwnerName), by voucher and line; strWhere is the pages' own " where ..." text.
        /// </summary>
        public DataTable GetListAccountAoucherItemSubjcetContainOwnerName(string strWhere)
        {
            return Conn.Query("select *,(select UserName from HL_User where UserID=OwnerID) as OwnerName from HLJXC_View_AccountAoucherItemSubjcet "
                + strWhere + " order by AccountAoucherID asc,AccountAItemID asc").Tables[0];
        }

        /// <summary>The lines as a data set of their own; with onlyApproved, only those of approved vouchers (IsCaudit).</summary>
        public DataSet GetNewDataSet(DataTable dt, bool onlyApproved)
        {
            DataTable copy = dt.Clone();
            foreach (DataRow row in dt.Rows)
                if (!onlyApproved || StaticFun.ToInt32(row["IsCaudit"]) == 1) copy.ImportRow(row);
            DataSet ds = new DataSet();
            ds.Tables.Add(copy);
            return ds;
        }
    }
}
