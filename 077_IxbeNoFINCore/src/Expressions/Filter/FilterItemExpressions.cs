/*
 * Parses one comparison such as FAmount>=100 into a property accessor, an operator and a constant,
 * then tests it against a data row. Eval must run first. It calls EvalType to find the operator
 * and its span, splits the text around that span, resolves the left side through DataInterpreter
 * and strips single quotes from the right side. Result later reads the left value for a given row.
 * It picks a string, date, numeric or boolean comparison by that value's runtime type, and each
 * comparison switches on the Type that EvalType set. A constant equality with identical sides
 * skips the accessor and yields true without reading data.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;
using IxbeNo.FIN.Core.Expressions.Data;
using System;
using System.Collections.Generic;

namespace IxbeNo.FIN.Core.Expressions.Filter
{
    /// <summary>
    /// 单一过滤表达式
    /// </summary>
    public class FilterItemExpressions : IFilterBaseExpressions
    {
        /// <summary>
        /// Answer for a constant expression whose Property is null. It becomes true only when Eval
        /// sees Equal with identical sides, e.g. "1=1"; otherwise it stays false.
        /// </summary>
        bool staticResult = false;
        /// <summary>
        /// 过滤属性数据取值表达式
        /// </summary>
        public IBaseExpressions Property { get; private set; }
        /// <summary>
        /// 过滤类型
        /// </summary>
        public FilterExpressionsType Type { get; private set; }
        /// <summary>
        /// 比较值(这边是定值)
        /// </summary>
        public object Value { get; private set; }
        /// <summary>
        /// 获取过滤分录名（若为空则说明为不由属性）
        /// </summary>
        /// <returns></returns>
        public string GetEntryName()
        {
            // Constant expressions such as "1=1" have no Property, so they belong to no entry and
            // null comes back.
            if (this.Property != null)
            {
                return this.Property.GetEntryName();
            }
            return null;
        }
        /// <summary>
        /// 获取属性Key
        /// </summary>
        /// <returns></returns>
        public List<string> GetPropertyKey()
        {
            // A constant expression gives a new empty list rather than null, so the result can
            // always be enumerated.
            if (this.Property != null)
            {
                return this.Property.GetPropertyKey();
            }
            return new List<string>();
        }
        /// <summary>
        /// 单一表达式解调
        /// </summary>
        /// <param name="data"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        public bool Result(DynamicObject data, int row)
        {
            // Property is null when Eval took the constant branch or was never called; the stored
            // flag then decides without touching the row.
            if (this.Property == null)
            {
                //特殊处理
                return this.staticResult;
            }
            // If GetData returns null, the empty field is compared as an empty string.
            object left = this.Property.GetData(data, row);
            if (left == null)
            {
                return this.StringCompare(left, this.Value);
            }
            // Dispatch uses the short type name, so nameof(String) matches "String". Any runtime
            // type not listed below, lists included, raises a KDException.
            Type types = left.GetType();
            switch (types.Name)
            {
                case nameof(String):
                case nameof(Char):
                    {
                        return this.StringCompare(left, this.Value);
                    }
                case nameof(DateTime):
                    {
                        return this.DateTimeCompare(left, this.Value);
                    }
                // All integer and floating types are widened to decimal, and the constant text is
                // parsed by Convert.ToDecimal. For example, Value "100" against 99.5 under
                // GreaterThan gives false, and a non-numeric Value throws.
                case nameof(Int16):
                case nameof(Int32):
                case nameof(Int64):
                case nameof(Decimal):
                case nameof(Double):
                case nameof(Single):
                    {
                        return this.DecimalCompare(left, this.Value);
                    }
                case nameof(Boolean):
                    {
                        // The constant counts as true only when its text is exactly "1"; "true" or
                        // "Y" become false. So FFlag=1 matches checked rows and FFlag=0 matches
                        // unchecked ones.
                        return this.BooleanCompare(left, Convert.ToString(this.Value) == "1");
                    }
                case "List`1":
                    {
                        throw new KDException("ErrorInfo", "不支持的字段类型:" + types.Name);
                    }
                default:
                    {
                        throw new KDException("ErrorInfo", "不支持的字段类型:" + types.Name);
                    }
            }
        }
        /// <summary>
        /// 构建单一表达式
        /// </summary>
        /// <param name="expressions"></param>
        /// <param name="businessInfo"></param>
        public void Eval(string expressions, BusinessInfo businessInfo)
        {
            int beginIndex = 0, endIndex = 0;
            this.EvalType(expressions, ref beginIndex, ref endIndex);
            // Both indexes stay 0 when no operator is found; an operator at position 0 also leaves
            // them at 0 and is rejected the same way.
            if (beginIndex == 0 && endIndex == 0)
            {
                throw new KDException("ErrorInfo", "不支持的表达式:" + expressions);
            }
            // beginIndex is the first operator character and endIndex the last. For "FQty<=5" the
            // operator spans 4..5, so left is "FQty" and right is "5".
            string left = expressions.Substring(0, beginIndex).Trim();
            string right = expressions.Substring(endIndex + 1, expressions.Length - (endIndex + 1)).Trim();
            // Identical sides under Equal, e.g. "1=1", mark the item as always true and leave
            // Property and Value unset.
            if (this.Type == FilterExpressionsType.Equal && left == right)
            {
                //特殊处理
                this.staticResult = true;
            }
            else
            {
                this.Property = DataInterpreter.GetDataExpressions(left, businessInfo);
                // Single quotes around the constant are removed, so 'A01' is stored as A01.
                // Unquoted text is kept as typed and later converted by whichever comparison
                // Result chooses.
                if (right[0] == '\'' && right[right.Length - 1] == '\'')
                {
                    this.Value = right.Substring(1, right.Length - 1 - 1);
                }
                else
                {
                    this.Value = right;
                }
            }
        }
        /// <summary>
        /// 表达式类型判断
        /// </summary>
        /// <param name="expressions"></param>
        /// <param name="beginIndex"></param>
        /// <param name="endIndex"></param>
        private void EvalType(string expressions, ref int beginIndex, ref int endIndex)
        {
            // The scan covers the whole string and does not stop at the first operator, so the
            // last operator characters met decide Type and the split span. Two-character operators
            // are recognised by upgrading the state left by the previous operator character.
            this.Type = FilterExpressionsType.None;
            for (int index = 0; index < expressions.Length; index++)
            {
                if (expressions[index] == '=')
                {
                    // When the state is already LessThan or GreaterThan, '=' completes "<=" or
                    // ">=", and beginIndex moves back one so the span covers both characters.
                    if (this.Type == FilterExpressionsType.LessThan)
                    {
                        this.Type = FilterExpressionsType.LessThanOrEqual;
                        beginIndex = index - 1;
                        endIndex = index;
                    }
                    else if (this.Type == FilterExpressionsType.GreaterThan)
                    {
                        this.Type = FilterExpressionsType.GreaterThanOrEqual;
                        beginIndex = index - 1;
                        endIndex = index;
                    }
                    else if (index > 0 && expressions[index - 1] == '!')
                    {
                        this.Type = FilterExpressionsType.NotEqual;
                        beginIndex = index - 1;
                        endIndex = index;
                    }
                    else
                    {
                        this.Type = FilterExpressionsType.Equal;
                        beginIndex = index;
                        endIndex = index;
                    }
                }
                else if (expressions[index] == '<')
                {
                    this.Type = FilterExpressionsType.LessThan;
                    beginIndex = index;
                    endIndex = index;
                }
                else if (expressions[index] == '>')
                {
                    // '>' after '<' forms "<>", a second spelling of NotEqual, e.g. FStatus<>'C'.
                    if (this.Type == FilterExpressionsType.LessThan)
                    {
                        this.Type = FilterExpressionsType.NotEqual;
                        beginIndex = index - 1;
                        endIndex = index;
                    }
                    else
                    {
                        this.Type = FilterExpressionsType.GreaterThan;
                        beginIndex = index;
                        endIndex = index;
                    }
                }
            }
        }
        /// <summary>
        /// 字符串比较
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        private bool StringCompare(object a, object b)
        {
            // Ordering comparisons here are textual, not numeric: "10" sorts before "9", so
            // "10">"9" is false. string.Compare uses the current culture, while Equal and NotEqual
            // compare exactly.
            string leftData = Convert.ToString(a);
            string rightData = Convert.ToString(b);
            switch (this.Type)
            {
                case FilterExpressionsType.Equal:
                    {
                        return string.Equals(leftData, rightData);
                    }
                case FilterExpressionsType.NotEqual:
                    {
                        return !string.Equals(leftData, rightData);
                    }
                case FilterExpressionsType.GreaterThan:
                    {
                        return string.Compare(leftData, rightData) > 0;
                    }
                case FilterExpressionsType.LessThan:
                    {
                        return string.Compare(leftData, rightData) < 0;
                    }
                case FilterExpressionsType.GreaterThanOrEqual:
                    {
                        return string.Compare(leftData, rightData) >= 0;
                    }
                case FilterExpressionsType.LessThanOrEqual:
                    {
                        return string.Compare(leftData, rightData) <= 0;
                    }
                default:
                    {
                        throw new KDException("ErrorInfo", "错误的表达式类型(String)");
                    }
            }
        }
        /// <summary>
        /// 日期型比较
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        private bool DateTimeCompare(object a, object b)
        {
            // The constant text is parsed as a date under the current culture, and unparsable text
            // throws a FormatException. Time parts take part in every comparison, so any time
            // after midnight is greater than the same day at midnight.
            DateTime leftData = Convert.ToDateTime(a);
            DateTime rightData = Convert.ToDateTime(b);
            switch (this.Type)
            {
                case FilterExpressionsType.Equal:
                    {
                        return DateTime.Equals(leftData, rightData);
                    }
                case FilterExpressionsType.NotEqual:
                    {
                        return !DateTime.Equals(leftData, rightData);
                    }
                case FilterExpressionsType.GreaterThan:
                    {
                        return DateTime.Compare(leftData, rightData) > 0;
                    }
                case FilterExpressionsType.LessThan:
                    {
                        return DateTime.Compare(leftData, rightData) < 0;
                    }
                case FilterExpressionsType.GreaterThanOrEqual:
                    {
                        return DateTime.Compare(leftData, rightData) >= 0;
                    }
                case FilterExpressionsType.LessThanOrEqual:
                    {
                        return DateTime.Compare(leftData, rightData) <= 0;
                    }
                default:
                    {
                        throw new KDException("ErrorInfo", "错误的表达式类型(DateTime)");
                    }
            }
        }
        /// <summary>
        /// 数值
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        private bool DecimalCompare(object a, object b)
        {
            // Convert.ToDecimal on a Double or Single throws an OverflowException for NaN,
            // infinity or values outside the decimal range.
            decimal leftData = Convert.ToDecimal(a);
            decimal rightData = Convert.ToDecimal(b);
            switch (this.Type)
            {
                case FilterExpressionsType.Equal:
                    {
                        return decimal.Equals(leftData, rightData);
                    }
                case FilterExpressionsType.NotEqual:
                    {
                        return !decimal.Equals(leftData, rightData);
                    }
                case FilterExpressionsType.GreaterThan:
                    {
                        return decimal.Compare(leftData, rightData) > 0;
                    }
                case FilterExpressionsType.LessThan:
                    {
                        return decimal.Compare(leftData, rightData) < 0;
                    }
                case FilterExpressionsType.GreaterThanOrEqual:
                    {
                        return decimal.Compare(leftData, rightData) >= 0;
                    }
                case FilterExpressionsType.LessThanOrEqual:
                    {
                        return decimal.Compare(leftData, rightData) <= 0;
                    }
                default:
                    {
                        throw new KDException("ErrorInfo", "错误的表达式类型(Decimal)");
                    }
            }
        }
        /// <summary>
        /// 布尔型比较
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        private bool BooleanCompare(object a, object b)
        {
            bool leftData = Convert.ToBoolean(a);
            bool rightData = Convert.ToBoolean(b);
            // Only Equal and NotEqual apply to booleans; any ordering operator reaches the default
            // branch and throws.
            switch (this.Type)
            {
                case FilterExpressionsType.Equal:
                    {
                        return object.Equals(leftData, rightData);
                    }
                case FilterExpressionsType.NotEqual:
                    {
                        return !object.Equals(leftData, rightData);
                    }
                default:
                    {
                        throw new KDException("ErrorInfo", "错误的表达式类型(Boolean)");
                    }
            }
        }
    }
}
