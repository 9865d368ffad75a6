/*
 * Sub-entry for tax details. It records which parent-entry fields hold the tax inputs and results,
 * plus two key-value maps from tax keywords to its own field keys and row property names. The maps
 * are never null: each starts empty, and a null assignment is replaced by an empty collection.
 * Lookups go through GetValue, which scans the list in order.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.EntityElement
{
    /// <summary>
    /// 税务明细子单据体
    /// </summary>
    [Serializable]
    public class TaxDetailSubEntryEntity : SubEntryEntity
    {
        public TaxDetailSubEntryEntity()
            : this("")
        {
        }

        public TaxDetailSubEntryEntity(string key)
            : base(key)
        {
            // Overwrites the sub-body type that the SubEntryEntity constructor set just before.
            this.ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_TAXDETAILSUBENTRYENTITY;
        }

        [SimpleProperty, DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_TAXDETAILSUBENTRYENTITY)]
        public override int ElementType { get => base.ElementType; set => base.ElementType = value; }

        // Field keys of the parent entry's fields the tax detail belongs to (FormConst names them).

        /// <summary>税率组合字段</summary>
        [SimpleProperty]
        public string RelateTaxCombination { get; set; }

        /// <summary>税率字段</summary>
        [SimpleProperty]
        public string RelateTaxRate { get; set; }

        /// <summary>税额字段</summary>
        [SimpleProperty]
        public string RelateTaxAmount { get; set; }

        /// <summary>数量字段</summary>
        [SimpleProperty]
        public string RelateQty { get; set; }

        /// <summary>单价（行金额）字段</summary>
        [SimpleProperty]
        public string RelateUnitPrice { get; set; }

        /// <summary>含税单价字段</summary>
        [SimpleProperty]
        public string RelatePriceIncludingTax { get; set; }

        /// <summary>行折扣字段</summary>
        [SimpleProperty]
        public string RelateRowDiscount { get; set; }

        /// <summary>整单折扣字段</summary>
        [SimpleProperty]
        public string RelateTotalBillDiscount { get; set; }

        private KeyValuePairCollection _keyMaps = new KeyValuePairCollection();

        private KeyValuePairCollection _entityNameMaps = new KeyValuePairCollection();

        /// <summary>税务关键字（如 FTaxRate、FTaxAmount）对应本子单据体的字段标识</summary>
        [CollectionProperty]
        public KeyValuePairCollection KeyMaps
        {
            get { return this._keyMaps; }
            // Replacing null with an empty collection lets callers use GetValue on KeyMaps without
            // checking for null.
            set { this._keyMaps = value ?? new KeyValuePairCollection(); }
        }

        /// <summary>税务信息名称（如 TaxRateId、TaxRate、TaxAmount）对应本子单据体行的属性名</summary>
        [CollectionProperty]
        public KeyValuePairCollection EntityNameMaps
        {
            get { return this._entityNameMaps; }
            set { this._entityNameMaps = value ?? new KeyValuePairCollection(); }
        }

        /// <summary>键值对集合</summary>
        [Serializable]
        public class KeyValuePairCollection : System.Collections.Generic.List<KeyValuePair>
        {
            /// <summary>键（不分大小写）对应的值；没有该键时为 null</summary>
            public string GetValue(string key)
            {
                // Lookup is a linear scan: null pairs are skipped, case is ignored, and with
                // duplicate keys the first in list order wins. Example: with pairs (A, x) and (a,
                // y), GetValue("a") returns x; an unknown key gives null.
                foreach (KeyValuePair pair in this)
                {
                    // A null key matches a pair whose Key is also null, since string.Equals treats
                    // two nulls as equal.
                    if (pair != null && string.Equals(pair.Key, key, StringComparison.OrdinalIgnoreCase))
                    {
                        return pair.Value;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// 税务信息关键字与对应字段（键、值都是文本，可改值）
        /// </summary>
        [Serializable]
        [DataEntityType]
        public class KeyValuePair
        {
            /// <summary>
            /// The empty constructor lets a pair be created first and filled through Key and Value
            /// afterwards.
            /// </summary>
            public KeyValuePair()
            {
            }

            public KeyValuePair(string key, string value)
            {
                this.Key = key;
                this.Value = value;
            }

            [SimpleProperty]
            public string Key { get; set; }

            [SimpleProperty]
            public string Value { get; set; }
        }
    }
}
