/*
 * Declares the point-line chart field. It inherits chart-data serialization from
 * AbstractChartField and only fixes its element type to PointLineChart and its ORM default to an
 * empty string.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Mobile.Metadata.FieldElement
{
    [Serializable]
    public class PointLineChartField : AbstractChartField
    {
        public PointLineChartField() : this("") { }

        public PointLineChartField(string key) : base(key)
        {
            ElementType = (int)MobileMetaType.PointLineChart;
        }
        /// <summary>
        /// 元素类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue((int)MobileMetaType.PointLineChart)]
        public override int ElementType
        {
            get { return base.ElementType; }
            set { base.ElementType = value; }
        }

        protected override object OrmDefaultValue
        {
            get
            {
                // The empty default matches the "" that AbstractChartField stores for values that
                // are neither chart data nor strings.
                return "";
            }
        }
    }
}
