/*
 * Static helpers that build warning message text: they fill placeholder keys in content templates,
 * taking values either from the keys themselves or from a supplied JSON object or dictionary, and
 * split templates into lines where a trailing placeholder becomes a separate value. Further
 * helpers swap a variable key inside a WarnMessageItem's text, working on both the multi-language
 * MessageEntity_L, through ReplaceLocaleValue, and the single-language MessageEntity. The rest map
 * a warning level to a colour string, an aggregate name to a number and a field's element type to
 * a decimal flag, and add thousands separators to plain digit strings. No state is kept between
 * calls.
 */
using Kingdee.BOS.BusinessEntity.BusinessFlow;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Warn.LlightApp;
using Kingdee.BOS.Core.Warn.Message;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Text.RegularExpressions;

namespace Kingdee.BOS.Core.Warn
{
    /// <summary>
    /// 移动领航预警工具类
    /// </summary>
    public static class WarnUtils
    {
        /// <summary>
        /// Level 0, 1 and 2 give "#blue", "#yellow" and "#red"; any other level, negatives
        /// included, gives an empty string. The results are colour names with a leading '#', not
        /// hex digits.
        /// </summary>
        public static string GetLevleMessageColorRGBString(int warnlevel)
        {
            string backColor = string.Empty;
            switch (warnlevel)
            {
                case 0:
                    backColor = "#blue";
                    break;
                case 1:
                    backColor = "#yellow";
                    break;
                case 2:
                    backColor = "#red";
                    break;
                default:
                    backColor = "";
                    break;
            }
            return backColor;
        }

        #region 内容值替换
        /// <sumary>
        /// 从字符串中取键值对,如：{KEY:{E|F001}}100,小写大写{value:{F002}},{KEY:{F003|C}}
        /// </sumary>
        /// <returns>
        /// {KEY:{E|F001}}:100,
        /// {KEY:{F003|C}}:value
        /// </returns>
        public static Dictionary<string, string> GetContentKeyValues(string s)
        {
            // Matches "{KEY:", an optional '{', then text containing no '{', up to the last '}'
            // before the next '{' or the end. For example, "{KEY:F001}" and "{KEY:{E|F001}}"
            // match. Group 1 spans the whole match, the same as group 0.
            Regex r = new Regex(@"(\{KEY:\{?[^\{]*\})");
            // Keys are whole matches, so a placeholder that occurs twice is written twice to the
            // same entry with the same value and appears once in the result. Empty text gives an
            // empty dictionary, and null text makes Regex.Match throw ArgumentNullException.
            Dictionary<string, string> dict = new Dictionary<string, string>();
            for (Match m = r.Match(s); m.Success; m = m.NextMatch())
            {
                // The value is the match with "{KEY:" removed and outer braces trimmed:
                // "{KEY:{E|F001}}" becomes "{E|F001}}" and then "E|F001". For
                // "{KEY:{E|F001}}100,{value:{F002}},{KEY:{F003|C}}" the entries are "E|F001" and
                // "F003|C"; text after the placeholder, such as "100", is not part of the value.
                dict[m.Groups[0].Value] = m.Groups[1].Value.Replace("{KEY:", "").Trim(new char[] { '{', '}' });
            }
            return dict;
        }


        /// <summary>
        /// 获取替换完成的文本
        /// </summary>
        /// <param name="contentFormat"></param>
        /// <returns></returns>
        public static string GetContentText(string contentFormat)
        {
            // Each placeholder is replaced by its own inner text, so "{KEY:{E|F001}} total"
            // becomes "E|F001 total"; no outside value source is used.
            var dic = GetContentKeyValues(contentFormat);
            var alarmText = contentFormat;

            foreach (var kv in dic)
            {
                alarmText = alarmText.Replace(kv.Key, kv.Value);
            }

            return alarmText;
        }

