/*
 * Defines an HTML view control element with element type 888 that emits the html view xtype and
 * asks the client for automatic height on mobile.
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
    public class HtmlViewAppearance : ControlAppearance
    {

        public HtmlViewAppearance() : this("") { }
        public HtmlViewAppearance(string key)
            : base(key)
        {
            this.ElementType = 888;
        }
        ///<summary>
        ///元素类型 
        ///</summary>
        [SimpleProperty, DefaultValue(888)]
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
            // Any xtype the base wrote is removed first, so only the html view type remains.
            jsonObj.Remove("xtype");
            jsonObj.Put("xtype", "kdhtmlview");
            // mobileAutoHeight is written as true on every call, with no property to turn it off.
            jsonObj.Put("mobileAutoHeight", true);
            return jsonObj;
        }
    }
}
