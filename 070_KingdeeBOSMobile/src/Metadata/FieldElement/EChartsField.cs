/*
 * Declares the ECharts chart field. It inherits chart-data serialization from AbstractChartField
 * and only fixes its element type to EChart and its ORM default to an empty string.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Mobile.Report.ChartDataModel;

namespace Kingdee.BOS.Mobile.Metadata.FieldElement
{
    [Serializable]
    public class EChartsField : AbstractChartField
    {
        public EChartsField() : this("") { }

        public EChartsField(string key) : base(key) { ElementType = (int)MobileMetaType.EChart; }

        [SimpleProperty]
        [DefaultValue((int)MobileMetaType.EChart)]
        public override int ElementType
        {
            get { return base.ElementType; }
            set { base.ElementType = value; }
        }

        /// <summary>
        /// The empty-string default matches the "" that AbstractChartField stores for values that
        /// are neither chart data nor strings.
        /// </summary>
        protected override object OrmDefaultValue
        {
            get
            {
                return "";
            }
        }
    }
}
