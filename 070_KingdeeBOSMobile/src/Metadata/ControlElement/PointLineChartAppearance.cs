/*
 * Appearance element for a trend line chart: the keyed constructor sets element type 1202,
 * matching ElementType's DefaultValue, and CreateControl sets xtype kdpointlinechart on the base
 * JSON.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Mobile.Metadata.ControlElement
{
    /// <summary>
    /// 趋势图
    /// </summary>
    [Serializable]
    public class PointLineChartAppearance : ControlAppearance
    {
        public PointLineChartAppearance() : this("")
        {
        }

        public PointLineChartAppearance(String key)
            : base(key)
        {
            // Keep this in step with DefaultValue(1202) below, or a new instance will start out
            // different from its declared default.
            this.ElementType = 1202;
        }

        [SimpleProperty]
        [DefaultValue(1202)]
        public override int ElementType
        {
            get { return base.ElementType; }
            set { base.ElementType = value; } 
        }

        public override JSONObject CreateControl()
        {
            var control = base.CreateControl();
            control.Put("xtype", "kdpointlinechart");
            return control;
        }
    }
}
