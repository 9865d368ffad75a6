/*
 * A serializable string pair used for FieldList, ReserveObjSet and EstOutBills; Key is marked
 * SimpleProperty(true), while Value uses plain SimpleProperty.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.Metadata.BusinessService
{
	[Serializable]
    public class KeyValue
    {
        public KeyValue()
        {
        }

        public KeyValue(string key, string value)
        {
            Key = key;
            Value = value;
        }

        [SimpleProperty(true)]
        public string Key { get; set; }

        [SimpleProperty]
        public string Value { get; set; }
    }
}
