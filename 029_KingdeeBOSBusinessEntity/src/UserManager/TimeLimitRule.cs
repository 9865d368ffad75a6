/*
 * Wraps a DynamicObject record for a time limit rule and exposes its fields as typed properties
 * that read and write the wrapped DataEntity by key. A DynamicObject converts implicitly to this
 * wrapper, with null mapping to null. The limit type is stored as numeric text and the weekdays as
 * a comma-separated list of day numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.BusinessEntity.UserManager
{
    /// <summary>
    /// 限时规则
    /// </summary>
    public class TimeLimitRule : DynamicObjectView
    {

        public TimeLimitRule()
        {
        }
        public TimeLimitRule(DynamicObject obj)
            : base(obj)
        { }
        #region operator
        public static implicit operator TimeLimitRule(DynamicObject obj)
        {
            if (obj == null)
            {
                return null;
            }
          

            return new TimeLimitRule(obj);
        }

        #endregion

        #region props

        public Int64 Id
        {
            get
            {
                return Convert.ToInt64(DataEntity["Id"]);
            }
            set
            {
                this.DataEntity["Id"] = value;
            }
        }

        /// <summary>
        /// 规则名称
        /// </summary>
        public LocaleValue Name
        {
            get
            {
                // A direct cast, not Convert: null gives a null LocaleValue and any other type
                // throws InvalidCastException.
                return (LocaleValue)DataEntity["FName"];
            }
            set
            {
                DataEntity["FName"] = value;
            }
        }

        public LimitType LimitType
        {
            get { return (LimitType)Convert.ToInt32(DataEntity["FLimitType"]); }
            // Stored as the enum's number in text, e.g. a value of 2 becomes "2", which the
            // getter's Convert.ToInt32 turns back.
            set { DataEntity["FLimitType"] = ((int)value).ToString(); }
        }

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime StartTime
        {
            get
            {
                // Unboxing cast: an unset or non-DateTime field throws instead of giving a
                // default.
                return (DateTime)DataEntity["FStartTime"];
            }
            set { DataEntity["FStartTime"] = value; }
        }

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndTime
        {
            get
            {
                return (DateTime)DataEntity["FEndTime"];
            }
            set { DataEntity["FEndTime"] = value; }
        }

        /// <summary>
        /// 限制星期
        /// </summary>       
        public List<DayOfWeek> DayOfWeeks
        {
            get {
                // e.g. "1,3,5" gives Monday, Wednesday, Friday; a null field throws on ToString
                // and any blank or non-numeric item throws FormatException.
                string[] sDayOfWeek= DataEntity["FWeekDays"].ToString().Split(',');
                List<DayOfWeek> weekday=new List<DayOfWeek>();
                foreach (string s in sDayOfWeek)
                {
                    weekday.Add((DayOfWeek)Convert.ToInt32(s));
                }
                return weekday;
               }
            set {
                var val = value;
                // A null list is ignored and leaves the stored days as they were; an empty list
                // stores an empty string.
                if(val != null)
                    DataEntity["FWeekDays"] = string.Join(",", value.Select(d => ((int)d).ToString()).ToArray());
            }
        }

        /// <summary>
        /// 所属业务组织
        /// </summary>
        public Int64 OrgID { get { return Convert.ToInt64(DataEntity["FOrgId_Id"]); } set { this.DataEntity["FOrgId_Id"] = value; } } 

        #endregion

    }
}