        /// <summary>
        /// 获取预警内容行
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public static List<MemssageContentLine> GetCotentLine(string content)
        {
            // Split checks the separators in this order at each position, so "\r\n" counts as one
            // break rather than two; StringSplitOptions.None keeps blank lines, and each one
            // yields a line entry with empty text.
            var stringSeparators = new string[] { "\r\n", "\n\r", "\r", "\n" };
            var contentArr = content.Split(stringSeparators, StringSplitOptions.None);
            var computeResult = new List<MemssageContentLine>();
            foreach (var item in contentArr)
            {
                var dic = GetContentKeyValues(item);
                var alarmText = item;

                string value = string.Empty;
                // Key lists every placeholder found on the line, comma-joined, whether it was
                // replaced inline or taken as the trailing value.
                string keys = string.Join(",", dic.Select(c => c.Key));
                foreach (var kv in dic)
                {
                    // A placeholder at the very end of the line is cut out and its inner text
                    // becomes Value, so "Amount: {KEY:F001}" gives Text "Amount: " and Value
                    // "F001". Replace removes every copy of that key, so an earlier copy on the
                    // same line is removed as well instead of being filled in. The check runs on
                    // the partly replaced text, so dictionary order decides what counts as the
                    // end.
                    if (!alarmText.EndsWith(kv.Key))
                    {
                        alarmText = alarmText.Replace(kv.Key, kv.Value);
                    }
                    else
                    {
                        alarmText = alarmText.Replace(kv.Key, string.Empty);
                        value = kv.Value;
                    }
                }
                computeResult.Add(new MemssageContentLine() { Key = keys, Text = alarmText, Value = value });
            }

            return computeResult;
        }

        /// <summary>
        /// 获取预警内容行
        /// </summary>
        /// <param name="contentFormat"></param>
        /// <param name="keyValues"></param>
        /// <returns></returns>
        public static List<MemssageContentLine> GetCotentLine(string contentFormat, JSONObject keyValues)
        {
            // Same line split as the single-argument overload, blank lines included, but values
            // come from the JSON object's entries instead of the placeholder text.
            var stringSeparators = new string[] { "\r\n", "\n\r", "\r", "\n" };
            var contentArr = contentFormat.Split(stringSeparators, StringSplitOptions.None);
            var computeResult = new List<MemssageContentLine>();
            foreach (var item in contentArr)
            {
                var alarmText = item;
                string value = string.Empty;
                string key = string.Empty;
                foreach (var kv in (Dictionary<string, object>)keyValues)
                {
                    // A null value counts as empty text, both for inline replacement and for the
                    // trailing Value.
                    string v = kv.Value == null ? string.Empty : kv.Value.ToString();

                    // If more than one key ends the line in turn, the last one met in dictionary
                    // order supplies Value and Key.
                    if (!alarmText.EndsWith(kv.Key))
                    {
                        alarmText = alarmText.Replace(kv.Key, v);
                    }
                    else
                    {
                        alarmText = alarmText.Replace(kv.Key, string.Empty);
                        value = v;
                        key = kv.Key;
                    }
                }
                // The trailing key is stripped of braces and its third dot-separated part is kept:
                // "{A.B.F001}" gives "F001". A trailing key with fewer than three parts makes the
                // [2] index throw IndexOutOfRangeException; with no trailing key, Key stays empty.
                computeResult.Add(new MemssageContentLine() { Text = alarmText, Value = value, Key = key != string.Empty ? key.Replace("{", string.Empty).Replace("}", string.Empty).Split('.')[2] : key });
            }

            return computeResult;
        }

        /// <summary>
        /// 获取预警内容行
        /// </summary>
        /// <param name="contentFormat"></param>
        /// <param name="keyValues"></param>
        /// <returns></returns>
        public static List<MemssageContentLine> GetCotentLine(string contentFormat, Dictionary<string, string> keyValues)
        {
            var stringSeparators = new string[] { "\r\n", "\n\r", "\r", "\n" };
            // RemoveEmptyEntries drops empty lines, and the Trim plus check below also skips lines
            // made only of spaces, so this overload never adds a blank line entry.
            var contentArr = contentFormat.Split(stringSeparators, StringSplitOptions.RemoveEmptyEntries);
            var computeResult = new List<MemssageContentLine>();
            foreach (var item in contentArr)
            {
                // EndsWith is then tested on the trimmed text, so a key followed only by spaces
                // still counts as trailing.
                var alarmText = item.Trim();

                if (!string.IsNullOrEmpty(alarmText))
                {
                    string value = string.Empty;
                    foreach (var kv in keyValues)
                    {
                        string v = kv.Value != null ? kv.Value : string.Empty;

                        if (!alarmText.EndsWith(kv.Key))
                        {
                            alarmText = alarmText.Replace(kv.Key, v);
                        }
                        else
                        {
                            alarmText = alarmText.Replace(kv.Key, string.Empty);
                            value = v;
                        }
                    }
                    // No Key is set here, unlike the other two overloads.
                    computeResult.Add(new MemssageContentLine() { Text = alarmText, Value = value });
                }
            }

            return computeResult;
        }

