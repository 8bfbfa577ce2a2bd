using System;

namespace MelneNex.Data.Model
{
    /// <summary>
    /// A service given to a customer (HL_ClientServiceItem). ServiceType, ServiceMode, TakeTime and
    /// ServiceResult hold data dictionary values; Processor and Inputer are UserNames.
    /// </summary>
    [Serializable]
    public class ClientServiceItem
    {
        public int ItemID { get; set; }
        public int ClientID { get; set; }
        public int ContacterID { get; set; }
        public string ServiceTitle { get; set; }
        public string ServiceType { get; set; }
        public string ServiceMode { get; set; }
        public DateTime ServiceTime { get; set; }
        public string TakeTime { get; set; }
        public string ServiceContent { get; set; }
        public string ServiceResult { get; set; }
        public string Remark { get; set; }
        public int ServicePoint { get; set; }
        public string Processor { get; set; }
        public string Inputer { get; set; }
    }
}
