/*
 * Static helpers for format strings and environment checks. They extract the data source and field
 * named inside a currency-binding marker, recognise a custom-formatter prefix and its style code,
 * format a color as hex ARGB, test the OS version and read the page-watermark system parameter.
 * The helpers keep no state and can be called in any order.
 */
using System;
using System.Drawing;
using System.Globalization;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.NotePrinting.Util
{
    public class CommonUtil
    {
        #region const field

        /// <summary>
        /// 绑定货币编码
        /// </summary>
        public const string BindCurrencyCode = "bindcurrencycode";
        /// <summary>
        /// 呈现自定义格式化转换
        /// </summary>
        public const string DisplayCustomFormatter = "displaycustomformatter";

        #endregion

        #region method
        /// <summary>
        /// 获取绑定货币编码数据
        /// </summary>
        /// <param name="formatString"></param>
        /// <param name="ds">存储货币编码的数据源标识</param>
        /// <param name="fieldKey">存储货币编码的字段标识</param>
        /// <returns></returns>
        public static bool GetCurrenCyBindData(string formatString, ref string ds, ref string fieldKey)
        {
            bool parsed = false;
            if (StringUtils.IsEmpty(formatString))
                return parsed;
            if (formatString.IndexOf(BindCurrencyCode) == -1)
                return parsed;
            // The marker is found case-sensitively and must be followed by a closing parenthesis.
            // Example: "N2;bindcurrencycode(ds1,fkey)" yields the substring
            // "bindcurrencycode(ds1,fkey)". That is trimmed to "ds1,fkey" and split into ds =
            // "ds1" and fieldKey = "fkey".
            string markerText = formatString.Substring(formatString.IndexOf(BindCurrencyCode, formatString.IndexOf(BindCurrencyCode)), formatString.IndexOf(")", formatString.IndexOf(BindCurrencyCode) + BindCurrencyCode.Length) + 1 - formatString.IndexOf(BindCurrencyCode, formatString.IndexOf(BindCurrencyCode)));
            if ((object)markerText != null && markerText.IndexOf(',') > -1)
            {
                string markerArgs = markerText.Replace(BindCurrencyCode, "").Trim('(').Trim(')');
                if (markerArgs.IndexOf(',') > -1)
                {
                    string[] strArray = markerArgs.Split(',');
                    // Exactly two parts are required. "a,b,c" gives false and leaves ds and
                    // fieldKey as the caller passed them.
                    if (strArray != null && strArray.Length == 2)
                    {
                        ds = strArray[0];
                        fieldKey = strArray[1];
                        parsed = true;
                    }
                }
            }
            return parsed;
        }

        /// <summary>
        /// 获取货币数据源失败的值
        /// </summary>
        /// <param name="formatString"></param>
        /// <returns></returns>
        public static string GetCurrenCyDSFamlure(string formatString)
        {
            string result = string.Empty;
            // Returns the whole marker text, for example "bindcurrencycode(ds1,fkey)" from
            // "N2;bindcurrencycode(ds1,fkey)", or an empty string when the marker is absent.
            if (formatString.IndexOf(BindCurrencyCode) > -1)
                result = formatString.Substring(formatString.IndexOf(BindCurrencyCode, formatString.IndexOf(BindCurrencyCode)), formatString.IndexOf(")", formatString.IndexOf(BindCurrencyCode) + BindCurrencyCode.Length) + 1 - formatString.IndexOf(BindCurrencyCode, formatString.IndexOf(BindCurrencyCode)));
            return result;
        }

        /// <summary>
        /// 判断客户端是否是Windows 6.2及以上版本的系统
        /// </summary>
        public static bool IsWindows10
        {
            get
            {
                // True on NT-family platforms whose reported version is 6.2 or higher, so 6.3 and
                // 10.0 both qualify while 6.1 does not.
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                {
                    var version = Environment.OSVersion.Version;
                    if (version.CompareTo(new Version("6.2")) >= 0) return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 获取颜色argb值
        /// </summary>
        public static string GetColorARGBValue(Color color)
        {
            var result = string.Empty;

            // -- 将颜色字符串信息转换为 ARGB值              
            result = string.Format(CultureInfo.InvariantCulture, "#{0:X8}", color.ToArgb());

            return result;
        }

        /// <summary>
        /// 是否是转义标识
        /// </summary>
        public static bool IsCustomFormatConverter(string formatString, out string upperStlyeCode)
        {
            bool result = false;
            upperStlyeCode = string.Empty;
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(formatString))
                return result;

            // The prefix test ignores case and leading or trailing spaces, but the split uses the
            // untrimmed string. Example: "DisplayCustomFormatter; Upper" yields true with code
            // "Upper". "displaycustomformatter;" yields true with an empty code, and three or more
            // parts yield false.
            if (formatString.ToLowerInvariant().Trim().StartsWith(DisplayCustomFormatter))
            {
                if (formatString.IndexOf(";") > -1)
                {
                    var arrFormats = formatString.Split(';');
                    if (arrFormats.Length == 2)
                    {
                        upperStlyeCode = arrFormats[1]?.Trim() ?? string.Empty;
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 获取单据页打印页面水印参数值
        /// </summary>
        public static bool GetNotePrintPageWatermark(Context ctx)
        {
            bool result = false;
            // 获取单据页打印页面水印参数
            object value = SystemParameterServiceHelper.GetParamter(
                ctx, 0, 0, "BOS_PlatformConfig", "NotePrintPageWatermark", 0);
            result = ObjectUtils.Object2Bool(value, false);
            return result;
        }
        #endregion
    }
}
