/*
 * Holds the field-mapping rows that a stock-query operation keeps in its FieldSets. Each FieldSet
 * has an Index, a LinkType and a list of KeyValueStruct entries. Each entry pairs a Key with a
 * Value and carries three string flags: whether the field filters, whether it is returned, and
 * whether it is used for matching on return.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.Operation
{
    [Serializable]
    public class FieldSet
    {
        [SimpleProperty(true)]
        public int Index { get; set; }

        [SimpleProperty]
        public string LinkType { get; set; }

        [CollectionProperty]
        public List<KeyValueStruct> FieldList { get; set; }


    }

    [Serializable]
    public class KeyValueStruct
    {
        public KeyValueStruct() { }

        /// <summary>
        /// Takes the five values in declaration order without checks. The parameterless constructor
        /// leaves all five null.
        /// </summary>
        public KeyValueStruct(string key, string value, string isFilter, string isReturn, string isMatchReturn)
        {
            Key = key;
            Value = value;
            IsFilter = isFilter;
            IsReturn = isReturn;
            IsMatchReturn = isMatchReturn;
        }
        [SimpleProperty(true)]
        public string Key { get; set; }

        [SimpleProperty]
        public string Value { get; set; }

        /// <summary>
        /// 是否作为过滤条件
        /// </summary>
        [SimpleProperty]
        public string IsFilter { get; set; }

        /// <summary>
        /// 是否返回
        /// </summary>
        [SimpleProperty]
        public string IsReturn { get; set; }

        /// <summary>
        /// 是否明细匹配条件
        /// </summary>
        [SimpleProperty]
        public string IsMatchReturn { get; set; }

    }
}
