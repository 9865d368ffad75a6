/*
 * Defines a bar chart control element whose metadata carries element type 1206 and whose client
 * JSON is the base control output with the xtype set to a bar chart.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
namespace Kingdee.BOS.Mobile.Metadata.ControlElement
{
    [Serializable]
    public class BarChartAppearance : ControlAppearance
    {

        public BarChartAppearance() : this("") { }
        public BarChartAppearance(string key)
            : base(key)
        {
            // Set through the overridden property, which only forwards to the base, so the stored
            // type matches the DefaultValue attribute.
            this.ElementType = 1206;
        }
        ///<summary>
        ///元素类型 
        ///</summary>
        [SimpleProperty, DefaultValue(1206)]
        public override int ElementType
        {
            get
            {
                return base.ElementType;
            }
            set
            {
                base.ElementType = value;
            }
        }
        public override JSONObject CreateControl()
        {
            JSONObject jsonObj = base.CreateControl();
            jsonObj.Put("xtype", "kdbarchart");
            return jsonObj;
        }
    }
}
