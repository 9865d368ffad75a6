/*
 * Turns decimals and dates into display strings for a region taken from a Context or a FormatArgs.
 * Numbers go through the "N" standard format on a cloned NumberFormatInfo whose decimal digits are
 * set per call. Summary and base-property values are first cut to at most ten decimals, then
 * regrouped for the region, and GetNoZeroString strips the padding zeros again. Date methods can
 * shift a value from the system time zone to the user's before formatting. GetCurrencyFmt builds a
 * JSON object with the symbol and pattern numbers for a currency record.
 */
using static Kingdee.BOS.Core.Enums.BOSEnums;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Text;
using Region = System.Globalization.CultureInfo;

namespace Kingdee.BOS.Core.Util
{
	/// <summary>
	/// 格式类型帮助类
	/// </summary>
	public static class FieldFormatterUtil
	{
		/// <summary>
		/// Maps the rounding type to a MathUtil.Round mode at iPrecision decimals. Both KdRound and
		/// any unlisted type use midpoint-away-from-zero.
		/// </summary>
		public static decimal MathRound(this decimal dValue, Enu_RoundType iRoundType, int iPrecision)
		{
			switch (iRoundType)
			{
				case Enu_RoundType.KdRound:
					dValue = MathUtil.Round(dValue, iPrecision, RoundMode.MidpointRounding_Away_From_Zero);
					break;

				case Enu_RoundType.KdCeiling:
					dValue = MathUtil.Round(dValue, iPrecision, RoundMode.MidpointRounding_Positive_Inifinity);
					break;

				case Enu_RoundType.KdFloor:
					dValue = MathUtil.Round(dValue, iPrecision, RoundMode.MidpointRounding_Negative_infinity);
					break;

				case Enu_RoundType.KdToEven:
					dValue = MathUtil.Round(dValue, iPrecision, RoundMode.MidpointRounding_To_Even);
					break;

				// Unknown enum values fall back to the KdRound behaviour instead of throwing.
				default:
					dValue = MathUtil.Round(dValue, iPrecision, RoundMode.MidpointRounding_Away_From_Zero);
					break;
			}
			return dValue;
		}

		/// <summary>
		/// 不进行任何格式化，原样返回用户输入的数
		/// 精确到小数点后10位
		/// </summary>
		/// <param name="value">被格式化的数值</param>
		/// <returns></returns>
		public static string GetDecimalReallyDigitString(decimal value)
		{
            // Keeps up to ten decimals with no trailing zeros and no group separators, using the
            // current culture. For example 1.50m gives "1.5" and 3m gives "3".
            return value.ToString("#0.##########");
		}

        /// <summary>
        /// 获取数量String
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="value">被格式化的数值</param>
        /// <param name="digits">小数点后位数</param>
        /// <returns></returns>
        public static string GetDecimalFormatString(Context ctx, decimal value, int digits = 0)
        {
            // A digit count outside 0..99 skips region formatting and returns the plain converted
            // value.
            if (digits < 0 || digits > 99)
            {
                return ObjectUtils.Object2String(value);
            }
            // 获取NumberFormatInfo
            NumberFormatArgs args = new NumberFormatArgs(ctx.Region, digits);
            // The clone is needed because NumberDecimalDigits is set just below, and that must not
            // leak into the region's own format object.
            System.Globalization.NumberFormatInfo nff = GetNumberFormatInfo(args);
            // 格式化
            string numberString = "N" + args.Digits.ToString();
            nff.NumberDecimalDigits = args.Digits;

            // "N" adds group separators and pads to the given digits. With a comma-grouping region
            // and digits 2, 1234.5 becomes "1,234.50".
            return value.ToString(numberString, nff);
        }

        /// <summary>
        /// 获取NumberFormatInfo
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private static System.Globalization.NumberFormatInfo GetNumberFormatInfo(NumberFormatArgs args)
        {
            Region region = args.Region;
            System.Globalization.NumberFormatInfo nff = null;
            // With no region the current thread's culture is used instead.
            if (region == null)
            {
                nff = System.Globalization.NumberFormatInfo.CurrentInfo.Clone() as System.Globalization.NumberFormatInfo;
                // Pattern 1 puts negatives as a leading minus sign ("-n") rather than whatever the
                // current culture prefers. This is applied only in the no-region branch.
                nff.NumberNegativePattern = 1;
            }
            else
            {
                // Clone returns a writable copy even when the region's own NumberFormat is
                // read-only.
                nff = region.NumberFormat.Clone() as System.Globalization.NumberFormatInfo;
            }
            return nff;
        }

