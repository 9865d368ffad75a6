/*
 * Describes one field of a report data source. Its key, column name, caption, storage type and
 * value-to-label map are marked for persistence, while the DbIgnore properties carry working
 * state. KeyValuePair here is a non-generic class in this namespace, and the unqualified name
 * resolves to it even though System.Collections.Generic is imported.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.WNReport.DS
{
    /// <summary>
    /// 按明细处理的数据源字段
    /// </summary>
    [Serializable]
    public class WNField : ICloneable
    {
        public WNField()
        {
            // FieldValueMaps starts empty, but FieldValueDictionary stays null until assigned.
            FieldValueMaps = new Collection<KeyValuePair>();
        }
        
        [SimpleProperty(true)]
        public string Key { get; set; }

        [SimpleProperty]
        public string FieldName { get; set; }

        [SimpleProperty]
        public LocaleValue Name { get; set; }

        [SimpleProperty]
        public SqlStorageType FieldType { get; set; }

        [SimpleProperty]
        public int ElementType { get; set; }
        
        /// <summary>
        /// 是否作为过滤条件动态显示在过滤面板上。
        /// </summary>
        [SimpleProperty]
        public bool IsShowInFilter { get; set; }

        [SimpleProperty]
        /// <summary>
        /// 格式化串 IInputElement
        /// </summary>
        public string FormatStr { get; set; }

        /// <summary>
        /// 字段别名
        /// </summary>
        [SimpleProperty]
        public string FieldAlis { get; set; }

        [DbIgnore]
        public bool IsSelected { get; set; }

        [ComplexProperty]
        public Dictionary<string, string> FieldValueDictionary { get; set; }

        [CollectionProperty]
        public Collection<KeyValuePair> FieldValueMaps { get; set; }

        [DbIgnore]
        public Field FieldElement { get; set; }

        [DbIgnore]
        public bool IsMainOrgField { get; set; }

        /// <summary>
        /// Returns the copy made by ObjectUtils.CreateCopy, typed as object, so callers cast it
        /// back to WNField.
        /// </summary>
        public object Clone()
        {
            return ObjectUtils.CreateCopy(this);
        }
    }

    [Serializable]
    public class KeyValuePair
    {
        public KeyValuePair()
        {

        }

        /// <summary>
        /// Fills both properties; the parameterless constructor leaves them null.
        /// </summary>
        public KeyValuePair(string key, LocaleValue value)
        {
            Key = key;
            Value = value;
        }

        [SimpleProperty(true)]
        public string Key { get; set; }

        [SimpleProperty]
        public LocaleValue Value { get; set; }
    }    
}
