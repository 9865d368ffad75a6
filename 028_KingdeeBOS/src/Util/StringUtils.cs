/*
 * Collects null-tolerant string helpers for comparing, splitting, truncating and format checks,
 * along with full-width to half-width conversion, SQL filter joining, list-parameter SQL over
 * fn_StrSplit, and Chinese script conversion through ICU4N. Most methods are extension methods
 * that return an empty or default result for null input instead of throwing. The two
 * transliterators are created on first use and are shared under one lock.
 */
using System;
using System.Text;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// 字符串工具
    /// </summary>
    public static class StringUtils
    {
        /// <summary>
        /// 不分大小写比较（两者都为null时相等）
        /// </summary>
        public static bool EqualsIgnoreCase(this string value, string other)
        {
            // Ordinal case-insensitive comparison does not depend on the thread culture, and a
            // null string never equals a non-null one.
            return string.Equals(value, other, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 按分隔符拆成列表（去掉空项）；null得到空列表
        /// </summary>
        public static System.Collections.Generic.List<string> ToList(this string value, string separator)
        {
            // Items are not trimmed, so "a,, b," split on "," gives ["a", " b"].
            return value == null
                ? new System.Collections.Generic.List<string>()
                : new System.Collections.Generic.List<string>(value.Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries));
        }

        /// <summary>
        /// 不抛异常的截取：长度超出时截到末尾；null、起点越界或长度为负时得到defaultValue
        /// </summary>
        public static string SubStr(this string value, int startIndex, int length, string defaultValue = "")
        {
            // Each invalid case returns defaultValue, so Substring is never called out of range.
            // For "abcdef", SubStr(4, 10) clamps to 6-4=2 characters and gives "ef", and SubStr(6,
            // 1) returns defaultValue.
            if (value == null || startIndex < 0 || startIndex >= value.Length || length < 0)
            {
                return defaultValue;
            }
            return value.Substring(startIndex, Math.Min(length, value.Length - startIndex));
        }

        /// <summary>
        /// 截到数据库字段能存下的长度：至多maxLength个字符（ctx的数据库按字符计长度）；null为空串
        /// </summary>
        public static string SubStr(string value, Context ctx, int maxLength)
        {
            if (value == null)
            {
                return string.Empty;
            }
            // A negative maxLength returns the text whole, and a maxLength of 3 turns "abcde" into
            // "abc".
            return maxLength >= 0 && value.Length > maxLength ? value.Substring(0, maxLength) : value;
        }

        /// <summary>
        /// 数字文本的小数位数（小数点后的字符数；没有小数点或null时为0）
        /// </summary>
        public static int GetDecimalScale(this string value)
        {
            int index = value == null ? -1 : value.IndexOf('.');
            // Every character after the first '.' is counted, trailing zeros included, so "1.2500"
            // gives 4 and "12." gives 0.
            return index < 0 ? 0 : value.Length - index - 1;
        }

        /// <summary>
        /// 数字文本转为整数，小数部分舍去（078 PlanForecastService 以 decimal 的文本 "3.0000000000" 调用）；空或非数字得到0
        /// </summary>
        public static int ToInt(this string value)
        {
            decimal number;
            // decimal.Truncate cuts toward zero, so "3.9" gives 3 and "-3.9" gives -3. A value
            // outside the int range makes the cast throw OverflowException.
            return decimal.TryParse(value, out number) ? (int)decimal.Truncate(number) : 0;
        }

        /// <summary>
        /// 按分隔符拆成整数列表（去掉空项）；null得到空列表
        /// </summary>
        public static System.Collections.Generic.List<int> ToIntList(this string value, char separator)
        {
            System.Collections.Generic.List<int> result = new System.Collections.Generic.List<int>();
            if (value != null)
            {
                foreach (string item in value.Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // Items are trimmed before they are parsed, so "1, 2" gives [1,2]. A blank
                    // item such as the one in "1, ,2" survives RemoveEmptyEntries, trims to "" and
                    // makes int.Parse throw.
                    result.Add(int.Parse(item.Trim()));
                }
            }
            return result;
        }

        /// <summary>
        /// 是否数字文本：可带正负号，至多一个小数点，小数点后须有数字
        /// </summary>
        public static bool IsNumeric(string value)
        {
            // The pattern must end in a digit, so "-12", ".5" and "3.14" pass while "5." and "1e3"
            // fail.
            return !string.IsNullOrWhiteSpace(value) && System.Text.RegularExpressions.Regex.IsMatch(value.Trim(), @"^[+-]?\d*[.]?\d+$");
        }

        /// <summary>
        /// 是否整数文本：可带正负号，其余全为数字（不含空白）
        /// </summary>
        public static bool IsInt(this string value)
        {
            // Because \z anchors at the very end, "12\n" fails, and so do leading or trailing
            // spaces.
            return value != null && System.Text.RegularExpressions.Regex.IsMatch(value, @"^[+-]?[0-9]+\z");
        }

        /// <summary>
        /// 是否能转成日期的文本
        /// </summary>
        public static bool IsDate(string value)
        {
            DateTime date;
            // DateTime.TryParse follows the current culture, so the same text can pass on one
            // machine and fail on another.
            return !string.IsNullOrWhiteSpace(value) && DateTime.TryParse(value, out date);
        }

        /// <summary>
        /// 是否只由数字和英文字母组成（空串不是）
        /// </summary>
        public static bool IsNumberAndLetters(string value)
        {
            // The ASCII classes reject full-width letters and digits.
            return value != null && System.Text.RegularExpressions.Regex.IsMatch(value, @"^[A-Za-z0-9]+\z");
        }

        /// <summary>
        /// 按正则表达式separator拆分
        /// </summary>
        public static string[] SplitRegex(string value, string separator)
        {
            // separator is a pattern, so "." matches every character. Regex.Split keeps empty
            // pieces and includes captured groups in its output.
            return System.Text.RegularExpressions.Regex.Split(value, separator);
        }

        /// <summary>
        /// 按分隔符拆分后的第index段（从1起）；null或没有该段时为空串
        /// </summary>
        public static string GetString(this string value, int index, string separator)
        {
            if (value == null || index < 1)
            {
                return string.Empty;
            }
            // Empty pieces are kept so that positions stay fixed: in "a,,c", index 3 is "c" and
            // index 2 is "".
            string[] parts = value.Split(new[] { separator }, StringSplitOptions.None);
            return index <= parts.Length ? parts[index - 1] : string.Empty;
        }

        /// <summary>
        /// 为null或空串
        /// </summary>
        public static bool IsEmpty(string value)
        {
            return string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// 全角字符转成半角
        /// </summary>
        public static string ToDBC(string input)
        {
            if (input == null)
            {
                return null;
            }
            char[] chars = input.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                // The ideographic space U+3000 lies outside the full-width block, so it is mapped
                // to ' ' by its own rule.
                if (chars[i] == '\u3000')
                {
                    chars[i] = ' ';
                }
                else if (chars[i] > '\uFF00' && chars[i] < '\uFF5F')
                {
                    // Full-width U+FF01 to U+FF5E sit 0xFEE0 above ASCII '!' to '~', so 'Ａ'
                    // (U+FF21) becomes 'A' (U+0041).
                    chars[i] = (char)(chars[i] - 0xFEE0);
                }
            }
            return new string(chars);
        }

        /// <summary>
        /// 指定位置的字符
        /// </summary>
        public static char CharAt(this string value, int index)
        {
            // The indexer throws IndexOutOfRangeException outside 0..Length-1.
            return value[index];
        }

        /// <summary>
        /// 把两段过滤条件用oper（缺省AND）连成"(filter1) oper (filter2)"；一段为空时取另一段
        /// </summary>
        public static string JoinFilterString(this string filter1, string filter2, string oper = "AND")
        {
            // Whitespace-only parts count as empty. A single remaining part is returned untrimmed.
            if (string.IsNullOrWhiteSpace(filter1))
            {
                return string.IsNullOrWhiteSpace(filter2) ? string.Empty : filter2;
            }
            if (string.IsNullOrWhiteSpace(filter2))
            {
                return filter1;
            }
            // The parentheses keep an OR inside either part from binding across oper, so "a=1" and
            // " b=2 " give "(a=1) AND (b=2)".
            return string.Format("({0}) {1} ({2})", filter1.Trim(), oper, filter2.Trim());
        }

        /// <summary>
        /// 从数组参数paramName取出FID列的SQL（带行数cardinality的优化提示）。startIndex为数组元素的类型：
        /// 1整数、2字符串、3 Unicode字符串。includeComma为true时外加括号，可作表与别名连接或放在IN之后；
        /// 为false时是SELECT语句本身（别名b），可放在EXISTS( ... WHERE b.FID = x)或IN( ... )中
        /// </summary>
        public static string GetSqlWithCardinality(this int cardinality, string paramName, int startIndex = 1, bool includeComma = true)
        {
            string sql = string.Format("SELECT /*+ cardinality(b {0})*/ FID FROM TABLE(fn_StrSplit({1}, ',', {2})) b", cardinality, paramName, startIndex);
            return includeComma ? "(" + sql + ")" : sql;
        }

        /// <summary>
        /// With onlyParName the list table is the bare table function over the parameter, TABLE(fn_StrSplit(@p, ',', startIndex)),
        /// used as a table name (its rows' column FID); else as the overload above.
        /// </summary>
        public static string GetSqlWithCardinality(this int cardinality, string paramName, bool onlyParName, int startIndex = 1)
        {
            // This branch leaves out the SELECT and the hint, so cardinality is not used.
            return onlyParName ? string.Format("TABLE(fn_StrSplit({0}, ',', {1}))", paramName, startIndex) : GetSqlWithCardinality(cardinality, paramName, startIndex);
        }

        /// <summary>
        /// The list table of GetSqlWithCardinality over the values, with the list parameter that carries them (an array of
        /// the values' kind, KDDbType.ParameterCommon).
        /// </summary>
        public static Tuple<string, SqlParam> GetSqlWithCardinalityAndParam(object[] values, string paramName, int startIndex = 1, bool includeComma = true)
        {
            // The element count becomes the cardinality, so the hint matches the data, and a null
            // array gives 0.
            return Tuple.Create(GetSqlWithCardinality(values == null ? 0 : values.Length, paramName, startIndex, includeComma), new SqlParam(paramName, KDDbType.ParameterCommon, values));
        }

        /// <summary>
        /// 8位随机字母数字串（如用作临时参数名的后缀）
        /// </summary>
        public static string GetRandomString()
        {
            // The N format has no hyphens, so the result is eight lowercase hex digits.
            return Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        /// <summary>
        /// 只替换第一处oldValue（区分大小写）；没有时原样返回
        /// </summary>
        public static string ReplaceFirst(this string value, string oldValue, string newValue)
        {
            int index = value == null || string.IsNullOrEmpty(oldValue) ? -1 : value.IndexOf(oldValue, StringComparison.Ordinal);
            // With "aXbX", replacing "X" with "-" gives "a-bX". A null value or an empty oldValue
            // returns value unchanged.
            return index < 0 ? value : value.Substring(0, index) + newValue + value.Substring(index + oldValue.Length);
        }

        /// <summary>
        /// One lock covers the lazy creation of both transliterators and every Transliterate call,
        /// so conversions in either direction run one at a time.
        /// </summary>
        private static readonly object TransliteratorLock = new object();
        private static ICU4N.Text.Transliterator _hans2Hant;
        private static ICU4N.Text.Transliterator _hant2Hans;

        /// <summary>
        /// 简体转繁体（null原样返回）
        /// </summary>
        public static string Simplified2Traditional(string text)
        {
            // Empty text also returns at once, before any transliterator is created.
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            lock (TransliteratorLock)
            {
                if (_hans2Hant == null)
                {
                    _hans2Hant = ICU4N.Text.Transliterator.GetInstance("Hans-Hant");
                }
                return _hans2Hant.Transliterate(text);
            }
        }

        /// <summary>
        /// 繁体转简体（null原样返回）
        /// </summary>
        public static string Traditional2Simplified(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            lock (TransliteratorLock)
            {
                if (_hant2Hans == null)
                {
                    // Hant-Hans is the reverse of the Hans-Hant transform above, and it is cached
                    // in its own field.
                    _hant2Hans = ICU4N.Text.Transliterator.GetInstance("Hant-Hans");
                }
                return _hant2Hans.Transliterate(text);
            }
        }

        /// <summary>
        /// 从数据库读出的设置文本：null（Oracle把空串存为NULL）为空串，其余去掉首尾空白
        /// </summary>
        public static string FixedOrcalXMLString(this string value)
        {
            // Whitespace-only text becomes an empty string just as null does, so one IsNullOrEmpty
            // test covers both.
            return value == null ? string.Empty : value.Trim();
        }

        /// <summary>
        /// JSON文本转成JSONObject（空白文本为空对象）
        /// </summary>
        public static Kingdee.BOS.JSON.JSONObject ToJSONObject(this string json)
        {
            // All parsing rules come from JSONObject.Parse, including how blank text is handled.
            return Kingdee.BOS.JSON.JSONObject.Parse(json);
        }

        /// <summary>
        /// JSON数组文本转成JSONArray（空白文本为空数组）
        /// </summary>
        public static Kingdee.BOS.JSON.JSONArray ToJSONArray(this string json)
        {
            return Kingdee.BOS.JSON.JSONArray.Parse(json);
        }
    }
}
