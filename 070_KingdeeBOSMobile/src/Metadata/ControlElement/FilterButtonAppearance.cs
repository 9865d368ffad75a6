/*
 * Defines a filter button element: a button with element type 1217 and a stored key of the control
 * it is linked to. It adds no JSON of its own, so the client receives exactly what the button base
 * produces.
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
    public class FilterButtonAppearance : ButtonAppearance
    {

        public FilterButtonAppearance() : this("") { }
        public FilterButtonAppearance(string key)
            : base(key)
        {
            this.ElementType = 1217;
        }
        ///<summary>
        ///元素类型 
        ///</summary>
        [SimpleProperty, DefaultValue(1217)]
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
        /// <summary>
        /// 关联控件
        /// </summary>
        [SimpleProperty]
        public string RelateControlKey { get; set; }
    }
}
