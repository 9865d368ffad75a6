/*
 * Describes how a histogram chart field appears on mobile forms. The constructor fixes the element
 * type to HistogramChart, and CreateControl adds the client type "kdhistogramchartfield" to the
 * base JSON. GetBindValue reads the field's value from the row data and puts it under value, in
 * place of the base result.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Mobile.Metadata.FieldElement
{
    /// <summary>
    /// 直方图字段外观
    /// </summary>
    [Serializable]
    public class HistogramChartFieldAppearance : FieldAppearance
    {
        /// <summary>
        /// 公开构造函数
        /// </summary>
        public HistogramChartFieldAppearance() : this("") { }
        /// <summary>
        /// 构造函数
        /// </summary>
        public HistogramChartFieldAppearance(string key) : base(key)
        {
            ElementType = (int)MobileMetaType.HistogramChart;
        }
        /// <summary>
        /// 元素类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue((int)MobileMetaType.HistogramChart)]
        public override int ElementType
        {
            get { return base.ElementType; }
            set { base.ElementType = value; }
        }

        /// <summary>
        /// 创建控件信息
        /// </summary>
        public override JSONObject CreateControl()
        {
            JSONObject json = base.CreateControl();

            // The base JSON is extended, not replaced, so only xtype is set here.
            json.Put("xtype", "kdhistogramchartfield");

            return json;
        }

        public override JSONObject GetBindValue(ControlBindValueArgs arg)
        {
            var field = this.Field;
            JSONObject value = base.GetBindValue(arg);

            object dataValue = field.GetFieldValue(arg.RowData);
            // The raw field value goes out unchanged. A null value stays null rather than becoming
            // an empty string.
            value["value"] = dataValue; 

            return value;
        }
    }
}
