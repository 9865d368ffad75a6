/*
 * Decides whether a form field or a filter row holds a long, time-bearing date, and converts such
 * values from the current user's time zone into the system time zone. The Field overload of
 * ConvertToSystemTimeZone checks IsLongDateField first and then hands off to the Context overload,
 * which does the parsing and the conversion. Each path that cannot convert returns the original
 * object untouched, so a caller gets back either a DateTime or exactly what it passed in.
 * IsDateField is the counterpart for fields whose values are left as plain dates.
 */
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.Core
{
    /// <summary>
    /// 用于BOS框架里，字段值转换为服务器时间的时区工具类。
    /// </summary>
    public static class TimeZoneUtils
    {
        /// <summary>
        /// Element type identifiers compared against FilterField.ElementTypeID. All three
        /// filter-row checks below share them, so changing one changes every one of those checks.
        /// </summary>
        private const int CreateDateElementTypeId = 26;

        private const int ModifyDateElementTypeId = 28;

        /// <summary>
        /// Editor xtype value that marks a filter column as using a date-time editor.
        /// </summary>
        private const string DateTimeEditorType = "datetimefield";

        /// <summary>
        /// 将指定字段（provider值）转换为服务器时区（传进来的字段的时间）
        /// </summary>
        public static object ConvertToSystemTimeZone(Field field, Context ctx, object value)
        {
            if (field == null)
            {
                return value;
            }
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
            {
                return value;
            }
            // Only long date fields are shifted. Any other field passes through unchanged,
            // including a DateField whose IsConvertDate is not true.
            if (IsLongDateField(field))
            {
                return ConvertToSystemTimeZone(ctx, value);
            }
            return value;
        }

        /// <summary>
        /// 将value时间转换为服务器时区
        /// </summary>
        public static object ConvertToSystemTimeZone(Context ctx, object value)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
            {
                return value;
            }
            DateTime sourceTime;
            // DateTime.TryParse reads the text with the current culture. Text that does not parse
            // is returned as is, without raising an error.
            if (!DateTime.TryParse(value.ToString(), out sourceTime))
            {
                return value;
            }
            // Both zones must be set on the context. If either is missing, no conversion happens,
            // and the original value is returned rather than the parsed DateTime.
            if (ctx.CurrentUserTimeZone != null && ctx.SystemTimeZone != null)
            {
                sourceTime = ctx.CurrentUserTimeZone.ConvertTime(sourceTime, ctx.SystemTimeZone);
                return sourceTime;
            }
            return value;
        }

        /// <summary>
        /// 目前支持转换的日期字段（长日期才支持）：
        ///1. CreatedateField
        ///2. ModifyDateField
        ///3. DateField,(IsConvertDate("是否转换时区")=True)
        ///4.DateTimeField,(IsConvertDate("是否转换时区")=False)
        /// </summary>
        public static bool IsLongDateField(Field field)
        {
            if (field == null)
            {
                return false;
            }
            if (field is CreateDateField || field is ModifyDateField)
            {
                return true;
            }
            // DateField and DateTimeField read IsConvertDate in opposite senses: true makes a
            // DateField long, while false makes a DateTimeField long. IsDateField below tests the
            // opposite flag value for each type.
            if (field is DateField)
            {
                if (((DateField)field).IsConvertDate == true)
                {
                    return true;
                }
                return false;
            }
            if (field is DateTimeField)
            {
                if (((DateTimeField)field).IsConvertDate == false)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// 下面的字段是非长日期字段：
        ///1. DateField,(IsConvertDate("是否转换时区")=False)
        ///2.DateTimeField,(IsConvertDate("是否转换时区")=True)
        /// </summary>
        public static bool IsDateField(Field field)
        {
            if (field == null)
            {
                return false;
            }
            // Creation and modification date fields count as long in IsLongDateField, so they are
            // excluded here before the flag-based checks run.
            if (field is CreateDateField || field is ModifyDateField)
            {
                return false;
            }
            if (field is DateField)
            {
                if (((DateField)field).IsConvertDate == false)
                {
                    return true;
                }
                return false;
            }
            if (field is DateTimeField)
            {
                if (((DateTimeField)field).IsConvertDate == true)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        public static bool IsLongDateField(FilterRow filterRow)
        {
            // The Editor must be present even for the element-type check, unlike in
            // IsCreateDateField and IsModifyDateField. A row with no editor is therefore never
            // reported as long here.
            if (filterRow != null && filterRow.FilterField != null && filterRow.FilterField.Editor != null)
            {
                if (filterRow.FilterField.ElementTypeID == CreateDateElementTypeId
                    || filterRow.FilterField.ElementTypeID == ModifyDateElementTypeId)
                {
                    return true;
                }
                string editor;
                // A missing xtype key yields the empty default, which fails the comparison.
                if (filterRow.FilterField.Editor.TryGetValue<string>("xtype", "", out editor) && editor == DateTimeEditorType)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 是否创建日期字段
        /// </summary>
        public static bool IsCreateDateField(FilterRow filterRow)
        {
            if (filterRow != null && filterRow.FilterField != null)
            {
                if (filterRow.FilterField.ElementTypeID == CreateDateElementTypeId)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 是否修改日期字段
        /// </summary>
        public static bool IsModifyDateField(FilterRow filterRow)
        {
            if (filterRow != null && filterRow.FilterField != null)
            {
                if (filterRow.FilterField.ElementTypeID == ModifyDateElementTypeId)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