        /// <summary>
        /// 获取替换完成的文本
        /// </summary>
        /// <param name="contentFormat"></param>
        /// <returns></returns>
        public static string GetContentText(string contentFormat, JSONObject keyValues)
        {
            // Each key is replaced wherever it occurs. Keys are handled in dictionary order, so a
            // value that itself contains a later key is replaced again.
            var alarmText = contentFormat;

            foreach (var kv in (Dictionary<string, object>)keyValues)
            {
                string value = kv.Value != null ? kv.Value.ToString() : string.Empty;
                alarmText = alarmText.Replace(kv.Key, value);
            }

            return alarmText;
        }
        #endregion

        #region 解析Json
        /// <summary>
        /// 解析参数
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static JSONObject ParseJson(string json)
        {
            // Empty, whitespace and null input give an empty JSONObject, and a null result from
            // Parse is swapped for one too, so callers never get null back.
            var sqlParam = new JSONObject();

            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(json))
            {
                sqlParam = JSONObject.Parse(json);
            }

            if (sqlParam == null)
            {
                sqlParam = new JSONObject();
            }

            return sqlParam;
        }
        #endregion

        #region 替换内容变量
        /// <summary>
        /// Replaces the key in both title and content of whichever entity kinds the item carries. A
        /// null item or blank key does nothing, and a null value inserts empty text.
        /// </summary>
        public static void ReplaceMessageTextVeriable(WarnMessageItem warnMessageItem, string veriableKey, string veriableValue)
        {
            if (warnMessageItem == null)
            {
                return;
            }
            if (string.IsNullOrWhiteSpace(veriableKey))
            {
                return;
            }
            if (veriableValue == null)
            {
                veriableValue = string.Empty;
            }

            //这种类型的支持多语，调用支持多语的接口重新 生成预警消息内容
            MessageEntity_L messageEntity_L = warnMessageItem.MessageEntity_L;
            // The multi-language entity is edited one language at a time through
            // ReplaceLocaleValue, so every language that contains the key gets the same value.
            if (messageEntity_L != null)
            {
                LocaleValue content = messageEntity_L.Content;
                if (content != null)
                {
                    ReplaceLocaleValue(content, veriableKey, veriableValue);
                }
                LocaleValue title = messageEntity_L.Title;
                if (title != null)
                {
                    ReplaceLocaleValue(title, veriableKey, veriableValue);
                }
            }

            //这种类型 旧类型，仅支持单语种
            MessageEntity messageEntity = warnMessageItem.MessageEntity as MessageEntity;
            // The as-cast skips the single-language step when MessageEntity holds another type;
            // whitespace-only title or content is left as it is.
            if (messageEntity != null)
            {
                string content2 = messageEntity.Content;
                if (!string.IsNullOrWhiteSpace(content2))
                {
                    content2 = content2.Replace(veriableKey, veriableValue);
                    messageEntity.Content = content2;
                }
                string title2 = messageEntity.Title;
                if (!string.IsNullOrWhiteSpace(title2))
                {
                    title2 = title2.Replace(veriableKey, veriableValue);
                    messageEntity.Title = title2;
                }
            }



        }

        /// <summary>
        /// In this overload only the content of MessageEntity_L is changed, with each language
        /// taking its own text from the LocaleValue; the title of MessageEntity_L is left
        /// unchanged, while the single-language entity gets both title and content.
        /// </summary>
        public static void ReplaceMessageTextVeriable(WarnMessageItem warnMessageItem, string veriableKey, LocaleValue veriableValue)
        {
            if (warnMessageItem == null)
            {
                return;
            }
            if (string.IsNullOrWhiteSpace(veriableKey))
            {
                return;
            }
            if (veriableValue == null)
            {
                // A null value becomes an empty LocaleValue under the current culture's LCID, or
                // 2052 when no culture is set, so each language replaces the key with empty text.
                veriableValue = new LocaleValue("", Thread.CurrentThread.CurrentCulture == null ? 2052 : Thread.CurrentThread.CurrentCulture.LCID);
            }

            //这种类型的支持多语，调用支持多语的接口重新 生成预警消息内容
            MessageEntity_L messageEntity_L = warnMessageItem.MessageEntity_L;
            if (messageEntity_L != null)
            {
                LocaleValue content = messageEntity_L.Content;
                if (content != null)
                {
                    ReplaceLocaleValue(content, veriableKey, veriableValue);
                }
            }

            //这种类型 旧类型，仅支持单语种
            MessageEntity messageEntity = warnMessageItem.MessageEntity as MessageEntity;
            if (messageEntity != null)
            {
                // The single-language entity cannot hold per-language text, so the one string from
                // LocaleValue.ToString() is used for both content and title.
                string value = veriableValue.ToString();
                string content2 = (warnMessageItem.MessageEntity as MessageEntity).Content;
                if (!string.IsNullOrWhiteSpace(content2))
                {
                    content2 = content2.Replace(veriableKey, value);
                    messageEntity.Content = content2;
                }
                string title = messageEntity.Title;
                if (!string.IsNullOrWhiteSpace(title))
                {
                    title = title.Replace(veriableKey, value);
                    messageEntity.Title = title;
                }
            }
        }

