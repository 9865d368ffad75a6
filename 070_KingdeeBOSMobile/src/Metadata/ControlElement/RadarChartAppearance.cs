/*
 * Declares a mobile radar chart control. Its element type is fixed to RadarChart in the
 * constructor, and CreateControl only adds the client type "kdradarchart" to the base control
 * JSON.
 */
using System.ComponentModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using System;
using Kingdee.BOS.Core.Metadata.ControlElement;

namespace Kingdee.BOS.Mobile.Metadata.ControlElement
{
    /// <summary>
    /// 雷达图
    /// </summary>
    [Serializable]
    public class RadarChartAppearance : ControlAppearance
    {
        public RadarChartAppearance() : this("") { }
        public RadarChartAppearance(string key) : base(key)
        {
            // The type is set through the overridden property, which forwards to base, so the
            // stored type matches the declared DefaultValue.
            ElementType = (int)MobileMetaType.RadarChart;
        }
        /// <summary>
        /// 元素类型
        /// </summary>
        [DefaultValue((int)MobileMetaType.RadarChart)]
        [SimpleProperty]
        public override int ElementType
        {
            get { return base.ElementType; }
            set { base.ElementType = value; }
        }
        #region 创建控件
        public override JSONObject CreateControl()
        {
            // All base keys are kept, and only xtype is added.
            JSONObject json = base.CreateControl();
            json.Put("xtype", "kdradarchart");
            return json;
        }
        #endregion 创建控件
    }
}
