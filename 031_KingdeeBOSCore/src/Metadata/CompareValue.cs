/*
 * Evaluates one condition between a source value and one or two comparison values, with the
 * integer type code choosing how both sides are converted and compared. Each operator method
 * switches on the same six type-code constants, and any other code goes to a default branch. Text
 * codes support only equality; the ordering and range methods return false for them. Date branches
 * widen bounds to whole days, integers and decimals go through Convert, and the char code also
 * matches checkbox "1"/"0" against "True"/"False". No state is kept between calls.
 */
using System;
using System.Text;

using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata.ElementMetadata;

namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// 比较值类
    /// </summary>
    public class CompareValue
    {
        /// <summary>
        /// Used only by the char branch of Equal: a source of "1" matches a dest of "True", and "0"
        /// matches "False".
        /// </summary>
        private const string True = "True";
        private const string False = "False";
        private const string CheckBoxTrue = "1";
        private const string CheckBoxFalse = "0";

        /// <summary>
        /// Codes the comparison methods switch on; any other code reaches each method's default
        /// branch.
        /// </summary>
        private const int TypeVarchar = 167;
        private const int TypeNVarchar = 231;
        private const int TypeDatetime = 61;
        private const int TypeInt = 56;
        private const int TypeDecimal = 106;
        private const int TypeNChar = 239;

        /// <summary>
        /// 为空
        /// </summary>
        public bool IsNull(object source)
        {
            return ObjectUtils.IsNullOrEmptyOrWhiteSpace(source);
        }

        /// <summary>
        /// 不为空
        /// </summary>
        public bool IsNotNull(object source)
        {
            return !ObjectUtils.IsNullOrEmptyOrWhiteSpace(source);
        }

        /// <summary>
        /// 等于
        /// </summary>
        public bool Equal(object source, object dest, int type)
        {
            // The text, char and default branches call ToString or Equals on source (text also on
            // dest), so those values must be non-null; the numeric branches turn null into 0
            // through Convert.
            switch (type)
            {
                //图片类的字段处理成字符串类型,字符串存储图片的路径或者trackerId
                case TypeVarchar:
                case TypeNVarchar:
                    // Compares the string forms case-insensitively, so "ABC" equals "abc".
                    return StringUtils.EqualsIgnoreCase(source.ToString(), dest.ToString());
                case TypeDatetime:
                    if (StringUtils.IsDate(Convert.ToString(source)) && StringUtils.IsDate(Convert.ToString(dest)))
                    {
                        // Round-tripping through ToShortDateString drops the time of day, so 08:00
                        // and 17:30 on the same day compare equal.
                        source = Convert.ToDateTime(source).ToShortDateString();
                        dest = Convert.ToDateTime(dest).ToShortDateString();
                        return Convert.ToDateTime(source).Equals(Convert.ToDateTime(dest));
                    }
                    // If either side fails to parse as a date, the result is unequal and nothing
                    // is thrown.
                    return false;
                case TypeInt:
                    // Convert accepts numeric strings, so "5" equals 5; text that cannot be
                    // converted throws.
                    return Convert.ToInt32(source).Equals(Convert.ToInt32(dest));
                case TypeDecimal:
                    return Convert.ToDecimal(source).Equals(Convert.ToDecimal(dest));
                case TypeNChar:
                    // An exact match wins first. Otherwise only the checkbox pairs count, with
                    // "1"/"0" on the source side, so source "True" with dest "1" gives false.
                    if (source.Equals(dest))
                    {
                        return true;
                    }
                    else
                    {
                        return (ObjectUtils.GetString(dest) == CompareValue.True && ObjectUtils.GetString(source) == CheckBoxTrue) || (ObjectUtils.GetString(dest) == CompareValue.False && ObjectUtils.GetString(source) == CheckBoxFalse);
                    }

                default:
                    // Falls back to object.Equals, so a boxed int 1 and the string "1" are not
                    // equal.
                    return source.Equals(dest);
            }
        }

        /// <summary>
        /// 不等于
        /// </summary>
        public bool NotEqual(object source, object dest, int type)
        {
            // Plain negation, so for text and unknown codes it returns true whenever Equal is
            // false.
            return !this.Equal(source, dest, type);
        }

        /// <summary>
        /// 介于 之间
        /// </summary>
        public bool Between(object source, object leftvalue, object rightvalue, int type)
        {
            DateTime maxleft, maxright;


            // For integers and decimals both bounds are inclusive; text and unknown codes are
            // never in range.
            switch (type)
            {
                case TypeVarchar:
                case TypeNVarchar:
                    return false;
                case TypeDatetime:
                    // Only the source is checked with IsDate, so both bounds must already convert
                    // to dates.
                    if (StringUtils.IsDate(Convert.ToString(source)))
                    {
                        // The lower bound moves back one second and the upper bound to the last
                        // second of its day. With bounds at midnight of days A and B, the range
                        // runs from 23:59:59 on the day before A to 23:59:59 on B.
                        maxleft = Convert.ToDateTime(leftvalue).AddSeconds(-1);
                        maxright = Convert.ToDateTime(rightvalue).AddDays(1).AddSeconds(-1);
                        return (Convert.ToDateTime(source) >= maxleft && Convert.ToDateTime(source) <= maxright);
                    }
                    return false;

                case TypeInt:
                    // Same as source <= rightvalue, so 3 lies between 1 and 3.
                    return (Convert.ToInt32(source) >= Convert.ToInt32(leftvalue) && !(Convert.ToInt32(source) > Convert.ToInt32(rightvalue)));
                case TypeDecimal:
                    return (Convert.ToDecimal(source) >= Convert.ToDecimal(leftvalue) && (Convert.ToDecimal(source) <= Convert.ToDecimal(rightvalue)));
                default:
                    return false;
            }
        }

        /// <summary>
        /// 不介于
        /// </summary>
        public bool NotBetween(object source, object leftvalue, object rightvalue, int type)
        {
            // Negates Between only for the numeric and date codes. Text and unknown codes return
            // false here and in Between.
            switch (type)
            {
                case TypeVarchar:
                case TypeNVarchar:
                    return false;
                case TypeInt:
                case TypeDatetime:
                case TypeDecimal:
                    return !this.Between(source, leftvalue, rightvalue, type);
                default:
                    return false;
            }
        }

        /// <summary>
        /// 小于
        /// </summary>
        public bool Less(object source, object dest, int type)
        {
            switch (type)
            {
                case TypeVarchar:
                case TypeNVarchar:
                    return false;
                case TypeDatetime:
                    if (StringUtils.IsDate(Convert.ToString(source)) && StringUtils.IsDate(Convert.ToString(dest)))
                    {
                        // The threshold is one second before dest. With dest at midnight of day D,
                        // only times before 23:59:59 on the previous day are less.
                        DateTime maxright = Convert.ToDateTime(dest).AddSeconds(-1);
                        return Convert.ToDateTime(source) < maxright;
                    }
                    return false;

                case TypeInt:
                    return Convert.ToInt32(source) < Convert.ToInt32(dest);
                case TypeDecimal:
                    return Convert.ToDecimal(source) < Convert.ToDecimal(dest);
                default:
                    return false;
            }
        }

        /// <summary>
        /// 大于
        /// </summary>
        public bool Greater(object source, object dest, int type)
        {
            switch (type)
            {
                case TypeVarchar:
                case TypeNVarchar:
                    return false;
                case TypeDatetime:
                    if (StringUtils.IsDate(Convert.ToString(source)) && StringUtils.IsDate(Convert.ToString(dest)))
                    {
                        // Compares against the last second of dest's day. With dest at midnight of
                        // D, only times after 23:59:59 on D count as greater.
                        DateTime maxright = Convert.ToDateTime(dest).AddDays(1).AddSeconds(-1);
                        return Convert.ToDateTime(source) > maxright;
                    }
                    return false;

                case TypeInt:
                    return Convert.ToInt32(source) > Convert.ToInt32(dest);
                case TypeDecimal:
                    return Convert.ToDecimal(source) > Convert.ToDecimal(dest);
                default:
                    return false;
            }
        }

        /// <summary>
        /// 大于或等于
        /// </summary>
        public bool GreaterOrEqual(object source, object dest, int type)
        {
            switch (type)
            {
                case TypeVarchar:
                case TypeNVarchar:
                    return false;
                case TypeDatetime:
                    if (StringUtils.IsDate(Convert.ToString(source)) && StringUtils.IsDate(Convert.ToString(dest)))
                    {
                        // The threshold is one second before dest, so with dest at midnight of D,
                        // 23:59:59 on the previous day already passes.
                        DateTime maxright = Convert.ToDateTime(dest).AddSeconds(-1);
                        return Convert.ToDateTime(source) >= maxright;
                    }
                    return false;

                case TypeInt:
                    return Convert.ToInt32(source) >= Convert.ToInt32(dest);
                case TypeDecimal:
                    return Convert.ToDecimal(source) >= Convert.ToDecimal(dest);
                default:
                    return false;
            }
        }

        /// <summary>
        /// 小于或等于
        /// </summary>
        public bool LessOrEqual(object source, object dest, int type)
        {
            switch (type)
            {
                case TypeVarchar:
                case TypeNVarchar:
                    return false;
                case TypeDatetime:
                    if (StringUtils.IsDate(Convert.ToString(source)) && StringUtils.IsDate(Convert.ToString(dest)))
                    {
                        // Extends dest to the last second of its day, so every time on day D
                        // passes when dest is midnight of D.
                        DateTime maxright = Convert.ToDateTime(dest).AddDays(1).AddSeconds(-1);
                        return Convert.ToDateTime(source) <= maxright;
                    }
                    return false;
                case TypeInt:
                    return Convert.ToInt32(source) <= Convert.ToInt32(dest);
                case TypeDecimal:
                    return Convert.ToDecimal(source) <= Convert.ToDecimal(dest);
                default:
                    return false;
            }
        }
    }

}
