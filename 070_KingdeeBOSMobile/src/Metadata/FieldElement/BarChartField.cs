/*
 * Field that holds bar chart statistics. It sets element type 1219, and its ORM default is an
 * empty string rather than null.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using System.ComponentModel;

namespace Kingdee.BOS.Mobile.Metadata.FieldElement
{
    /// <summary>
    /// 条型图控件字段。保存统计数据。
    /// </summary>
    [System.Serializable]
    public class BarChartField : AbstractChartField
    {
        /// <summary>
        /// Chains with an empty key so the 1219 element type is set here too.
        /// </summary>
        public BarChartField() : this("")
        {
        }

        /// <summary>
        /// 创建字段
        /// </summary>
        /// <param name="key">字段Key</param>
        public BarChartField(string key) : base(key)
        {
            //控件类型
            ElementType = 1219;
        }


        /// <summary>
        /// 控件类型
        /// </summary>
        [DefaultValue(1219)]
        [SimpleProperty]
        public override int ElementType { get => base.ElementType; set => base.ElementType = value; }

        /// <summary>
        /// 数据库的默认值为空字符串
        /// </summary>
        protected override object OrmDefaultValue => "";
    }
}
