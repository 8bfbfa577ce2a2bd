using System;

namespace MelneNex.Data.Model
{
    /// <summary>
    /// One entry of the data dictionary (HL_Dictionary): the text (FieldText) shown for a stored
    /// value (FieldValue) of a column (FieldName) of a table (TableName); Title names the list.
    /// FieldValue is unique over the whole dictionary.
    /// </summary>
    [Serializable]
    public class Dictionary
    {
        public int FieldID { get; set; }
        public string TableName { get; set; }
        public string FieldName { get; set; }
        public string Title { get; set; }
        public string FieldText { get; set; }
        public string FieldValue { get; set; }
    }
}
