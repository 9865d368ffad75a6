/*
 * Describes how an ECharts field appears on mobile forms. CreateControl sets the client type
 * "kdechartsfield". GetBindValue overwrites the value key of the base bind value with the field's
 * stored value for the row. MobECharts and FilterPanelKey are kept as metadata properties, and the
 * code in this class does not write them into the control JSON.
 */
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.ComponentModel;
using Kingdee.BOS.Mobile.Report.ChartDataModel;
using Kingdee.BOS.Core.Bill.PlugIn;

namespace Kingdee.BOS.Mobile.Metadata.FieldElement
{
    /// <summary>
    /// 图表字段外观
    /// </summary>
    [Serializable]
    public class EChartsFieldAppearance : FieldAppearance
    {
        /// <summary>
        /// 公开构造函数
        /// </summary>
        public EChartsFieldAppearance() : this("") { }
        /// <summary>
        /// 构造函数
        /// </summary>
        public EChartsFieldAppearance(string key) : base(key)
        {
            ElementType = (int)MobileMetaType.EChart;
        }

        /// <summary>
        /// 元素类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue((int)MobileMetaType.EChart)]
        public override int ElementType
        {
            get { return base.ElementType; }
            set { base.ElementType = value; }
        }

        [ComplexProperty]
        public EChartsData MobECharts { get; set; }

        /// <summary>
        /// 筛选面板的Key
        /// </summary>
        [SimpleProperty]
        public string FilterPanelKey { get; set; }
        /// <summary>
        /// 创建控件信息
        /// </summary>
        public override JSONObject CreateControl()
        {
            JSONObject json = base.CreateControl();

            // The base JSON is kept, and only xtype is added.
            json.Put("xtype", "kdechartsfield");
            return json;

        }

        public override JSONObject GetBindValue(ControlBindValueArgs arg)
        {
            var field = this.Field;
            JSONObject value = base.GetBindValue(arg);

            object dataValue = field.GetFieldValue(arg.RowData);
            // A null value is written as is, not replaced with an empty string.
            value["value"] = dataValue;

            return value;
        }
    }
}
