/*
 * Holds one dynamically typed formula value: vt tags it as number, string, date or none, and the
 * matching field carries the content. Operator overloads dispatch on the pair of tags to compare
 * values or do arithmetic. Equals and != go through the overloaded ==. ToString and ToBool turn a
 * value into text or a condition result.
 */
using System;

namespace Kingdee.BOS.Expression
{
    [Serializable]
    public class Variant
    {
        /// <summary>
        /// This ValueType is the local tag with None, Num, Str and Date, not System.ValueType; only
        /// the field matching the tag is meaningful.
        /// </summary>
        public ValueType vt;    //类型
        public string Str;      //String的内容
        public decimal Num;     //Number的内容
        public DateTime Datetime;   //DateTime的内容
        /// <summary>
        /// Reached only through the internal Changed property; Assign leaves it untouched.
        /// </summary>
        bool changed;    //值是否改变

        /// <summary>
        /// Num and Datetime are formatted with the current culture.
        /// </summary>
        public override string ToString()
        {
            switch (vt)
            {
                case ValueType.Num:
                    return Num.ToString();
                case ValueType.Str:
                    return Str;
                case ValueType.Date:
                    return Datetime.ToString();
                default:
                    return "None";
            }
        }

        /// <summary>
        /// A number is true unless it is zero. A string accepts "true", "t", "false" and "f" in any
        /// case. Any other string, a date or None throws.
        /// </summary>
        public bool ToBool()
        {
            if (vt == ValueType.Num)
            {
                if (Num == 0) return false;
                return true;
            }
            if (vt == ValueType.Str)
            {
                if (string.Compare(Str, "true", true) == 0) return true;
                if (string.Compare(Str, "t", true) == 0) return true;
                if (string.Compare(Str, "false", true) == 0) return false;
                if (string.Compare(Str, "f", true) == 0) return false;
            }
            throw new System.Exception("cast string or datetime to boolean error");
        }

        /// <summary>
        /// 重写Equals方法,变量内部存储值相等时返回真
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // obj must be a Variant or null, since the cast throws for any other type. Both tests
            // use the overloaded operators, so a null obj gives false. Otherwise the result is
            // that of ==: same tag and equal content, with strings ignoring case.
            Variant temp=(Variant)obj;
            if (temp == null||this != temp)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Built from ToString, so two values with the same text share a hash code.
        /// </summary>
        public override int GetHashCode()
        {
            return this.ToString().GetHashCode();
        }

        /// <summary>
        /// A new value starts tagged None and marked unchanged.
        /// </summary>
        public Variant() : base()
        {
            this.vt = ValueType.None;
            this.changed = false;
        }

        internal bool Changed
        {
            get
            {
                return this.changed;
            }
            set
            {
                this.changed = value;
            }
        }