        public static string GetDecimalFormatString(decimal value, NumberFormatArgs args)
        {
            System.Globalization.NumberFormatInfo nff = GetNumberFormatInfo(args);
            // Unlike the Context overload, the range check runs after the format object is built,
            // but the out-of-range result is the same.
            if (args.Digits < 0 || args.Digits > 99)
            {
                return ObjectUtils.Object2String(value);
            }
            // 格式化
            string numberString = "N" + args.Digits.ToString();
            nff.NumberDecimalDigits = args.Digits;

            return value.ToString(numberString, nff);
        }

        /// <summary>
        /// 去掉小数点后多余的0
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string GetNoZeroString(this string str)
        {
            // Strings with no decimal point are returned unchanged, so "100" keeps its zeros.
            if (String.IsNullOrWhiteSpace(str) || !str.Contains("."))
            {
                return str;
            }
            decimal iValue;
            if (decimal.TryParse(str, out iValue))
            {
                //方式1
                string s = str.TrimEnd('0');
                // A numeric string loses trailing zeros and then a bare point: "12.3400" gives
                // "12.34", and "5.000" goes "5." and then "5".
                return s.TrimEnd('.');
            }
            else
            {
                //方式2
                StringBuilder unitSuffixBuilder = new StringBuilder(str.Length);
                // Scans right to left, gathering trailing non-digit characters as a unit suffix
                // and stopping at the first digit.
                for (int i = str.Length - 1; i >= 0; i--)
                {
                    string ch = str.Substring(i, 1);
                    if ("1234567890".IndexOf(ch) >= 0)
                    {
                        break;
                    }
                    unitSuffixBuilder.Insert(0, ch);
                }
                var unitSuffix = unitSuffixBuilder.ToString();
                if (unitSuffix.Length > 0)
                {
                    // The suffix is set aside while zeros are trimmed and then put back, so
                    // "12.500kg" gives "12.5kg". A string made only of non-digits skips this and
                    // is trimmed whole.
                    if (str.Length > unitSuffix.Length)
                    {
                        string temp = str.Substring(0, str.Length - unitSuffix.Length).TrimEnd('0');
                        return temp.TrimEnd('.') + unitSuffix;
                    }
                }
                //结果2
                string s2= str.TrimEnd('0');
                return s2.TrimEnd('.');
            }
        }

        /// <summary>
        /// 获取String的数字部分的小数位数
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static int GetDigit(string value)
        {
            int digit = 0;
            // Counts the characters after the first point, so "3.140" gives 3. No point, or a
            // point in first position, gives 0.
            if (value.IndexOf('.') > 0)
            {
                int iTotalLength = value.Length;
                int iFprefix = value.IndexOf('.') + 1;
                digit = iTotalLength - iFprefix;
            }
            return digit;
        }

        /// <summary>
        /// 获取合计精度String
        /// </summary>
        /// <param name="value">被格式化的数值</param>
        /// <param name="bBasePropertyField">基本资料类属性</param>
        /// <returns></returns>
        public static string GetSummaryFieldFormatString(decimal value, Context ctx, bool bBasePropertyField)
        {
            string str = "";
            //将数值精确位数设置为10位小数
            if (!bBasePropertyField)
            {
                // Non-base-property values are first cut to at most ten decimals. Base-property
                // values keep their full decimal ToString.
                str = GetDecimalReallyDigitString(value);
            }
            else
            {
                str = value.ToString();
            }
            // Formats with ten decimals for the context region, then removes the padding. For
            // example 1234.5 goes "1,234.5000000000" and then "1,234.5".
            str = GetDecimalFormatString(decimal.Parse(str), new NumberFormatArgs(ctx.Region, 10));
            str = GetNoZeroString(str);

            return str;
        }

        /// <summary>
        /// 基础资料属性字段格式化
        /// </summary>
        /// <param name="region"></param>
        /// <param name="refValue"></param>
        /// <returns></returns>
        public static string GetBasePropertyFieldDecimalFormatString(Region region, decimal refValue)
        {
            // The digit count comes from the shortest form of the value. 1234.56 gives "1234.56",
            // so digit is 2 and the result is "1,234.56" for a comma-grouping region.
            string str = GetDecimalReallyDigitString(refValue);
            int digit = 0;
            if (str.IndexOf('.') > 0)
            {
                digit = str.Length - (str.IndexOf('.') + 1);
            }
            str = GetDecimalFormatString(decimal.Parse(str), new NumberFormatArgs(region, digit));

            return str;
        }

        /// <summary>
        /// 取得日期格式
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="oDateTime"></param>
        /// <returns></returns>
        public static string GetDateFormatString(Context ctx, DateTime oDateTime)
        {
            // Converts from the context's system time zone to the current user's time zone, and
            // only when both are set.
            if (ctx.CurrentUserTimeZone != null && ctx.SystemTimeZone != null)
            {
                oDateTime = ctx.SystemTimeZone.ConvertTime(oDateTime, ctx.CurrentUserTimeZone);
            }
            return GetDateFormatString(oDateTime, new FormatArgs(ctx.Region));
        }

