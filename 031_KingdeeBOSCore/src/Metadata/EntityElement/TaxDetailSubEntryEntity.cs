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
            this.ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_TAXDETAILSUBENTRYENTITY;
        }

        [SimpleProperty, DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_TAXDETAILSUBENTRYENTITY)]
        public override int ElementType { get => base.ElementType; set => base.ElementType = value; }

        /// <summary>
        /// 税务信息关键字与对应字段（键、值都是文本，可改值）
        /// </summary>
        [Serializable]
        [DataEntityType]
        public class KeyValuePair
        {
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
