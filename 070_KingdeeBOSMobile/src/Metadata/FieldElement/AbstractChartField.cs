/*
 * Base class for chart fields that store their value as a JSON string. SetMobileFieldValue
 * serializes an IChartData value, and fills in its style from the field's Style when the data has
 * none. Strings pass through unchanged. Every other value, including null, reaches the base setter
 * as an empty string.
 */
using System;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata;

namespace Kingdee.BOS.Mobile.Metadata.FieldElement
{
    [Serializable]
    public abstract class AbstractChartField : MobileField
    {
        public AbstractChartField() : this("") { }

        public AbstractChartField(string key) : base(key) { }
        [SimpleProperty]
        public string Style { get; set; }
        protected override void SetMobileFieldValue(IDynamicFormModel model, DynamicObject activeRow, object value)
        {
            string jsonValue = "";
            if (value is Kingdee.BOS.Mobile.Report.ChartDataModel.IChartData)
            {
                Kingdee.BOS.Mobile.Report.ChartDataModel.IChartData chartData = (Kingdee.BOS.Mobile.Report.ChartDataModel.IChartData)value;
                // A non-blank style on the data wins. The field Style only fills a blank one, and
                // doing so changes the passed chart object itself.
                if (string.IsNullOrWhiteSpace(chartData.style) && !string.IsNullOrWhiteSpace(this.Style))
                {
                    chartData.style = this.Style;
                }
                jsonValue = chartData.ToJson();
            }
            else if (value is string)
            {
                jsonValue = value as string;
            }
            // Any value that is neither chart data nor a string, including null, is stored as "".
            base.SetMobileFieldValue(model, activeRow, jsonValue);
        }
    }
}
