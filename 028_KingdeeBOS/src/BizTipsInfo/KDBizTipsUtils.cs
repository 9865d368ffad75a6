/*
 * Provides static helpers for the business-tip code. They generate keys, read typed values from
 * JSON rows and DynamicObject rows with default handling, set properties with logging instead of
 * exceptions, cut strings to a length and cache the assembly version. GetPropertyValue is the
 * central reader: it picks a conversion by the default value of the requested type and uses
 * GetDyObjInt for numbers and enum-like types. IsTrueValue handles booleans. Most helpers catch
 * conversion errors and log them or return defaults, so callers get default values instead of
 * exceptions.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Reflection;

namespace Kingdee.BOS.BizTipsInfo
{
    public static class KDBizTipsUtils
    {
        #region 方法
        public static string GetGuidKey()
        {
            // Removes the hyphens from the GUID text, so keys are plain hexadecimal strings.
            return SequentialGuid.NewGuid().ToString().Replace("-", "");
        }

        /// <summary>
        /// Only int and long are converted, and any other T returns default(T). def is used only
        /// when the key is missing or reading it throws. A value that exists but cannot be parsed
        /// becomes 0, because TryParse sets its output to 0. For example, "abc" gives 0, while a
        /// missing key with def "5" gives 5.
        /// </summary>
        public static T GetDyObjInt<T>(JSONObject dataRow, string key, string def = "")
        {
            T result = default(T);

            string strFID = def;

            try
            {
                strFID = dataRow[key] == null ? def : dataRow[key].ToString();
            }
            catch (Exception)
            {
                strFID = def;
            }

            try
            {
                if (typeof(T) == typeof(int))
                {
                    int intFID = 0;
                    int.TryParse(strFID, out intFID);
                    result = (T)(object)intFID;
                }
                else if (typeof(T) == typeof(long))
                {
                    long longFID = 0;
                    long.TryParse(strFID, out longFID);
                    result = (T)(object)longFID;
                }
            }
            catch (Exception)
            {
                result = default(T);
            }

            return result;
        }

        /// <summary>
        /// Same conversion as the JSONObject overload, but with no try blocks, so errors from the
        /// indexer reach the caller.
        /// </summary>
        public static T GetDyObjInt<T>(DynamicObject dataRow, string key, string def = "")
        {
            T result = default(T);

            string strFID = dataRow[key] == null ? def : dataRow[key].ToString();

            if (typeof(T) == typeof(int))
            {
                int intFID = 0;
                int.TryParse(strFID, out intFID);
                result = (T)(object)intFID;
            }
            else if (typeof(T) == typeof(long))
            {
                long longFID = 0;
                long.TryParse(strFID, out longFID);
                result = (T)(object)longFID;
            }

            return result;
        }

        /// <summary>
        /// Only true, the string "1", or an object whose ToString() is "1" (such as the int 1)
        /// count as true. So "true" and null both give false.
        /// </summary>
        public static bool IsTrueValue(object obj)
        {
            bool isTrue = false;

            if (obj is bool)
            {
                isTrue = (bool)obj;
            }
            else if (obj is string)
            {
                isTrue = "1" == (string)obj;
            }
            else if (obj != null)
            {
                isTrue = "1" == obj.ToString();
            }

            return isTrue;
        }

        /// <summary>
        /// The cast is an unboxing cast, so value must already be exactly T. For example, a boxed
        /// long with T = int fails. Failures are logged, and the row is left unchanged.
        /// </summary>
        public static void SetPropertyValue<T>(DynamicObject dataRow, string propertyName, object value)
        {
            try
            {
                dataRow[propertyName] = (T)value;
            }
            catch (Exception ex)
            {
                Logger.Error("BOS", string.Format("Failure to set the [{0}] as [{1}] !", propertyName, value), ex);
            }
        }

        /// <summary>
        /// The branch is chosen by testing default(T). Numeric and enum-like types pass def through
        /// as a string, and bool ignores def. If any branch throws, the method returns default(T),
        /// not def.
        /// </summary>
        public static T GetPropertyValue<T>(DynamicObject dataRow, string propName, T def)
        {
            T result = default(T);

            try
            {
                if (result is LocaleValue)
                {
                    result = (T)dataRow[propName];
                }
                else if (result is int)
                {
                    result = GetDyObjInt<T>(dataRow, propName, def.ToString());
                }
                else if (result is long)
                {
                    result = GetDyObjInt<T>(dataRow, propName, def.ToString());
                }
                else if (result is KDMesType || result is KDMesButtons || result is KDROUType || result is KDBizTipsExtendType)
                {
                    // Enum-like values are read as int and then unboxed into T.
                    result = (T)(object)GetDyObjInt<int>(dataRow, propName, ((int)(object)def).ToString());
                }
                else if (result is bool)
                {
                    result = (T)(object)IsTrueValue(dataRow[propName]);
                }
                else
                {
                    result = (T)dataRow[propName];
                }
            }
            catch (Exception ex)
            {
                Logger.Error("BOS", string.Format("Failure to get the [{0}] value!", propName), ex);
            }

            return result;
        }

        /// <summary>
        /// Null or whitespace-only input gives "". Longer strings are cut to limit characters, so
        /// ("abcdef", 3) gives "abc". A negative limit makes Substring throw.
        /// </summary>
        public static string LimitTrimStr(string str, int limit)
        {
            if (!string.IsNullOrWhiteSpace(str))
            {
                if (str.Length <= limit)
                {
                    return str;
                }
                else
                {
                    return str.Substring(0, limit);
                }
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Cache for GetAsmVersion. It stays empty until a non-blank result has been stored.
        /// </summary>
        static string G_AsmVer = "";

        public static string GetAsmVersion(string defVer = "")
        {
            string result = defVer;

            if (string.IsNullOrWhiteSpace(G_AsmVer))
            {
                try
                {
                    result = typeof(KDBizTipsInfos).Assembly?.GetName()?.Version?.ToString();
                    if (string.IsNullOrWhiteSpace(result))
                    {
                        result = defVer;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("BOS", "Kingdee.BOS.BizTipsInfo.__.GetAsmVersion(?)", ex);
                    result = defVer;
                }
                finally
                {
                    // Whatever was resolved, including defVer, is cached. After the first
                    // non-blank result, later defVer arguments are ignored. If the result is
                    // blank, the lookup is repeated on the next call.
                    G_AsmVer = result;
                }
            }
            else
            {
                result = G_AsmVer;
            }

            return result;
        }
        #endregion
    }
}
