using System.Data;
using System.Web.UI.WebControls;
using MelneNex.Common;

namespace MelneNex.Data.Bll
{
    /// <summary>The chart of accounts (HLJXC_AccountSubject), reached as BLLInstance.BllAccountSubject or made by the pages.</summary>
    public class AccountSubject : ModelTable<MelneNex.Data.Model.AccountSubject>
    {
        public AccountSubject() : base("HLJXC_AccountSubject", "AccountSubjectID")
        {
        }

        /// <summary>The first subject of that name; null when there is none.</summary>
        public MelneNex.Data.Model.AccountSubject GetModelByName(string name)
        {
            using (Conn conn = new Conn())
                return First("AccountSName=@Name", conn.CreateParameter("@Name", DbType.String, name));
        }

        /// <summary>The name of the subject with that id ("" when there is none), shown as a parent.</summary>
        public string Display_ParentName(int accountSubjectID)
        {
            MelneNex.Data.Model.AccountSubject model = GetModel(accountSubjectID);
            return model == null ? "" : model.AccountSName;
        }

        /// <summary>
        /// Adds the subject with that id to the list, then its children below it, each level
        /// indented one step more than the one above (depth 1 is not indented).
        /// </summary>
        public void BindSubjcet(DropDownList ddl, int accountSubjectID, int depth, string prefix)
        {
            MelneNex.Data.Model.AccountSubject model = GetModel(accountSubjectID);
            if (model == null) return;
            string text = depth > 1 ? prefix + "└" + model.AccountSName : model.AccountSName;
            ddl.Items.Add(new ListItem(model.AccountSNumber + " " + text, accountSubjectID.ToString()));
            foreach (DataRow row in GetList("AccountSParentID=" + accountSubjectID).Tables[0].Rows)
                BindSubjcet(ddl, StaticFun.ToInt32(row["AccountSubjectID"]), depth + 1, depth > 1 ? prefix + "　" : prefix);
        }
    }
}
