/*
 * Serializable description of one merge field: its id, name, visibility, and current, initial and
 * old values.
 */
using System;

namespace Kingdee.BOS.DataEntity
{
    [Serializable]
    public class KDRichEditMergeFieldInfo
    {
        public string FieldID { get; set; }
        public string FieldName { get; set; }
        public bool FieldVisible { get; set; }
        public string FieldValue { get; set; }
        public string FieldInitialValue { get; set; }
        public string FieldOldValue { get; set; }
        /// <summary>
        /// Every constructor leaves FieldVisible true; the shorter ones do so through chaining.
        /// </summary>
        public KDRichEditMergeFieldInfo() {
            FieldVisible = true;
        }

        public KDRichEditMergeFieldInfo(string id)
        {
            FieldID = id;
            FieldVisible = true;
        }
        public KDRichEditMergeFieldInfo(string id,string name):this(id)
        {
            FieldName = name;
        }
        /// <summary>
        /// The given value becomes both FieldValue and FieldInitialValue. FieldOldValue stays null.
        /// </summary>
        public KDRichEditMergeFieldInfo(string id, string name,string value):this(id,name)
        {
            FieldValue = FieldInitialValue = value;
        }
    }
}
