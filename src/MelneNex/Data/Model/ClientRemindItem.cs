using System;

namespace MelneNex.Data.Model
{
    /// <summary>
    /// An appointment reminder (HL_ClientRemindItem): CorrelativeClient is the ClientID,
    /// CorrelativeContacter the contact's TrueName, Creater the member's UserName; Status true once
    /// handled.
    /// </summary>
    [Serializable]
    public class ClientRemindItem
    {
        public int RemindId { get; set; }
        public int CorrelativeClient { get; set; }
        public string CorrelativeContacter { get; set; }
        public string Creater { get; set; }
        public DateTime CreateTime { get; set; }
        public DateTime RemindTime { get; set; }
        public string RelationType { get; set; }
        public string RemindContent { get; set; }
        public bool RemindByEmail { get; set; }
        public bool RemindBySms { get; set; }
        public bool RemindByTips { get; set; }
        public bool Status { get; set; }
    }
}
