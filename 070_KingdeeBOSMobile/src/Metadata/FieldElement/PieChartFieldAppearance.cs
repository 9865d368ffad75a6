/*
 * Describes how a pie chart field appears on mobile forms. The constructor fixes the element type
 * to PieChart, and CreateControl adds the client type "kdpiechartfield" to the base JSON.
 * GetBindValue reads the field's value from the row data and puts it under value, in place of the
 * base result.
 */
using System.ComponentModel;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using System;
using Kingdee.BOS.Core.Metadata;

namespace Kingdee.BOS.Mobile.Metadata.FieldElement
{
    /// <summary>
    /// 饼图字段外观
    /// </summary>
    [Serializable]
    public class PieChartFieldAppearance : FieldAppearance
    {
        /// <summary>
        /// 公开构造函数
        /// </summary>
        public PieChartFieldAppearance() : this("") { }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="key">饼图标识</param>
        public PieChartFieldAppearance(string key) : base(key)
        {
            ElementType = (int)MobileMetaType.PieChart;
        }

        /// <summary>
        /// 元素类型
        /// </summary>
        [DefaultValue((int)MobileMetaType.PieChart)]
        [SimpleProperty]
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
            json.Put("xtype", "kdpiechartfield");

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
