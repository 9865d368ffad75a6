/*
 * Defines an accordion panel for the mobile form designer. It inherits every flow layout panel
 * setting, check and JSON field, and changes only its element type and the client control type it
 * emits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
namespace Kingdee.BOS.Mobile.Metadata.ControlElement
{
    [Serializable]
    public class AccordionPanelAppearance : FlowLayoutPanelAppearance
    {

        public AccordionPanelAppearance() : this("") { }
        public AccordionPanelAppearance(string key)
            : base(key)
        {
            this.ElementType = 666;
        }
        ///<summary>
        ///元素类型 
        ///</summary>
        [SimpleProperty, DefaultValue(666)]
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
            // The flow layout base already wrote its own xtype, so that entry is removed before
            // the accordion type is put in its place.
            jsonObj.Remove("xtype");
            jsonObj.Put("xtype", "kdaccordionpanel");
            return jsonObj;
        }
    }
}
