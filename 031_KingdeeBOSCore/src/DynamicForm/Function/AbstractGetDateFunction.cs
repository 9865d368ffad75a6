/*
 * Evaluates date functions. The first parameter is a format pattern and the optional second is a
 * keyword such as @CurrentDate, @MaxDate or @MinDate. The pattern chooses between a date-and-time
 * result and a date-only result. The current time comes from the subclass's GetCurrentSystemTime
 * and is shifted from the system time zone to the current user's zone when the evaluator's target
 * field is a date field. ParamValueProvider must be an ExpressionEvaluator with a Model, because
 * the cast and the time-zone lookups depend on it.
 */
using System;
using System.Text.RegularExpressions;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm.Expression;
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Core.DynamicForm.Function
{
    public abstract class AbstractGetDateFunction : AbstractFunction
    {
        /// <summary>
        /// These patterns match the format text itself, such as the parameter "yyyy-MM-dd", not a
        /// date value. The date-time pattern accepts a space or a T before HH.
        /// </summary>
        private static Regex ISO_DATE_FORMAT = new Regex("yyyy\\-MM\\-dd");
        private static Regex ISO_DATETIME_FORMAT = new Regex("yyyy\\-MM\\-dd[\\sT]HH:mm:ss");
        public override object Eval()
        {
            ExpressionEvaluator evaluator = (ExpressionEvaluator)this.ParamValueProvider;
            // The date-time pattern is tested first. The date-only pattern is unanchored, so it
            // would also match date-time text.
            if (Parameters.Length >= 1 && ISO_DATETIME_FORMAT.Match(Parameters[0]).Success)
            {
                if (Parameters.Length >= 2)
                {
                    if (StringUtils.EqualsIgnoreCase(Parameters[1], "@CurrentDate"))
                    {
                        DateTime time = this.GetCurrentSystemTime();
                        // A third parameter gives the time of day to combine with the current date.
                        // Long-date fields skip the conversion to user time.
                        if (Parameters.Length > 2)
                        {
                            if (TimeZoneUtils.IsLongDateField(evaluator.CalcField))
                            {
                                // The current time's short date string is joined with the third
                                // parameter, for example "08:30:00", and parsed under the current
                                // culture.
                                return Convert.ToDateTime(time.ToShortDateString() + " " + Parameters[2]);
                            }
                            // Other fields are shifted to the user's zone before the date is
                            // taken, so near midnight the day can differ from the system day.
                            time = evaluator.Model.Context.SystemTimeZone.ConvertTime(time, evaluator.Model.Context.CurrentUserTimeZone);
                            return Convert.ToDateTime(time.ToShortDateString() + " " + Parameters[2]);
                        }
                        // Without a third parameter, the full current time is returned, converted
                        // only for date fields.
                        return this.ConvertTime(evaluator, time);

                    }
                    else if (StringUtils.EqualsIgnoreCase(Parameters[1], "@MaxDate"))
                    {
                        // The maximum and minimum bounds are returned without time-zone
                        // conversion.
                        return KDTimeZone.MaxSystemDateTime;
                    }
                    else if (StringUtils.EqualsIgnoreCase(Parameters[1], "@MinDate"))
                    {
                        return KDTimeZone.MinSystemDateTime;
                    }
                }
                // A missing or unrecognized keyword falls back to the current time.
                DateTime sysTime = this.GetCurrentSystemTime();
                return this.ConvertTime(evaluator, sysTime);
            }
            else if (Parameters.Length >= 1 && ISO_DATE_FORMAT.Match(Parameters[0]).Success)
            {
                if (Parameters.Length >= 2)
                {
                    if (StringUtils.EqualsIgnoreCase(Parameters[1], "@CurrentDate"))
                    {
                        DateTime time = this.GetCurrentSystemTime();
                        // The time is converted before truncation, so for date fields the date is
                        // the user's day.
                        time = this.ConvertTime(evaluator, time);
                        return time.Date;
                    }
                    else if (StringUtils.EqualsIgnoreCase(Parameters[1], "@MaxDate"))
                    {
                        return KDTimeZone.MaxSystemDateTime.Date;
                    }
                    else if (StringUtils.EqualsIgnoreCase(Parameters[1], "@MinDate"))
                    {
                        return KDTimeZone.MinSystemDateTime.Date;
                    }
                }
                DateTime sysTime = this.GetCurrentSystemTime();
                return this.ConvertTime(evaluator, sysTime).Date;
            }
            else if (Parameters.Length >= 1 && StringUtils.IsDate(Parameters[0]))
            {
                // When StringUtils.IsDate accepts the first parameter, it is parsed with
                // DateTime.Parse under the current culture.
                return DateTime.Parse(Parameters[0]);
            }
            else
            {
                // An empty parameter list, or a first parameter that is neither a pattern nor a
                // date, gives the current time.
                DateTime sysTime = this.GetCurrentSystemTime();
                return this.ConvertTime(evaluator, sysTime);
            }
        }

        private DateTime ConvertTime(ExpressionEvaluator evaluator, DateTime dt)
        {
            // Without a target field, no conversion is made.
            if (evaluator.CalcField == null)
            {
                return dt;
            }
            // Only date fields are shifted from the system zone to the user's zone; other field
            // types keep system time.
            if (TimeZoneUtils.IsDateField(evaluator.CalcField))
            {
                return evaluator.Model.Context.SystemTimeZone.ConvertTime(dt, evaluator.Model.Context.CurrentUserTimeZone);
            }
            return dt;
        }

        public abstract System.DateTime GetCurrentUserTime();

        public abstract System.DateTime GetCurrentSystemTime();
    }
}
