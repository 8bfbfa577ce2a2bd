using System;

namespace MelneNex.Data.Model
{
    /// <summary>
    /// A member's customer (HL_Client). ClientType, Area, ClientField, ValueLevel, CreditLevel,
    /// Importance, ConnectionLevel, GroupID, SourceType, PeriodType and IsBusiness hold data
    /// dictionary values (HL_Dictionary.FieldValue); Owner is the member's UserID.
    /// </summary>
    [Serializable]
    public class Client
    {
        public int ClientID { get; set; }
        public int ParentID { get; set; }
        public string ClientNum { get; set; }
        public string ClientType { get; set; }
        public string ClientName { get; set; }
        public string ShortedForm { get; set; }
        public string Area { get; set; }
        public string ClientField { get; set; }
        public string ValueLevel { get; set; }
        public string CreditLevel { get; set; }
        public string Importance { get; set; }
        public string ConnectionLevel { get; set; }
        public string GroupID { get; set; }
        public string SourceType { get; set; }
        public string PeriodType { get; set; }
        public string Remark { get; set; }
        public int VisitTimes { get; set; }
        public DateTime? LastVisitTime { get; set; }
        public DateTime? LastRelationTime { get; set; }
        public DateTime CreateTime { get; set; }
        public DateTime UpdateTime { get; set; }
        public int Owner { get; set; }
        public string IsBusiness { get; set; }
    }
}
