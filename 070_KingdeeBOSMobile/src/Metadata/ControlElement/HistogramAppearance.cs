/*
 * Appearance element for a histogram whose keyed constructor sets element type 1200, and whose
 * CreateControl takes the base JSON and sets xtype to kdhistogram.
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
    /// 柱状图
    /// </summary>
    [Serializable]
    public class HistogramAppearance : ControlAppearance
    {
        public HistogramAppearance() : this("")
        {
        }

        public HistogramAppearance(String key) : base(key)
        {
            // Same number as the DefaultValue on ElementType below, so a fresh instance already
            // holds its declared default; change both together.
            this.ElementType = 1200;
        }

        [DefaultValue(1200)]
        [SimpleProperty]
        public override int ElementType 
        {
            get { return base.ElementType; }
            set { base.ElementType = value;}
        }

        public override JSONObject CreateControl()
        {
            var control = base.CreateControl();
            control.Put("xtype", "kdhistogram");
            return control;
        }
    }
}
