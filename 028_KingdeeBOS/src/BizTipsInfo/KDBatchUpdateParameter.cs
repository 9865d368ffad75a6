/*
 * Serializable data contract that names one property, its value and database type, and the keys
 * that select rows in a table by a key column. The constructor defaults to no keys, an empty
 * property name, an ANSI string type, and the T_BOS_BIZTIPS table keyed on FNUMBER, while
 * DataSrcType and Value start null.
 */
using System;
using System.Runtime.Serialization;

namespace Kingdee.BOS.BizTipsInfo
{    
    [DataContract]
    [Serializable]
    public class KDBatchUpdateParameter
    {
        public KDBatchUpdateParameter()
        {
            this.Keys = new string[] { };
            this.PropertyName = string.Empty;
            this.DBType = KDDbType.AnsiString;
            this.TableName = "T_BOS_BIZTIPS";
            this.KeyFieldName = "FNUMBER";
            
        }
        
        [DataMember]
        public string DataSrcType { get; set; }
        [DataMember]
        public string[] Keys { get; set; }
        [DataMember]
        public string PropertyName { get; set; }
        [DataMember]
        public KDDbType DBType { get; set; }
        [DataMember]
        public object Value { get; set; }
        [DataMember]
        public string TableName { get; set; }
        [DataMember]
        public string KeyFieldName { get; set; }
    }
}
