/*
 * Formats a number with a .NET standard numeric format string and a NumberFormatInfo whose
 * settings come from JSON text. SetFormatJsonObject must be called first to store the parsed JSON.
 * On every call, format reloads the settings through InitializeParamter, checks the type against
 * supportType, converts the value to decimal and builds the NumberFormatInfo from lcid. JSON
 * overrides are applied only when that NumberFormatInfo is writable, and only within the ranges
 * the code checks. A missing JSON object, an unsupported type or a failed conversion gives a null
 * result rather than an exception.
 */
using System;
using System.Linq;
using Kingdee.BOS.JSON;
using Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.DigitalStyle
{
    /// <summary>
    /// 对应WPF GridView数字列，KDNumberFormat的处理类
    /// </summary>
    internal class KDNumberFormat : SimpleFormat
    {
        /// <summary>
        /// .NET原生的Format类型字符串
        /// </summary>
        private static readonly string[] supportType = new string[]
        {
            "n"
        };

        /// <summary>
        /// 此次现仅支持WPF Grid数字列的DecimalDigits,GroupSeparator,IsGroupSeparatorVisible,NumberFormatString
        /// </summary>
        private const string keyType = "type";

        /// <summary>
        /// JSON keys read by InitializeParamter, one for each setting field below.
        /// </summary>
        private const string keyLCID = "lcid";

        private const string keyNegativeSign = "nsign";

        private const string keyDecimalDigits = "ddig";

        private const string keyDecimalSeparator = "dsep";

        private const string keyGroupSeparator = "gsep";

        private const string keyGroupSize = "gsize";

        private const string keyNegativePattern = "npatt";

        /// <summary>
        /// .Net原生的Format类型
        /// </summary>
        private string type;

        /// <summary>
        /// 参考：https://support.microsoft.com/zh-cn/help/221435/how-to-use-year-and-lcid-in-microsoft-visual-basic-for-applications-vba
        /// </summary>
        private int lcid;
        /// <summary>
        /// 负数符号
        /// </summary>
        private string negativeSign;

        /// <summary>
        /// 保留小数位
        /// </summary>
        private int decimalDigits = -1;

        /// <summary>
        /// 小数分隔符
        /// </summary>
        private string decimalSeparator;

        /// <summary>
        /// 千分位分隔符
        /// </summary>
        private string groupSeparator;

        /// <summary>
        /// -1 means not set; a value from 0 to 9 becomes the single entry of NumberGroupSizes, so 3
        /// groups every three digits.
        /// </summary>
        private int groupSizes = -1;

        /// <summary>
        /// -1 means not set; a value from 0 to 4 is passed on as NumberNegativePattern.
        /// </summary>
        private int negativePattern = -1;

        /// <summary>
        /// JSON格式
        /// </summary>
        private JSONObject formatJsonObject;



        /// <summary>
        /// Note.用于将传递进来的数据转为JSON
        /// </summary>
        public bool SetFormatJsonObject(string jsonObject)
        {
            // Returns false only when Parse throws; a null result from Parse keeps the earlier
            // object and still returns true.
            try
            {
                var obj = JSONObject.Parse(jsonObject);
                if (obj != null)
                {
                    this.formatJsonObject = obj;
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        public override FormatResult format(Variant.Variant obj, bool parse, bool isIgnoreDecimal, bool isIgnoreZero, bool isNotShowZero = false)
        {
            if (obj == null || this.formatJsonObject == null)
            {
                return FormatResult.NullResult;
            }
            // Settings are reloaded on every call. A key that is not read leaves its field at the
            // value from an earlier call or at its initial value.
            this.InitializeParamter();
            // 如果不是支持的类型则直接返回
            if (!supportType.Contains(this.type))
            {
                // Only "n" passes, compared by exact string equality, so "N" gives a null result.
                return FormatResult.NullResult;
            }
            decimal num = new decimal(0);
            try
            {
                // A null decimal or any exception from conversion gives a null result instead of
                // formatted text.
                decimal? val = obj.toBigDecimal();
                if (!val.HasValue)
                {
                    return FormatResult.NullResult;
                }
                else
                {
                    num = val.Value;
                }
            }
            catch
            {
                return FormatResult.NullResult;
            }

            System.Globalization.NumberFormatInfo numberFormatInfo;
            // An lcid of 0, or one that CultureInfo rejects, falls back to a new NumberFormatInfo,
            // whose defaults use '.' as decimal and ',' as group separator.
            if (this.lcid != 0)
            {
                try
                {
                    System.Globalization.CultureInfo cultureInfo = new System.Globalization.CultureInfo(this.lcid);
                    numberFormatInfo = cultureInfo.NumberFormat;
                }
                catch
                {
                    numberFormatInfo = new System.Globalization.NumberFormatInfo();
                }
            }
            else
            {
                numberFormatInfo = new System.Globalization.NumberFormatInfo();
            }
            // 如果只读 则返回，否则修改把它修改
            if (numberFormatInfo.IsReadOnly)
            {
                // A read-only NumberFormatInfo cannot take the JSON overrides, so the value is
                // formatted with that culture's own settings.
                string strResult1 = num.ToString(this.type, numberFormatInfo);
                return new FormatResult(strResult1);
            }
            else
            {
                if (this.negativeSign != null)
                {
                    numberFormatInfo.NegativeSign = this.negativeSign;
                }
                // The range checks keep out-of-range JSON values away from the NumberFormatInfo
                // setters, which accept only these ranges; such values are skipped instead of
                // being assigned.
                if (this.decimalDigits >= 0 && this.decimalDigits <= 99)
                {
                    numberFormatInfo.NumberDecimalDigits = this.decimalDigits;
                }
                if (!ObjectUtils.IsNullOrEmpty(this.decimalSeparator))
                {
                    numberFormatInfo.NumberDecimalSeparator = this.decimalSeparator;
                }
                if (this.groupSeparator != null)
                {
                    numberFormatInfo.NumberGroupSeparator = this.groupSeparator;
                }
                if (this.groupSizes >= 0 && this.groupSizes <= 9)
                {
                    numberFormatInfo.NumberGroupSizes = new int[]
                    {
                        this.groupSizes
                    };
                }
                if (this.negativePattern >= 0 && this.negativePattern <= 4)
                {
                    numberFormatInfo.NumberNegativePattern = this.negativePattern;
                }
                // With ddig 2, gsep "," and gsize 3 on a new NumberFormatInfo, 1234567.891 becomes
                // 1,234,567.89.
                string strResult = num.ToString(this.type, numberFormatInfo);
                return new FormatResult(strResult);
            }
        }

        /// <summary>
        /// Note.该方法用于将JSON中的数据获取并保存起来
        /// </summary>
        private void InitializeParamter()
        {
            int intValue = 0;
            string strValue = string.Empty;

            if (this.formatJsonObject.TryGetValue<string>(keyType, string.Empty, out strValue))
            {
                this.type = strValue;
            }
            if (this.GetIntInJsonObject(this.formatJsonObject, keyLCID, out intValue))
            {
                this.lcid = intValue;
            }
            // Unlike dsep, the nsign and gsep values are assigned in format whenever they are
            // non-null, empty strings included.
            if (this.formatJsonObject.TryGetValue<string>(keyNegativeSign, string.Empty, out strValue))
            {
                this.negativeSign = strValue;
            }
            if (this.GetIntInJsonObject(this.formatJsonObject, keyDecimalDigits, out intValue))
            {
                this.decimalDigits = intValue;
            }
            if (this.formatJsonObject.TryGetValue<string>(keyDecimalSeparator, string.Empty, out strValue))
            {
                this.decimalSeparator = strValue;
            }
            if (this.formatJsonObject.TryGetValue<string>(keyGroupSeparator, string.Empty, out strValue))
            {
                this.groupSeparator = strValue;
            }
            if (this.GetIntInJsonObject(this.formatJsonObject, keyGroupSize, out intValue))
            {
                this.groupSizes = intValue;
            }
            if (this.GetIntInJsonObject(this.formatJsonObject, keyNegativePattern, out intValue))
            {
                this.negativePattern = intValue;
            }
        }

        /// <summary>
        /// Note.从JSON获取对应key的值，并返回是否是执行成功，如果没有key则返回false
        /// </summary>
        /// <param name="jObject">JSON对象</param>
        /// <param name="key">索引键</param>
        /// <param name="resultValue">获取到Key的值，如果不存在则为0</param>
        /// <returns>是否存在这个JSON的key</returns>
        private bool GetIntInJsonObject(JSONObject jObject, string key, out int resultValue)
        {
            // Returns true whenever the key exists, even if TryGetValue yields no int; resultValue
            // is then whatever TryGetValue wrote. An exception gives false.
            bool result = false;
            resultValue = 0;
            try
            {
                if (jObject.ContainsKey(key))
                {
                    jObject.TryGetValue<int>(key, 0, out resultValue);
                    result = true;
                }
            }
            catch
            {
                result = false;
            }
            return result;
        }
    }
}
