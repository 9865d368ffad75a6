/*
 * Declares the histogram chart field. It inherits chart-data serialization from AbstractChartField
 * and fixes its element type to HistogramChart and its ORM default to an empty string.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.Metadata;

namespace Kingdee.BOS.Mobile.Metadata.FieldElement
{
    [Serializable]
    public class HistogramChartField : AbstractChartField
    {
        public HistogramChartField() : this("") { }

        public HistogramChartField(string key) : base(key)
        {
            ElementType = (int)MobileMetaType.HistogramChart;
        }

        [SimpleProperty]
        [DefaultValue((int)MobileMetaType.HistogramChart)]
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
