/*
 * Defines a calendar control element that stores a calendar type and an optional flag color, and
 * adds both to the base control JSON under the calendar xtype.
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
    public class CalendarAppearance : ControlAppearance
    {
        public CalendarAppearance() : this("") { }
        public CalendarAppearance(string key)
            : base(key)
        {
            this.ElementType = 1205;
        }
        ///<summary>
        ///元素类型 
        ///</summary>
        [SimpleProperty, DefaultValue(1205)]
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
        ///<summary>
        ///日期图标颜色 
        ///</summary>
        [SimpleProperty]
        public string FlagColor { get; set; }

        public override JSONObject CreateControl()
        {
            JSONObject jsonObj = base.CreateControl();
            jsonObj.Put("xtype", "kdcalendar");
            // Calendar type is written on every call, even when null or empty, and the value is
            // passed as stored with no check against Week or Month.
            jsonObj.Put("calendarType", this.CalendarType);
            // Flag color is left out of the JSON when null or empty, rather than sent as a blank
            // value.
            if (!StringUtils.IsEmpty(this.FlagColor))
                jsonObj.Put("flagColor", this.FlagColor);
             return jsonObj;
        }
     
        /// <summary>
        /// 日历类型，周（Week）或月（Month）
        /// </summary>
        [SimpleProperty]
        public string CalendarType { get; set; }
        
    }
}
