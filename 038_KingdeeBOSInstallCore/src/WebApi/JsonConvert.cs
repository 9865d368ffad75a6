/*
 * Converts objects to JSON text and reads JSON text back into typed objects without a full parser.
 * Serialization hands most work to Newtonsoft.Json, apart from List<T>, which it writes element by
 * element. Deserialization parses simple target types directly; for other types it creates an
 * instance and fills its writable properties by scanning the text. Nested objects and lists are
 * found by name, cut out by bracket counting in GetEndChar, and recursed into through
 * DeserializeObject and DeList, while other properties are matched by a regular expression and
 * converted in SetValue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;


namespace Kingdee.BOS.Install.Core.WebApi
{
    /// <summary>
    /// All members are static and the class holds no state, so calls need no particular order.
    /// </summary>
    public class JsonConvert
    {
        /// <summary>
        /// 序列化
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string SerializeObject(object obj)
        {
            // A null object is written as the literal null, which DeserializeObject maps back to
            // null for string targets.
            if (obj == null)
            {
                return "null";
            }
            //如果是基本类型协序列化
            if (obj.GetType().IsSubclassOf(typeof(Newtonsoft.Json.Linq.JValue)))
            {
                return new Newtonsoft.Json.Linq.JValue(obj).ToString();
            }
            // Only List<T> is recognised, by its type name. Each element is written as a single
            // value.
            if (obj.GetType().Name == "List`1")
            {
                // Elements go through SerializeObject recursively, so nested lists are written the
                // same way.
                var sb = new StringBuilder("[");

                foreach (var child in obj as IEnumerable)
                {
                    // The buffer holds only "[" before the first element, so a length above 1
                    // means a separator is needed; for elements 1 and 2 the result is [1,2].
                    if (sb.Length > 1)
                    {
                        sb.Append(",");
                    }

                    sb.Append(SerializeObject(child));
                }

                sb.Append("]");

                return sb.ToString();
            }
            // Plain values are written as the text DeserializeObject reads back; objects and arrays as JSON.
            return obj is IConvertible ? new Newtonsoft.Json.Linq.JValue(obj).ToString() : Newtonsoft.Json.JsonConvert.SerializeObject(obj);
        }

        public static object DeserializeObject(string json, Type type)
        {
            // Empty input yields a default: the zero value for value types (0 for int), the input
            // itself for string, and null for other reference types.
            if (string.IsNullOrEmpty(json))
            {
                if (type.IsValueType)
                {
                    return Activator.CreateInstance(type);
                }
                if (type.Equals(typeof(string))) 
                {
                    return json;
                }
                        
                return null;
            }
            if (type == typeof(string))
            {
                // The literal null written by SerializeObject becomes null; any other text is
                // returned as is, so a quoted value keeps its quotes.
                if (json == "null") 
                {
                    return null;
                }
                return json;
            }
            if (type.IsEnum)
            {
                // Enum names are matched ignoring case; text naming no member makes Enum.Parse
                // throw.
                return Enum.Parse(type, json, true);
            }
            // Each of these primitive parsers throws on text it cannot read.
            if (type == typeof(int))
            {
                return int.Parse(json);
            }
            if (type == typeof(byte))
            {
                return byte.Parse(json);
            }
            if (type == typeof(long))
            {
                return long.Parse(json);
            }
            if (type == typeof(DateTime))
            {
                return DateTime.Parse(json);
            }
            if (type == typeof(decimal))
            {
                return decimal.Parse(json);
            }
            if (type == typeof(bool))
            {
                return bool.Parse(json);
            }

            // Other types need a public parameterless constructor; the new instance's properties
            // are then filled from the text.
            return DeserializeObject(Activator.CreateInstance(type), type, json);
        }

        /// <summary>
        /// The untyped result is cast, so T must be compatible with type or the cast throws.
        /// </summary>
        public static T DeserializeObject<T>(string json, Type type)
        {
            return (T)DeserializeObject(json, type);
        }

        /// <summary>
        /// Fills obj in place and returns it; properties not found in the text keep the values the
        /// constructor gave them.
        /// </summary>
        private static object DeserializeObject(object obj, Type type, string json)
        {
            foreach (var p in type.GetProperties().Where(p => p.CanWrite))
            {
                // Class-typed properties other than string are treated as nested objects or lists;
                // all others, value types included, go to the regular-expression branch.
                if (p.PropertyType.IsClass && p.PropertyType.Name != "String")
                {
                    // The name is searched with double quotes first, then single quotes; the first
                    // occurrence anywhere in the text is used.
                    int index = json.IndexOf("\"" + p.Name + "\":");

                    if (index < 0)
                    {
                        index = json.IndexOf("'" + p.Name + "':");
                    }
                    if (index > -1)
                    {

                        // Skips the two quotes, the name and the colon. For "Items":[ at index 0,
                        // start is 8, the '['. The value must start right after the colon with {
                        // or [; any other value, such as null, leaves the property unchanged.
                        int start = index + 3 + p.Name.Length;

                        string leftChar = json.Substring(start, 1);
                        string rightChar = ConvertRightChar(leftChar);
                        // end is the index of the balancing bracket, and val spans opening to
                        // closing bracket inclusive; for {"A":1} starting at 0, end is 6.
                        int end = GetEndChar(leftChar, rightChar, json, start);
                        string val = rightChar == null ? null : json.Substring(start, end + 1 - start);
                        if (!string.IsNullOrWhiteSpace(val))
                        {
                            if (leftChar == "{")
                            {
                                var o = Activator.CreateInstance(p.PropertyType);
                                DeserializeObject(o, p.PropertyType, val);
                                p.SetValue(obj, o, null);
                            }
                            else
                            {
                                // A generic list property is filled using its first type argument
                                // as the element type; the property type must be creatable and
                                // implement IList.
                                var list = Activator.CreateInstance(p.PropertyType) as IList;

                                // Strips the outer brackets: [{"A":1}] becomes {"A":1}.
                                string list_val = val.TrimStart(leftChar.ToArray()).TrimEnd(rightChar.ToArray());
                                if (!string.IsNullOrWhiteSpace(list_val))
                                {
                                    if (p.PropertyType.IsGenericType)
                                    {
                                        DeList(list, p.PropertyType.GetGenericArguments()[0], list_val);
                                        p.SetValue(obj, list, null);
                                    }
                                }
                            }
                        }

                    }
                }
                else
                {
                    // Captures the shortest text after the quoted name and colon, up to the next
                    // comma or closing brace. For {"Id":5,"Name":"x"}, Id gives 5 and Name gives
                    // "x" before quotes are trimmed.
                    var pmatch = System.Text.RegularExpressions.Regex.Match(json, "[\\\"|\\']" + p.Name + "[\\\"|\\']\\:(?<val>.*?)[\\,|\\}]");
                    if (pmatch.Success)
                    {
                        // Surrounding double quotes, then single quotes, are trimmed before
                        // conversion.
                        SetValue(obj, p, pmatch.Groups["val"].Value.Trim('"').Trim('\''));
                    }
                }
            }
            return obj;
        }

        /// <summary>
        /// Reads one element from the front of netJson, adds it, and recurses on the rest after a
        /// comma; for {"A":1},{"A":2} it adds the first element, then recurses on {"A":2}.
        /// </summary>
        private static void DeList(IList list, Type type, string netJson)
        {
            if (string.IsNullOrWhiteSpace(netJson))
            {
                return;
            }
            var leftChar = netJson.Substring(0, 1);
            var rightChar = ConvertRightChar(leftChar);
            var endIndex = GetEndChar(leftChar, rightChar, netJson, 0);
            var subStr = netJson.Substring(0, endIndex + 1);
            var obj = Activator.CreateInstance(type);
            DeserializeObject(obj, type, subStr);
            list.Add(obj);
            // A comma right after the closing bracket means another element follows; skipping the
            // bracket and the comma gives the next element's text.
            if (netJson.Length > endIndex + 1 && netJson.Substring(endIndex + 1, 1) == ",")
            {
                DeList(list, type, netJson.Substring(endIndex + 2));
            }
        }
        /// <summary>
        /// Any other opening character gives null, and DeserializeObject then leaves the property
        /// unchanged.
        /// </summary>
        private static string ConvertRightChar(string leftChar)
        {
            if (leftChar == "{")
            {
                return "}";
            }
            if (leftChar == "[")
            {
                return "]";
            }
            return null;
        }

        /// <summary>
        /// Scans from startIndex for the closing character that balances the opening one there,
        /// counting nested openings; for [[1],[2]] from 0 it returns 8, and -1 if nothing balances.
        /// </summary>
        private static int GetEndChar(string leftChar, string rightChar, string json, int startIndex)
        {

            int leftCount = 0;
            for (int i = startIndex; i < json.Length; i++)
            {
                if (json.Substring(i, 1) == rightChar)
                {
                    if (leftCount == 0)
                    {
                        return i;
                    }
                    else
                    {
                        leftCount--;
                    }
                }

                // The opening character at startIndex itself is not counted, so a count of zero at
                // a closing character marks the match.
                if (json.Substring(i, 1) == leftChar && i > startIndex)
                {
                    leftCount++;
                }
            }
            return -1;

        }

        /// <summary>
        /// Only string, DateTime, Int16, Int32 and Int64 properties are set, chosen by type name;
        /// properties of any other type keep their value.
        /// </summary>
        private static void SetValue(object obj, PropertyInfo p, string val)
        {
            if (val == null)
            {
                return;
            }
            switch (p.PropertyType.Name)
            {
                case "String":
                    // The literal null clears a string property instead of storing the word.
                    if (val == "null")
                    {
                        p.SetValue(obj, null, null);
                        return;
                    }
                    p.SetValue(obj, val, null);
                    break;
                case "DateTime":
                    // Dates must be in the Date(milliseconds+ form read by ConvertJsonToDateTime;
                    // other text throws ArgumentException.
                    p.SetValue(obj, ConvertJsonToDateTime(val), null);
                    break;
                case "Int16":
                    p.SetValue(obj, Int16.Parse(val), null);
                    break;
                case "Int32":
                    p.SetValue(obj, int.Parse(val), null);
                    break;
                case "Int64":
                    p.SetValue(obj, Int64.Parse(val), null);
                    break;

                default:
                    break;
            }


        }

        /// <summary>
        /// Counts milliseconds since 1970-01-01, rounded to a whole number, and appends a fixed
        /// +0800; 1970-01-02 gives 86400000, and dt is not shifted between time zones.
        /// </summary>
        internal static string ConvertDateTimeToJson(DateTime dt)
        {
            var ticks = dt.Subtract(DateTime.Parse("1970-01-01")).TotalMilliseconds.ToString("0");
            return string.Format("//Data({0}+0800)//", ticks);

        }

        internal static DateTime ConvertJsonToDateTime(string json)
        {
            // Takes the digits between Date( and +; for Date(86400000+0800) the result is
            // 1970-01-02 00:00, with the offset ignored.
            var match = System.Text.RegularExpressions.Regex.Match(json, @"Date\((?<val>[\d]+)\+");
            if (match.Success)
            {
                return DateTime.Parse("1970-01-01").AddMilliseconds(long.Parse(match.Groups["val"].Value));
            }
            throw new ArgumentException(json + " is not json date!");
        }



    }
}