        /// <summary>
        /// Copies the tag and all three content fields, but not the changed flag.
        /// </summary>
        public void Assign(Variant other)
        {
            this.vt = other.vt;
            this.Str = other.Str;
            this.Num = other.Num;
            this.Datetime = other.Datetime;
        }
        #region 重载操作
        /// <summary>
        /// All ordering operators share one pattern. Two null references compare true, a null right
        /// operand gives false, and equal tags compare by content. Two None values compare true
        /// under every operator, and mismatched tags throw.
        /// </summary>
        public static bool operator >(Variant left, Variant right)
        {
            // null检查
            if (ReferenceEquals(left, null) && ReferenceEquals(right, null))
            {
                return true;
            }

            if (ReferenceEquals(right, null))
            {
                return false;
            }

            if (left.vt == ValueType.Date && right.vt == ValueType.Date)
            {
                return DateTime.Compare(left.Datetime, right.Datetime) > 0;
            }
            if (left.vt == ValueType.Num && right.vt == ValueType.Num)
            {
                return left.Num > right.Num;
            }
            if (left.vt == ValueType.Str && right.vt == ValueType.Str)
            {
                // CompareTo uses the current culture and takes case into account, unlike == which
                // ignores case.
                if (left.Str.CompareTo(right.Str) > 0)
                {
                    return true;
                }
                return false;
            }
            if (left.vt == ValueType.None && right.vt == ValueType.None)
            {
                return true;
            }
            throw new Exception("unsupport type compare");
        }
        public static bool operator <(Variant left, Variant right)
        {
            // null检查
            if (ReferenceEquals(left, null) && ReferenceEquals(right, null))
            {
                return true;
            }

            if (ReferenceEquals(right, null))
            {
                return false;
            }

            if (left.vt == ValueType.Date && right.vt == ValueType.Date)
            {
                return DateTime.Compare(left.Datetime, right.Datetime) < 0;
            }
            if (left.vt == ValueType.Num && right.vt == ValueType.Num)
            {
                return left.Num < right.Num;
            }
            if (left.vt == ValueType.Str && right.vt == ValueType.Str)
            {
                return left.Str.CompareTo(right.Str) < 0;
            }
            if (left.vt == ValueType.None && right.vt == ValueType.None)
            {
                return true;
            }
            throw new Exception("unsupport type compare");
        }
        public static bool operator <=(Variant left, Variant right)
        {
            // null检查
            if (ReferenceEquals(left, null) && ReferenceEquals(right, null))
            {
                return true;
            }

            if (ReferenceEquals(right, null))
            {
                return false;
            }

            if (left.vt == ValueType.Date && right.vt == ValueType.Date)
            {
                return DateTime.Compare(left.Datetime, right.Datetime) <= 0;
            }
            if (left.vt == ValueType.Num && right.vt == ValueType.Num)
            {
                return left.Num <= right.Num;
            }
            if (left.vt == ValueType.Str && right.vt == ValueType.Str)
            {
                return left.Str.CompareTo(right.Str) <= 0;
            }
            if (left.vt == ValueType.None && right.vt == ValueType.None)
            {
                return true;
            }
            throw new Exception("unsupport type compare");
        }
        public static bool operator >=(Variant left, Variant right)
        {
            // null检查
            if (ReferenceEquals(left, null) && ReferenceEquals(right, null))
            {
                return true;
            }

            if (ReferenceEquals(right, null))
            {
                return false;
            }

            if (left.vt == ValueType.Date && right.vt == ValueType.Date)
            {
                return DateTime.Compare(left.Datetime, right.Datetime) >= 0;
            }
            if (left.vt == ValueType.Num && right.vt == ValueType.Num)
            {
                return left.Num >= right.Num;
            }
            if (left.vt == ValueType.Str && right.vt == ValueType.Str)
            {
                return left.Str.CompareTo(right.Str) >= 0;
            }
            if (left.vt == ValueType.None && right.vt == ValueType.None)
            {
                return true;
            }
            throw new Exception("unsupport type compare");
        }
        /// <summary>
        /// Unlike the ordering operators, mismatched tags give false instead of throwing. Strings
        /// compare ignoring case, so "ABC" equals "abc".
        /// </summary>
        public static bool operator ==(Variant left, Variant right)
        {
            // null检查
            if (ReferenceEquals(left, null) && ReferenceEquals(right, null))
            {
                return true;
            }
            if (ReferenceEquals(right, null))
            {
                return false;
            }

            if (left.vt == ValueType.Date && right.vt == ValueType.Date)
            {
                return left.Datetime == right.Datetime;
            }
            if (left.vt == ValueType.Num && right.vt == ValueType.Num)
            {
                return left.Num == right.Num;
            }
            if (left.vt == ValueType.Str && right.vt == ValueType.Str)
            {
                return string.Compare(left.Str, right.Str, true) == 0;
            }
            if (left.vt != right.vt)
            {
                return false;
            }
            if (left.vt == ValueType.None && right.vt == ValueType.None)
            {
                return true;
            }
            throw new Exception("unsupport type compare");
        }
        /// <summary>
        /// Defined through ==, so the same null and tag rules apply.
        /// </summary>
        public static bool operator !=(Variant left, Variant right)
        {
            return !(left == right);
        }
        /// <summary>
        /// Number plus number adds. Date plus number adds whole days, truncating toward zero, so
        /// 2.9 adds 2 days. String plus any non-None value appends the right side's ToString. Any
        /// other pairing throws, including number plus string.
        /// </summary>
        public static Variant operator +(Variant left, Variant right)
        {
            Variant result = new Variant();
            if (left.vt == ValueType.Num && right.vt == ValueType.Num)
            {
                result.vt = ValueType.Num;
                result.Num = left.Num + right.Num;
                return result;
            }
            if (left.vt == ValueType.Date && right.vt == ValueType.Num)
            {
                result.vt = ValueType.Date;
                result.Datetime = left.Datetime + new TimeSpan((int)right.Num, 0, 0, 0);
                return result;
            }
            if (left.vt == ValueType.Str && right.vt != ValueType.None)
            {
                result.vt = ValueType.Str;
                result.Str = left.Str + right.ToString();
                return result;
            }
            throw new Exception("\"+\" operand error, please check the param type");
        }
        /// <summary>
        /// Number minus number subtracts, and date minus number goes back whole days. Date minus
        /// date gives the whole-day difference from TimeSpan.Days, so a gap of 1 day 23 hours gives
        /// 1. None on the left throws.
        /// </summary>
        public static Variant operator -(Variant left, Variant right)
        {
            Variant result = new Variant();
            if (left.vt == ValueType.Num && right.vt == ValueType.Num)
            {
                result.vt = ValueType.Num;
                result.Num = left.Num - right.Num;
                return result;
            }
            if (left.vt == ValueType.Date)
            {
                if (right.vt == ValueType.Num)
                {
                    result.vt = ValueType.Date;
                    result.Datetime = left.Datetime - new TimeSpan((int)right.Num, 0, 0, 0);
                }
                else if (right.vt == ValueType.Date)
                {
                    result.vt = ValueType.Num;
                    TimeSpan ts = left.Datetime - right.Datetime;
                    result.Num = ts.Days;
                }
                return result;
            }
            if (left.vt == ValueType.None)
            {
                throw new Exception("\"-\" operand error, please check the param type");
            }
            return result;
        }
        #endregion
    }

}