        /// <summary>
        /// Content-only counterpart of ReplaceMessageTextVeriable: titles of both entity kinds are
        /// never touched.
        /// </summary>
        public static void ReplaceMessageContentVeriable(WarnMessageItem warnMessageItem, string veriableKey, string veriableValue)
        {
            if (warnMessageItem == null)
            {
                return;
            }
            if (string.IsNullOrWhiteSpace(veriableKey))
            {
                return;
            }
            if (veriableValue == null)
            {
                veriableValue = string.Empty;
            }

            //这种类型的支持多语，调用支持多语的接口重新 生成预警消息内容
            MessageEntity_L messageEntity_L = warnMessageItem.MessageEntity_L;
            if (messageEntity_L != null)
            {
                LocaleValue content = messageEntity_L.Content;
                if (content != null)
                {
                    ReplaceLocaleValue(content, veriableKey, veriableValue);
                }
            }

            //这种类型 旧类型，仅支持单语种
            MessageEntity messageEntity = warnMessageItem.MessageEntity as MessageEntity;
            if (messageEntity != null)
            {
                string content2 = messageEntity.Content;
                if (!string.IsNullOrWhiteSpace(content2))
                {
                    content2 = content2.Replace(veriableKey, veriableValue);
                    messageEntity.Content = content2;
                }
            }
        }

        /// <summary>
        /// Content-only LocaleValue variant: MessageEntity_L content is filled per language, while
        /// the single-language content gets veriableValue.ToString().
        /// </summary>
        public static void ReplaceMessageContentVeriable(WarnMessageItem warnMessageItem, string veriableKey, LocaleValue veriableValue)
        {
            if (warnMessageItem == null)
            {
                return;
            }
            if (string.IsNullOrWhiteSpace(veriableKey))
            {
                return;
            }
            if (veriableValue == null)
            {
                veriableValue = new LocaleValue("", Thread.CurrentThread.CurrentCulture == null ? 2052 : Thread.CurrentThread.CurrentCulture.LCID);
            }

            //这种类型的支持多语，调用支持多语的接口重新 生成预警消息内容
            MessageEntity_L messageEntity_L = warnMessageItem.MessageEntity_L;
            if (messageEntity_L != null)
            {
                LocaleValue content = messageEntity_L.Content;
                if (content != null)
                {
                    ReplaceLocaleValue(content, veriableKey, veriableValue);
                }
            }

            //这种类型 旧类型，仅支持单语种
            MessageEntity messageEntity = warnMessageItem.MessageEntity as MessageEntity;
            if (messageEntity != null)
            {
                string content2 = messageEntity.Content;
                if (!string.IsNullOrWhiteSpace(content2))
                {
                    content2 = content2.Replace(veriableKey, veriableValue.ToString());
                    messageEntity.Content = content2;
                }
            }
        }



        /// <summary>
        /// Edits localeValue in place and returns nothing; a blank oldValue does nothing, and a
        /// null or whitespace newValue removes the key instead of inserting spaces.
        /// </summary>
        public static void ReplaceLocaleValue(LocaleValue localeValue, string oldValue, string newValue)
        {
            bool needReplace = false;
            if (string.IsNullOrWhiteSpace(oldValue))
            {
                return;
            }
            if (string.IsNullOrWhiteSpace(newValue))
            {
                newValue = string.Empty;
            }
            // Changes are collected in a separate LocaleValue and written back after the loop, so
            // the collection being enumerated is not written to while it is read.
            LocaleValue copylocal = new LocaleValue();
            foreach (KeyValuePair<int, string> item in localeValue)
            {
                // Only languages whose text contains the key are copied and written back; other
                // languages keep their text untouched.
                if (item.Value.Contains(oldValue))
                {
                    needReplace = true;
                    copylocal[item.Key] = item.Value.Replace(oldValue, newValue);
                }
            }
            if (needReplace)
            {
                foreach (KeyValuePair<int, string> item in copylocal)
                {
                    localeValue[item.Key] = item.Value;
                }
            }
        }

