/*
 * Holds a bill source for matching as nested serializable data. A MatchBillFrom has a source id
 * and a map of BillEntryKey objects, and each of those maps names to FieldValue records. A
 * FieldValue pairs a source field key with a target field key, a value and a default. Both maps
 * are created on first read with case-insensitive ordinal keys, so callers can add entries without
 * allocating a map first. MatchBillSelect is a separate flat record with a source id, a selection
 * flag and a localized bill name.
 */
using System;
using System.Collections.Generic;
using IxbeNo.FIN.Core.Match.Object;

namespace IxbeNo.FIN.Core.Match
{
    /// <summary>
    /// 用于匹配相关的单据来源参数结构
    /// </summary>
    [Serializable]
    public class MatchBillFrom
    {
        /// <summary>
        /// Stays null until BillEntrys is first read or assigned.
        /// </summary>
        private Dictionary<String, BillEntryKey> _billEntrys;
        
        /// <summary>
        /// 来源ID
        /// </summary>
        public string FromId { get; set; }

        /// <summary>
        /// 数据对象
        /// </summary>
        public Dictionary<String, BillEntryKey> BillEntrys
        {
            get
            {
                // A null field, including one set to null through the setter, is replaced here
                // with a new empty map, so the getter never returns null.
                if (_billEntrys == null)
                {
                    _billEntrys = new Dictionary<string, BillEntryKey>(StringComparer.OrdinalIgnoreCase);
                }
                return _billEntrys;
            }
            set
            {
                // An assigned dictionary is kept as given, with its own key comparer, so
                // case-insensitive lookup only holds for maps this getter creates.
                _billEntrys = value;
            }
        }

        /// <summary>
        /// Each entry stands for either header data or entry-row data, as IsHead shows, and keeps
        /// its own field map.
        /// </summary>
        [Serializable]
        public class BillEntryKey
        {
            private Dictionary<String, FieldValue> _fieldValues;
            /// <summary>
            /// 是否表头
            /// </summary>
            public bool IsHead { get; set; }

            /// <summary>
            /// 来源Key
            /// </summary>
            public string OriginKey { get; set; }

            /// <summary>
            /// 字段值
            /// </summary>
            public Dictionary<String, FieldValue> FieldValues
            {
                get
                {
                    if (_fieldValues == null)
                    {
                        // Created the same way as BillEntrys, so "FNumber" and "fnumber" address
                        // the same field.
                        _fieldValues = new Dictionary<string, FieldValue>(StringComparer.OrdinalIgnoreCase);
                    }
                    return _fieldValues;
                }
                set
                {
                    _fieldValues = value;
                }
            }

            [Serializable]
            public class FieldValue
            {
                /// <summary>
                /// 来源字段Key
                /// </summary>
                public string FieldKey { get; set; }

                /// <summary>
                /// 目的字段Key
                /// </summary>
                public string SetFieldKey { get; set; }


                /// <summary>
                /// 字段标识
                /// </summary>
                public string FieldKeyWord { get; set; }

                /// <summary>
                /// 字段名称
                /// </summary>
                public string FieldName { get; set; }

                /// <summary>
                /// 字段取值
                /// </summary>
                public string Value { get; set; }

                /// <summary>
                /// 默认取值
                /// </summary>
                public string DefluteValue { get; set; }
            }
        }
    }

    /// <summary>
    /// IsSelect is a string rather than a bool, and BillName uses the platform's LocaleValue type.
    /// </summary>
    [Serializable]
    public class MatchBillSelect
    {
        /// <summary>
        /// 单据来源标示
        /// </summary>
        public string BillFromId { get; set; }


        /// <summary>
        /// 是否选择
        /// </summary>
        public string IsSelect { get; set; }


        /// <summary>
        /// 单据名称
        /// </summary>
        public Kingdee.BOS.LocaleValue BillName { get; set; }

    }
}
