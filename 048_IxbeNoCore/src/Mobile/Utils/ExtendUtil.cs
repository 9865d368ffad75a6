/*
 * Gathers extension and static helpers for mobile form code: collection tests, case-insensitive
 * lookups in dictionaries built from parsed JSON, tolerant type conversion, and reads of
 * DynamicObject properties. It also joins filter strings, formats dates and numbers, does XML
 * round trips, and wraps message display and form opening on an IDynamicFormView. GetPropertyValue
 * and GetChildPropertyValue pass values to TryPareValue, which turns every conversion failure into
 * the caller's default instead of throwing. The dictionary getters scan keys with EqualsIgnoreCase
 * and use the first match in the dictionary's enumeration order. No state is shared; every method
 * works only on its arguments.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace IxbeNo.Core.Mobile.Utils
{
    public static class ExtendUtil
    {
        #region Linq和集合相关
        /// <summary>
        /// 判断指定的集合是否包含了给定的集合
        /// </summary>
        /// <typeparam name="T">集合对象类型</typeparam>
        /// <param name="bigArr">主集合</param>
        /// <param name="smallArr">次级集合</param>
        /// <returns></returns>
        public static bool isContainAll<T>(this IEnumerable<T> bigArr,IEnumerable<T> smallArr)
        {
            // Each element of smallArr needs an Equals match somewhere in bigArr. Duplicates are
            // not counted, so {1,1} is contained in {1}, and an empty smallArr gives true. Cost is
            // the length of smallArr times the length of bigArr, and a null element reached in
            // bigArr throws when Equals is called on it.
            return smallArr.All(x => bigArr.Any(g => g.Equals(x)));
        }
        /// <summary>
        /// 获取集合的查询值，如果传进来的集合是动态对象集合，那么会同步进行移除
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="findPredicate"></param>
        /// <param name="isRemove">是否移除集合中的查询到对象，该字段仅支持动态对象集合，如果非动态对象集合，设置为true会出错</param>
        /// <returns></returns>
        public static ICollection<T> ExtendSelect<T>(this ICollection<T> list,Func<T,bool> findPredicate,bool isRemove)
        {
            // ToList materializes the matches first, so removing from list below does not modify a
            // collection that is still being enumerated.
            var resultList = list.Where(findPredicate).ToList();
            if (isRemove)
            {
                // Removal uses the collection's own Remove, so a read-only collection such as an
                // array throws NotSupportedException. The method returns the separate list of
                // matches, not the original collection.
                resultList.ForEach(x => list.Remove(x));
            }
            return resultList;
        }
        #endregion

        #region 字符串相关扩展方法 
        /// <summary>
        /// 对字符串进行Html的换行符组装
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string ToHTMLString(this string str)
        {
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(str))
            {
                // Trimming before the replacements means leading and trailing line breaks are
                // dropped rather than turned into <br>.
                str = str.Trim();

                // "\r\n" must be replaced before "\n", or each Windows line break would leave a
                // "\r" in front of its <br>. For example, "a\r\nb\n" trims to "a\r\nb" and becomes
                // "a<br>b".
                str = str.Replace("\r\n", "<br>");//回车(windows下常用的回车换行方式)
                str = str.Replace("\n", "<br>");//回车
            }
            else
            {
                // Null, empty and whitespace-only input all yield an empty string, never null.
                str = string.Empty;
            }
            return str;
        }
        /// <summary>
        /// 该方法用于解决中文乱码问题
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string ToUTF8String(this string str)
        {
            if(str != null)
            {
                // Encodes to UTF-8 and decodes back; an unpaired surrogate comes back as U+FFFD.
                // Null gives an empty string.
                return Encoding.UTF8.GetString(Encoding.UTF8.GetBytes(str));
            }
            return string.Empty;
        }
        /// <summary>
        /// 从字典中获取多语言字段
        /// </summary>
        /// <param name="dic"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static object GetMutilLngValue(this Dictionary<string, object> dic,string key)
        {
            foreach(var objKey in dic.Keys)
            {
                // Only the first key that matches ignoring case is used, because the loop returns
                // from inside; later matching keys are ignored.
                if (objKey.EqualsIgnoreCase(key))
                {
                    LocaleValue lv = new LocaleValue();
                    JSONArray languageArray = dic[objKey] as JSONArray;
                    // A value that is not a JSONArray, such as null or a plain string, gives null.
                    if(languageArray is null)
                    {
                        return null;
                    }
                    foreach(JSONObject item in languageArray)
                    {
                        // Each element must be a JSONObject with an integer-convertible "Key" and
                        // a "Value". A non-numeric Key makes Convert.ToInt32 throw, and the
                        // foreach cast throws for elements of other types.
                        lv.Add(new KeyValuePair<int, string>(Convert.ToInt32(item["Key"]),Convert.ToString(item["Value"])));
                    }
                    // LocaleValue picks the text for the current culture from the pairs just
                    // added.
                    return lv.ToString(CultureInfo.CurrentCulture);
                }
            }
            return null;
        }

        public static string GetStringIgnoreCase(this Dictionary<string, object> dic, string key)
        {
            foreach (var objKey in dic.Keys)
            {
                if (objKey.EqualsIgnoreCase(key))
                {
                    // Convert.ToString turns a null value into an empty string, so callers cannot
                    // tell a missing key from a null value.
                    return Convert.ToString(dic[objKey]);
                }
            }
            return string.Empty;
        }

        public static JSONArray GetJsonArray(this Dictionary<string, object> dic, string key)
        {
            foreach (var item in dic.Keys)
            {
                if (item.EqualsIgnoreCase(key))
                {
                    // The value is turned into text and reparsed, so it may be JSON text or any
                    // object whose string form is a JSON array. A missing key returns null.
                    return JSONArray.Parse(Convert.ToString(dic[item]));
                }
            }
            return null;
        }

        public static object GetJsonValue(this Dictionary<string, object> dic, string key)
        {
            foreach (var obj in dic.Keys)
            {
                if (obj.EqualsIgnoreCase(key))
                {
                    // Returns the stored object as is, so a null result can mean either a missing
                    // key or a stored null.
                    return dic[obj];
                }
            }
            return null;
        }

        /// <summary>
        /// 返回一个默认值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dic"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static T GetJsonValue<T>(this Dictionary<string, object> dic, string key,T defValue = default(T))
        {
            try
            {
                foreach (var obj in dic.Keys)
                {
                    if (obj.EqualsIgnoreCase(key))
                    {
                        // Convert.ChangeType needs an IConvertible value. Each of these ends in
                        // the catch and returns defValue: a null value for a non-nullable value
                        // type T, an unconvertible value, or a non-null value with a Nullable T
                        // (which this overload does not unwrap, unlike TryPareValue).
                        return (T)Convert.ChangeType(dic[obj], typeof(T));
                    }
                }
                return defValue;
            }
            catch
            {
                return defValue;
            }
        }

        public static DateTime? GetJsonDateTime(this Dictionary<string, object> dic, string key)
        {
            foreach (var obj in dic.Keys)
            {
                if (obj.EqualsIgnoreCase(key))
                {
                    string dateTimeStr = Convert.ToString(dic[obj]);
                    // TryParse uses the current culture, so "06/01/2021" can parse to different
                    // dates on different hosts. Unparsable text, a null value and a missing key
                    // all give null.
                    if(DateTime.TryParse(dateTimeStr,out DateTime dateTime))
                    {
                        return dateTime;
                    }
                    return null;
                }
            }
            return null;
        }



        /// <summary>
        /// 解析一个值，如果解析失败，返回默认值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="o"></param>
        /// <returns></returns>
        public static T TryPareValue<T>(this object o,T defaultValue = default(T))
        {
            Type oType = typeof(T);
            try
            {
                // The checks run in a fixed order: null, generic types, enums, IConvertible, exact
                // type, then string. The first branch that applies decides the result.
                if (o is null)
                {
                    return defaultValue;
                }
                Type o1Type;
                //获取实际类型名称
                if (oType.IsGenericType)
                {
                    o1Type = typeof(T).GetGenericTypeDefinition();
                    if (o1Type == typeof(Nullable<>))
                    {
                        // For a Nullable T, the value is converted to the underlying type and the
                        // boxed result is unboxed to T. For example, "12" with T = int? gives 12,
                        // while "abc" throws FormatException and returns defaultValue.
                        return (T)Convert.ChangeType(o, Nullable.GetUnderlyingType(oType));
                    }
                    // Other generic types go through ChangeType, which returns o unchanged when it
                    // already has exactly that type and otherwise throws unless o is IConvertible.
                    return (T)Convert.ChangeType(o, oType);
                }
                if (typeof(System.Enum).IsAssignableFrom(oType))
                {
                    // Enums are parsed from the string form of o, so both a member name and a
                    // numeric value such as 2 work. Name matching is case-sensitive.
                    return (T)Enum.Parse(typeof(T), Convert.ToString(o));
                }
                if (o is IConvertible)
                {
                    // Any IConvertible o, such as a string, number or DateTime, is handled here.
                    // That is why the string branch below is reached only for values that are not
                    // IConvertible.
                    return (T)Convert.ChangeType(o, typeof(T));
                }
                if (o.GetType() == oType)
                {
                    // Catches non-convertible values whose runtime type is exactly T, such as a
                    // DynamicObject read as DynamicObject. An instance of a subclass fails this
                    // test and falls through.
                    return (T)o;
                }
                if(typeof(string) == oType)
                {
                    object retString = Convert.ToString(o);
                    return (T)retString;
                }
                // No branch applied, so the caller's default is returned rather than throwing.
                return defaultValue;
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// 获取动态对象的属性值（属性不存在时，返回一个默认值）
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="entity"></param>
        /// <param name="propName"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static T GetPropertyValue<T>(this DynamicObject entity,string propName,T defaultValue = default(T))
        {
            // A null entity, or a property name absent from the type's metadata, returns
            // defaultValue without touching the value.
            if(entity is null || !entity.DynamicObjectType.Properties.ContainsKey(propName))
            {
                return defaultValue;
            }
            // A stored null also yields defaultValue, because TryPareValue returns the default for
            // null.
            return entity[propName].TryPareValue(defaultValue);
        }

        /// <summary>
        /// 获取分录对象的值（分录或者该值不存在时），现在不支持带路径的字段，还是拆开来写吧
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="entry"></param>
        /// <param name="propName"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static T GetChildPropertyValue<T>(this DynamicObject entry,string propName,string childPropName,T defaultValue = default(T))
        {
            if (entry is null || !entry.DynamicObjectType.Properties.ContainsKey(propName))
            {
                return defaultValue;
            }
            // The parent value is read as DynamicObject through the same conversion. A null value,
            // or one that is not a DynamicObject, gives null here and leads to defaultValue below.
            var entityItem = entry.GetPropertyValue<DynamicObject>(propName,null);
            // Only one level is supported: propName must hold a DynamicObject, and childPropName
            // is read from it.
            if(!(entityItem is null) && entityItem.DynamicObjectType.Properties.ContainsKey(childPropName))
            {
                return entityItem.GetPropertyValue(childPropName, defaultValue);
            }
            return defaultValue;
        }

        public static string JoinQueryFilter(string linkSymbol = "AND",params string[] filter)
        {
            string curFilter = string.Empty;
            // Empty items are skipped and the rest are folded pairwise, which nests parentheses:
            // "A", "B", "C" give "((A) AND (B)) AND (C)". The first positional argument is the
            // link symbol, not a filter.
            foreach (var item in filter)
            {
                if (!StringUtils.IsEmpty(item))
                {
                    curFilter = JoinQueryFilter(curFilter, item, linkSymbol);
                }
            }
            return curFilter;
        }

        public static string JoinQueryFilter(string firstFilter,string secondFilter,string linkSymbol = "AND")
        {
            // An empty second filter leaves the first unchanged, even when the first is empty too.
            if (StringUtils.IsEmpty(secondFilter))
            {
                return firstFilter;
            }
            if (StringUtils.IsEmpty(firstFilter))
            {
                // With no first filter, the second is returned without parentheses.
                firstFilter = secondFilter;
            }
            else
            {
                // Both sides are parenthesised so an OR inside either one cannot bind across the
                // link. For example, ("F1 = 1", "F2 = 2 OR F3 = 3") gives "(F1 = 1) AND (F2 = 2 OR
                // F3 = 3)".
                firstFilter = $"({firstFilter}) {linkSymbol} ({secondFilter})";
            }
            return firstFilter;
        }

        /// <summary>
        /// 对时间类型的字符串进行指定分隔符的格式化，分隔符默认“/”变成“2021/01/06”
        /// </summary>
        /// <param name="dtString"></param>
        /// <param name="formatChar">格式化符</param>
        /// <param name="longTime">是否需要显示时间，如果为true,则显示到秒</param>
        /// <returns></returns>
        public static string FormatDateTimeString(this string dtString,string formatChar,bool longTime = false)
        {
            // Convert.ToDateTime parses with the current culture and throws FormatException on
            // text it cannot read. A null string yields DateTime.MinValue.
            DateTime date = Convert.ToDateTime(dtString);
            // formatChar becomes part of a custom format string. So "/" is replaced by the current
            // culture's date separator, and letters such as 'd' or 'y' would be read as format
            // specifiers.
            string resultDateString = "yyyy" + formatChar + "MM" + formatChar + "dd";
            string resultLongTimeString = "HH:mm:ss";
            if (longTime)
            {
                // With longTime the time is appended on a 24-hour clock. For example, 2021-01-06
                // 08:05 becomes "2021/01/06 08:05:00" in a culture whose date separator is "/".
                return date.ToString(resultDateString +" "+ resultLongTimeString);
            }
            return date.ToString(resultDateString);
        }

        public static T XmlDeserialize<T>(string s, Encoding encoding)
        {
            // A missing or malformed document makes Deserialize throw InvalidOperationException.
            var xmlSerializer = new XmlSerializer(typeof(T));
            using (MemoryStream mStrm = new MemoryStream(encoding.GetBytes(s)))
            {
                using (var sr = new StreamReader(mStrm, encoding))
                {
                    return (T)xmlSerializer.Deserialize(sr);
                }
            }
        }

        public static string XMLSerialize<T>(object o, Encoding encoding)
        {
            MemoryStream ms = new MemoryStream();
            StreamWriter streamWriter = new StreamWriter(ms, encoding);
            // Serialization uses T, not the runtime type of o, so an o that XmlSerializer cannot
            // write as T makes Serialize throw InvalidOperationException.
            var xmlSerializer = new XmlSerializer(typeof(T));
            xmlSerializer.Serialize(streamWriter, o);
            // GetBuffer returns the whole internal buffer, including unused capacity filled with
            // zero bytes. Those bytes decode to "\0" characters, which the final Replace removes.
            string s = encoding.GetString(ms.GetBuffer());
            ms.Close();
            streamWriter.Close();
            return s.Replace("\0", "");
        }

        /// <summary>
        /// 获取内部异常信息
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        public static string GetInnerExceptionMessage(this Exception ex)
        {
            if(ex == null)
            {
                return string.Empty;
            }
            // Follows InnerException down to the deepest exception and returns only its message;
            // messages of the outer exceptions are dropped.
            Exception innerEx = ex;
            while (!(innerEx.InnerException is null))
            {
                innerEx = innerEx.InnerException;
            }
            return innerEx.Message;
        }

        public static string ToMoney(this decimal value, IFormatProvider provider)
        {
            // "C" formats as currency using the provider's symbol, decimal count and group
            // separator.
            return value.ToString("C", provider);
        }

        public static void ShowMobMessage(this IDynamicFormView view,string msg,Action<MessageBoxResult> msgAction = null,bool isError = true)
        {
            // Errors go through ShowErrMessage. Otherwise an informational box gets OK/Cancel
            // buttons when a callback is supplied, so the chosen MessageBoxResult reaches it, and
            // a single OK button when there is no callback.
            if (isError)
            {
                if(!(msgAction is null))
                {
                    view.ShowErrMessage(msg, msgAction);
                }
                else
                {
                    view.ShowErrMessage(msg);
                }
            }
            else
            {
                if (!(msgAction is null))
                {
                    // The title text is loaded through ResManager, so it follows the user's
                    // language.
                    view.ShowMessage(msg, MessageBoxOptions.OKCancel,msgAction,ResManager.LoadKDString("星衡提示", "002405030021151", 
                        SubSystemType.BOS, new object[0]));
                }
                else
                {
                    view.ShowMessage(msg,MessageBoxOptions.OK,ResManager.LoadKDString("星衡提示", "002405030021151",
                        SubSystemType.BOS, new object[0]));
                }
            }
        }

        public static void ShowForm(this IDynamicFormView view,string formId,string pkValue = "",
            Dictionary<string,string> customParams = null,Dictionary<string,object> complexParams = null,
            Action<FormResult> action = null)
        {
            // The form opens in VIEW status with the current page as its parent, and pkValue is
            // passed through as the key even when empty.
            MobileShowParameter showParam = new MobileShowParameter
            {
                SyncCallBackAction = false,
                FormId = formId,
                ParentPageId = view.PageId,
                Status = OperationStatus.VIEW,
                PKey = pkValue
            };
            // Both parameter dictionaries are optional and are skipped when null or empty;
            // otherwise every entry is copied into the show parameter.
            if(!(customParams is null) && customParams.Count > 0)
            {
                foreach(KeyValuePair<string,string> item in customParams)
                {
                    showParam.CustomParams.Add( item.Key, item.Value);
                }
            }
            if(!(complexParams is null) && complexParams.Count > 0)
            {
                foreach(KeyValuePair<string,object> item in complexParams)
                {
                    showParam.CustomComplexParams.Add(item.Key, item.Value);
                }
            }
            // With a callback, the overload taking an action is used, so the FormResult is handed
            // to it.
            if (action is null)
            {
                view.ShowForm(showParam);
            }
            else
            {
                view.ShowForm(showParam, action);
            }
        }

        public static void ShowForm(this IDynamicFormView view, string formId, string pkValue = "",
            Dictionary<string,string> customParams = null, Dictionary<string, object> complexParams = null,
            Action<FormResult> action = null,ShowType showType = default(ShowType))
        { 
            // Same as the overload above except for ShowType. The nested initializer OpenStyle = {
            // ShowType = showType } sets the property on the existing OpenStyle object instead of
            // creating a new one, and default(ShowType) applies when none is given.
            MobileShowParameter showParam = new MobileShowParameter
            {
                SyncCallBackAction = false,
                FormId = formId,
                ParentPageId = view.PageId,
                Status = OperationStatus.VIEW,
                PKey = pkValue,
                OpenStyle = { ShowType = showType }
            };
            if (!(customParams is null) && customParams.Count > 0)
            {
                foreach (KeyValuePair<string, string> item in customParams)
                {
                    showParam.CustomParams.Add( item.Key, item.Value);
                }
            }
            if (!(complexParams is null) && complexParams.Count > 0)
            {
                foreach (KeyValuePair<string, object> item in complexParams)
                {
                    showParam.CustomComplexParams.Add(item.Key, item.Value);
                }
            }
            if (action is null)
            {
                view.ShowForm(showParam);
            }
            else
            {
                view.ShowForm(showParam, action);
            }
        }

        /// <summary>
        /// 数字金额千分位
        /// </summary>
        /// <param name="amount"></param>
        /// <returns></returns>
        public static string ToAmount(this decimal amount)
        {
            // N2 inserts group separators and rounds to two decimals under the current culture.
            // For example, 1234567.891 becomes "1,234,567.89" where the group separator is a
            // comma.
            return string.Format("{0:N2}", amount);
        }

        public static string ToPercentage(this decimal number)
        {
            // Multiplies by 100 before formatting: 0.1234 gives "12.34%" and 0.5 gives "50%".
            return ToRemain2Digit(number * 100) + "%";
        }

        public static string ToRemain2Digit(this decimal number)
        {
            // "0.##" keeps at most two decimals and drops trailing zeros: 3.10 gives "3.1", 1.236
            // gives "1.24" and 7.00 gives "7".
            return number.ToString("0.##");
        }

        public static string GetFirstPinYinLetter(this string targetString, string defaultStringIfNotMatch = "")
        {
            long num = 0L;

            // A null targetString throws at Length; an empty one returns the default.
            if(targetString.Length == 0)
            {
                return defaultStringIfNotMatch;
            }
            //获取参数字符串的第一个字符
            string targetChar = targetString.SubStr(0, 1);
            //转化为字节码对象
            byte[] data = Encoding.Default.GetBytes(targetChar);
            //若转化后的字节码长度为1，说明是ASC编码，直接返回
            if (data.Length == 1)
            {
                // A one-byte result is returned upper-cased, whatever letter, digit or symbol it
                // is.
                return targetChar.ToUpper();
            }
            else
            {
                int highByte = data[0];
                int lowByte = data[1];
                // A two-byte result is combined as high * 256 + low. For example, bytes 180 and 0
                // give 46080, which falls in the 45761 to 46317 range and returns "C".
                num = highByte * 256 + lowByte;
            }
            // The ranges are tested in ascending order and only the first two bytes of the first
            // character matter. I, U and V have no range, so they are never returned from this
            // table.
            if (num >= 45217L && num <= 45252L)
            {
                return "A";
            }
            if (num >= 45253L && num <= 45760L)
            {
                return "B";
            }
            if (num >= 45761L && num <= 46317L)
            {
                return "C";
            }
            if (num >= 46318L && num <= 46825L)
            {
                return "D";
            }
            if (num >= 46826L && num <= 47009L)
            {
                return "E";
            }
            if (num >= 47010L && num <= 47296L)
            {
                return "F";
            }
            if (num >= 47297L && num <= 47613L)
            {
                return "G";
            }
            if (num >= 47614L && num <= 48118L)
            {
                return "H";
            }
            if (num >= 48119L && num <= 49061L)
            {
                return "J";
            }
            if (num >= 49062L && num <= 49323L)
            {
                return "K";
            }
            if (num >= 49324L && num <= 49895L)
            {
                return "L";
            }
            if (num >= 49896L && num <= 50370L)
            {
                return "M";
            }
            if (num >= 50371L && num <= 50613L)
            {
                return "N";
            }
            if (num >= 50614L && num <= 50621L)
            {
                return "O";
            }
            if (num >= 50622L && num <= 50905L)
            {
                return "P";
            }
            if (num >= 50906L && num <= 51386L)
            {
                return "Q";
            }
            if (num >= 51387L && num <= 51445L)
            {
                return "R";
            }
            if (num >= 51446L && num <= 52217L)
            {
                return "S";
            }
            if (num >= 52218L && num <= 52697L)
            {
                return "T";
            }
            if (num >= 52698L && num <= 52979L)
            {
                return "W";
            }
            if (num >= 52980L && num <= 53640L)
            {
                return "X";
            }
            if (num >= 53689L && num <= 54480L)
            {
                return "Y";
            }
            if (num >= 54481L && num <= 55289L)
            {
                return "Z";
            }
            // A value inside no range returns defaultStringIfNotMatch.
            return defaultStringIfNotMatch;
        }
        #endregion
    }
}
