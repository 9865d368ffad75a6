/*
 * Converts setting values to and from their stored string form. Booleans are written as "1" or "0"
 * and read back as true only for "1"; strings pass through unchanged; other types go through
 * Convert.ChangeType. SettingValueConvertorUtils wraps one shared converter, turns empty input
 * into the caller's default, and logs and swallows conversion errors.
 */
using System;
using Kingdee.BOS.Util;
using Strings=Kingdee.BOS.Util.StringUtils;


namespace Kingdee.BOS.BusinessEntity.MessageCenter.Setting
{
    public class SettingValueConvertor
    {
        public string ConvertToString(object val)
        {
            // null becomes an empty string, which later reads back as default(T).
            if (val == null)
            {
                return string.Empty;
            }
            //bool and BOOL
            Type type = val.GetType();
            if (typeof(bool) == type || typeof(bool) == type)
            {
                // bool.ToString gives "True" or "False", and the comparison ignores case, so true
                // becomes "1" and false becomes "0".
                if (!"true".EqualsIgnoreCase(val.ToString()))
                {
                    return "0";
                }
                return "1";
            }
            else
            {
                return val.ToString();
            }
        }

        public object ChangeType(Type type, string strVal)
        {
            // With no target type, the raw string is returned unchanged.
            if (type == null)
                return strVal;
            if (strVal.IsEmpty())
                return null;
            //bool and BOOL
            if (typeof(bool) == type || typeof(bool) == type)
            {
                // Only "1" counts as true; a stored "true" or "0" both read as false.
                return "1".EqualsIgnoreCase(strVal) ? true : false;
            }
            //string and STRING
            if (typeof(string) == type || typeof(string) == type)
            {
                return strVal;
            }
            else
            {
                // Convert.ChangeType parses with the current culture. Unparsable text, such as
                // "abc" for int, throws, and Convert<T> catches that.
                var result = Convert.ChangeType(strVal, type);
                return result;
            }
        }

        public T ChangeType<T>(string strVal)
        {
            Type t = typeof(T);
            var result = ChangeType(t, strVal);
            // For empty input ChangeType returns null; Convert<T> screens out empty strings before
            // calling this.
            return (T)result;
        }
    }

     /// <summary>
    /// 数值转换工具
     /// </summary>
    public class SettingValueConvertorUtils
    {
        static private SettingValueConvertor _valueConvertor;

        static SettingValueConvertorUtils()
        {
            _valueConvertor = new SettingValueConvertor();
        }

        public static SettingValueConvertor SettingValueConvertor
        {
            get { return _valueConvertor; }
        }

        public static T Convert<T>(string strVal)
        {
            return Convert<T>(strVal, default(T));
        }

        public static T Convert<T>(string strVal, T defaultVal)
        {
            // An empty string skips conversion and returns defaultVal, so Convert<bool>("") is
            // false.
            if ((strVal.IsNullOrEmpty()))
            {
                return defaultVal;
            }
            else
            {
                try
                {
                    var result = _valueConvertor.ChangeType<T>(strVal);
                    return result;
                }
                catch (Exception ex)
                {
                    // The raw string is logged and the default returned; for example
                    // Convert<int>("abc", 5) gives 5.
                    Kingdee.BOS.Log.Logger.Info("MSG", "the setting convert value is error,string value:" + strVal);
                    return defaultVal;
                }
            }
        }

        public static string ConvertToString(object objVal)
        {
            try
            {
                return _valueConvertor.ConvertToString(objVal);
            }
            catch (Exception ex)
            {
                // On a conversion failure the object is logged and an empty string is stored in
                // its place.
                Kingdee.BOS.Log.Logger.Info("MSG", "the setting convert value to string  is  error,object value:" + objVal);
                return string.Empty;
            }
        }
    }
}
