/*
 * Serializable ORM data entity describing a sum over one field: an integer sum type, an
 * amount-in-words flag, a precision and a display format string for the summed value.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Core.Metadata.GroupElement
{
    /// <summary>
    /// 汇总列
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class GroupSumColumn
    {
        public GroupSumColumn()
        {
            // Starts Precision at -1 so a new instance matches its DefaultValue(-1) attribute;
            // without this line it would start at 0 and differ from the declared default.
            this.Precision = -1;
        }

        /// <summary>
        /// 关联列Key
        /// </summary>
        [SimpleProperty(true)]
        public string FieldKey { get; set; }

        /// <summary>
        /// 汇总方式
        /// </summary>
        [SimpleProperty]
        public int SumType { get; set; }

        /// <summary>
        /// 小写转大写
        /// </summary>
        [SimpleProperty]
        public bool EnableAmountInWords { get; set; }

        /// <summary>
        /// 汇总精度
        /// </summary>
        [SimpleProperty]
        [DefaultValue(-1)]
        public int Precision { get; set; }

        /// <summary>
        /// 汇总值格式化串
        /// </summary>
        [SimpleProperty]
        public string DisplayFormatString { get; set; }

    }
}
