using System;

namespace MelneNex.Data.Model
{
    /// <summary>
    /// A record of contact with a customer (HL_ClientAnnal): Contacter is the contact's TrueName,
    /// RelationType a data dictionary value, Inputer the member's UserName.
    /// </summary>
    [Serializable]
    public class ClientAnnal
    {
        public int ClientAnnalID { get; set; }
        public int ClientID { get; set; }
        public string Contacter { get; set; }
        public string RelationType { get; set; }
        public DateTime RelationTime { get; set; }
        public DateTime AnnalTime { get; set; }
        public string AnnalContent { get; set; }
        public string Inputer { get; set; }
    }
}
