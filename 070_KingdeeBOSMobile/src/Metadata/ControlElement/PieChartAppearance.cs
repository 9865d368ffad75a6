/*
 * Appearance element for a pie chart: the keyed constructor sets element type 1201, matching
 * ElementType's DefaultValue, and CreateControl returns the base JSON with xtype set to
 * kdpiechart.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Mobile.Metadata.ControlElement
{
    /// <summary>
    /// 饼状图
    /// </summary>
    [Serializable]
    public class PieChartAppearance : ControlAppearance
    {
        public PieChartAppearance() : this("")
        {
        }

        public PieChartAppearance(String key)
            : base(key)
        {
            // The empty constructor reaches this line with an empty key, so both constructors set
            // the same type.
            this.ElementType = 1201;
        }

        [DefaultValue(1201)]
        [SimpleProperty]
        public override int ElementType
        {
            get { return base.ElementType; }
            set { base.ElementType = value; }
        }

        public override JSONObject CreateControl()
        {
            var control = base.CreateControl();
            // Only xtype is set here; every other chart key comes from the base class output
            // unchanged.
            control.Put("xtype", "kdpiechart");
            return control;
        }
    }
}
