/*
 * Declares the pie chart field. It inherits chart-data serialization from AbstractChartField and
 * only fixes its element type to PieChart and its ORM default to an empty string.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Mobile.Metadata.FieldElement
{
    [Serializable]
    public class PieChartField : AbstractChartField
    {
        public PieChartField() : this("") { }

        public PieChartField(string key) : base(key)
        {
            ElementType = (int)MobileMetaType.PieChart;
        }

        [SimpleProperty]
        [DefaultValue((int)MobileMetaType.PieChart)]
        public override int ElementType
        {
            get { return base.ElementType; }
            set { base.ElementType = value; }
        }

        protected override object OrmDefaultValue
        {
            get
            {
                // The empty default matches the "" stored for values that are neither chart data
                // nor strings.
                return "";
            }
        }
    }
}
