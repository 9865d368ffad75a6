/*
 * Defines a filter panel view, a flow layout panel with element type 1214 that emits the filter
 * panel xtype on top of the flow layout JSON.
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
    public class FilterPanelViewAppearance : FlowLayoutPanelAppearance
    {
         public FilterPanelViewAppearance() : this("") { }
        public FilterPanelViewAppearance(string key)
            : base(key)
        {
            this.ElementType = 1214;
            // Direction 0 makes the flow layout base emit a vertical orientation; setting flow
            // direction to 2 later would also switch on the base check that every child be a flow
            // layout panel.
            FlowDirection = 0;
        }
        ///<summary>
        ///元素类型 
        ///</summary>
        [SimpleProperty, DefaultValue(1214)]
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
            jsonObj.Put("xtype", "kdfilterpanelview");
            return jsonObj;
        }
    }
}
