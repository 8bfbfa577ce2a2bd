namespace MelneNex.Data.Model
{
    /// <summary>
    /// A subject of the chart of accounts (HLJXC_AccountSubject). Top subjects have AccountSParentID 0
    /// and depth 0; a child shares its parent's AccountSRootID one level deeper. AccountSLend is the
    /// side the subject's balance normally sits on (借 / 贷).
    /// </summary>
    public class AccountSubject
    {
        public int AccountSubjectID { get; set; }
        public int AccountSParentID { get; set; }
        public int AccountSRootID { get; set; }
        public int AccountSDepth { get; set; }
        public string AccountSNumber { get; set; }
        public string AccountSName { get; set; }
        public string AccountSSpell { get; set; }
        public string AccountSLend { get; set; }
        public string AccountSAuxiliaryCheck { get; set; }
        public string Remark { get; set; }
    }
}