        /// <summary>
        /// 获取日期字符串
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dateTime"></param>
        /// <param name="isConvertByZone">是否把当前的datetime内容根据Context里面的时区转化成当前的时间</param>
        /// <returns></returns>
        public static string GetDateFormatString(Context ctx, DateTime dateTime, bool isConvertByZone)
        {
            // With isConvertByZone false the value is formatted exactly as passed, with no
            // time-zone shift.
            if (isConvertByZone) return GetDateFormatString(ctx, dateTime);
            return GetDateFormatString(dateTime, new FormatArgs(ctx.Region));
        }

        /// <summary>
        /// 获取日期格式String
        /// </summary>
        /// <param name="value">被格式化的数值</param>
        /// <param name="args">本地相关信息</param>
        /// <returns></returns>
        public static string GetDateFormatString(DateTime value, FormatArgs args)
        {
            if (args.Region != null)
            {
                var dfi = args.Region.DateTimeFormat;
                // The pattern comes from the region, but separators and names come from the
                // invariant culture. A pattern containing "/" therefore always prints "/", and
                // month names print in the invariant form.
                return value.ToString(dfi.ShortDatePattern, System.Globalization.DateTimeFormatInfo.InvariantInfo);
            }
            // Used when no region is given, for example "2024-03-05" style output.
            return value.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// 取得时间格式
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="oDateTime"></param>
        /// <returns></returns>
        public static string GetDateTimeFormatString(Context ctx, DateTime oDateTime)
        {
            if (ctx.CurrentUserTimeZone != null && ctx.SystemTimeZone != null)
            {
                oDateTime = ctx.SystemTimeZone.ConvertTime(oDateTime, ctx.CurrentUserTimeZone);
            }
            return GetDateTimeFormatString(oDateTime, new FormatArgs(ctx.Region));
        }

        /// <summary>
        /// 获取日期时间格式String
        /// </summary>
        /// <param name="value">被格式化的数值</param>
        /// <param name="args">本地相关信息</param>
        /// <returns></returns>
        public static string GetDateTimeFormatString(DateTime value, FormatArgs args)
        {
            if (args.Region != null)
            {
                var dfi = args.Region.DateTimeFormat;
                // Same split as the date method: the region's full date-time pattern is rendered
                // with invariant symbols.
                return value.ToString(dfi.FullDateTimePattern, System.Globalization.DateTimeFormatInfo.InvariantInfo);
            }
            // Fallback without a region is a 24-hour "yyyy-MM-dd HH:mm:ss".
            return value.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// 获取格式化币别显示配置
        /// </summary>
        /// <param name="currencySym"></param>
        /// <returns></returns>
        public static JSON.JSONObject GetCurrencyFmt(DynamicObject currencySym)
        {
            var csymbol = string.Empty;
            bool isShowCSymbol;
            JSON.JSONObject jsonCurrencyFmt = new JSON.JSONObject();

            // Every property is read only after checking that the currency record's type declares
            // it and that its value is non-null. A record missing any of these simply yields an
            // empty symbol.
            if (currencySym != null &&
                currencySym.DynamicObjectType.Properties.ContainsKey("IsShowCSymbol") &&
                currencySym["IsShowCSymbol"] != null &&
                bool.TryParse(currencySym["IsShowCSymbol"].ToString(), out isShowCSymbol))
            {
                if (isShowCSymbol && currencySym.DynamicObjectType.Properties.ContainsKey("Sysmbol") && currencySym["Sysmbol"] != null)
                {
                    csymbol = currencySym["Sysmbol"].ToString();
                    var formatOrder = 0;
                    // When FormatOrder is missing or not numeric, formatOrder stays 0, so neither
                    // pattern pair is written. A parsed 2 fails the "== 1" test and is caught by
                    // the else branch below.
                    if (currencySym.DynamicObjectType.Properties.ContainsKey("FormatOrder") &&
                        currencySym["FormatOrder"] != null && int.TryParse(currencySym["FormatOrder"].ToString(), out formatOrder) && formatOrder == 1)
                    {
                        jsonCurrencyFmt["CNPattern"] = 2;
                        jsonCurrencyFmt["CPPattern"] = 0;
                    }
                    else if (formatOrder == 2)
                    {
                        jsonCurrencyFmt["CNPattern"] = 5;
                        jsonCurrencyFmt["CPPattern"] = 1;
                    }
                }
            }
            // CSymbol is always present: the symbol when IsShowCSymbol parses as true, otherwise
            // an empty string.
            jsonCurrencyFmt.Put("CSymbol", csymbol);

            return jsonCurrencyFmt;
        }
    }
}