        /// <summary>
        /// Same copy-then-write-back steps as the string overload, but the inserted text is looked
        /// up per language in newValue.
        /// </summary>
        public static void ReplaceLocaleValue(LocaleValue localeValue, string oldValue, LocaleValue newValue)
        {
            if (string.IsNullOrWhiteSpace(oldValue))
            {
                return;
            }
            if (newValue == null)
            {
                // A null newValue becomes an empty LocaleValue under the current culture's LCID,
                // or 2052 without a culture.
                newValue = new LocaleValue("", Thread.CurrentThread.CurrentCulture == null ? 2052 : Thread.CurrentThread.CurrentCulture.LCID);
            }
            bool needReplace = false;
            LocaleValue copylocal = new LocaleValue();
            foreach (KeyValuePair<int, string> item in localeValue)
            {
                if (item.Value.Contains(oldValue))
                {
                    needReplace = true;
                    // The value is taken for the same language being edited: with {2052:"Total
                    // {X}", 1033:"Sum {X}"} and newValue {2052:"a", 1033:"b"}, the results are
                    // "Total a" and "Sum b".
                    string value = newValue[item.Key];
                    copylocal[item.Key] = item.Value.Replace(oldValue, value);
                }
            }
            if (needReplace)
            {
                foreach (KeyValuePair<int, string> item in copylocal)
                {
                    localeValue[item.Key] = item.Value;
                }
            }
        }

        /// <summary>
        /// Appends "_Value" to the key: "F001" gives "F001_Value"; a null key gives "_Value",
        /// because string.Format writes null as empty text.
        /// </summary>
        public static string GetVeriableValueKeyString(string key)
        {
            return string.Format("{0}_Value", key);
        }

        /// <summary>
        /// Appends "_Code" in the same way: "F001" gives "F001_Code".
        /// </summary>
        public static string GetVeriableCodeKeyString(string key)
        {
            return string.Format("{0}_Code", key);
        }
        #endregion

        /// <summary>
        /// 返回对应的汇总方式的数值
        /// 1：求和，2：记录数，3：最大值，4：最小值，5：平均值
        /// </summary>
        /// <param name="totalSet"></param>
        /// <returns></returns>
        public static int GetSumType(string totalSet)
        {
            int sumType = 1;
            // The match ignores case through ToUpperInvariant, so "avg" gives 5; any other name,
            // including empty text, falls back to 1 like SUM, and a null totalSet throws
            // NullReferenceException.
            switch (totalSet.ToUpperInvariant())
            {
                case "SUM":
                    sumType = 1;
                    break;
                case "COUNT":
                    sumType = 2;
                    break;
                case "MAX":
                    sumType = 3;
                    break;
                case "MIN":
                    sumType = 4;
                    break;
                case "AVG":
                    sumType = 5;
                    break;
                default:
                    sumType = 1;
                    break;
            }

            return sumType;
        }

        /// <summary>
        /// 判断是否是小数型字段，用于多语言千位分隔符格式化
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        public static bool IsDecimalField(Field field)
        {
            // True only for element types 2, 3, 20, 21 and 22; a null field throws
            // NullReferenceException when ElementType is read.
            bool res = false;
            if (field.ElementType == 2 || field.ElementType == 3)
            {
                res = true;
            }
            if (field.ElementType == 20 || field.ElementType == 21 || field.ElementType == 22)
            {
                res = true;
            }
            return res;
        }

        #region 返回千分位格式化后的字符串
        /// <summary>
        /// 返回千分位格式化后的字符串
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static string FormatNumInThousands(string number)
        {
            if (string.IsNullOrWhiteSpace(number))
            {
                return number;
            }

            // Only unsigned digit strings with an optional fraction pass; a sign, exponent,
            // existing commas or surrounding spaces make the input come back unchanged.
            if (!Regex.IsMatch(number, @"^\d+(\.\d+)?$"))
            {
                return number;
            }

            // The regex puts at least one digit before any '.', so IndexOf is above zero whenever
            // a point exists, and length ends up as the count of integer digits.
            int length = number.IndexOf(".") > 0 ? number.IndexOf(".") : number.Length;

            length = length - 3;
            // Commas go in from right to left, so each insert leaves earlier positions unchanged:
            // "1234567.89" has length 7, commas go in at 4 and then 1, giving "1,234,567.89";
            // "123" starts at 0 and gets none.
            for (; length > 0; length = length - 3)
            {
                number = number.Insert(length, ",");
            }

            return number;
        }
        #endregion
    }
}
