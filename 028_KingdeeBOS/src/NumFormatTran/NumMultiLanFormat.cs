/*
 * Turns decimal values into uppercase English words, both for plain numbers and for money amounts.
 * A language key, matched without regard to case, picks one of five strategies from a static
 * table. An unknown key gives back the value's invariant-culture digits. Every strategy reads
 * numbers the same way: the value is split at the decimal point, the integer part is regrouped
 * with thousands commas, and each group of up to three digits is spoken with its scale word, while
 * the decimals are read digit by digit after POINT. The strategies differ only in how a money
 * amount, rounded to two places, attaches its cents wording; subclasses override the protected
 * integer and decimal steps for that.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Kingdee.BOS.NumFormatTran
{
    /// <summary>
    /// 数值格式化报表
    /// </summary>
    public class NumMultiLanFormat
    {
        /// <summary>
        /// 代码形式的数值国际化配置
        /// </summary>
        private static Dictionary<string, IMultiLanguageSay> LAN_STRATEGY = new Dictionary<string, IMultiLanguageSay>()
        {
            {            "ENG",
                         new EnglishSay()         },
            {           "ENG_DOLLARS",
                          new EnglishDollarsSay()
            },
            { 
                         "ENG_POINT",
                         new EnglishPointSay()
            },
            {
                        "ENG_FRACTION",
                        new EnglishFractionSay()
            },
            { 
                        "ENG_CENTS2",
                        new EnglishPositionalCentsSay()
            },
        };

        /// <summary>
        /// Returns the shared static table whose uppercase keys each map to one strategy instance,
        /// which every call reuses.
        /// </summary>
        private static Dictionary<string, IMultiLanguageSay> getStrategy()
        {
            return LAN_STRATEGY;
        }

        /// <summary>
        /// 格式化数值表达
        /// </summary>
        /// <param name="value"></param>
        /// <param name="lan"></param>
        /// <returns></returns>
        public string formatNumber(decimal value, string lan)
        {
            IMultiLanguageSay lanSay = null;
            // The key is uppercased with the invariant culture, so "eng" and "Eng" find the same
            // strategy; a null lan throws here before any lookup.
            getStrategy().TryGetValue(lan.ToUpperInvariant(), out lanSay);
            if (lanSay != null)
            {
                return lanSay.sayNumber(value);
            }
            // An unknown key falls back to the invariant digits, so 1234.5 gives "1234.5" and the
            // caller still gets text rather than an error.
            return value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 格式化出纳中的货币表达
        /// </summary>
        /// <param name="value"></param>
        /// <param name="lan"></param>
        /// <returns></returns>
        public string formatCurrency(decimal value, string lan ,string currencyIsoCode)
        {
            IMultiLanguageSay lanSay = null;
            getStrategy().TryGetValue(lan.ToUpperInvariant(), out lanSay);
            if (lanSay != null)
            {
                // Same lookup as formatNumber, but the strategy's currency reading is used, and it
                // rounds to two decimals itself.
                return lanSay.sayCurrency(value, currencyIsoCode);
            }
            return value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 按数字格式格整理数字
        /// </summary>
        /// <param name="value"></param>
        /// <param name="formatString"></param>
        /// <returns></returns>
        private static string formatToString(decimal value, string formatString)
        {
            // The invariant culture fixes the group separator as ',' and the decimal separator as
            // '.', which pickIntAndDec and splitInt depend on.
            return value.ToString(formatString, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 拆分并承载整数和小数部分的字符串
        /// </summary>
        /// <param name="strValue"></param>
        /// <returns></returns>
        private static string[] pickIntAndDec(string strValue)
        {
            // Splits at the first '.', returning {integer, decimals} with null for a missing side:
            // "12.5" gives {"12","5"}, ".5" gives {null,"5"}, "12." gives {"12",null} and "."
            // gives {null,null}.
            int pointIdx = strValue.IndexOf('.');
            string strIntPart = null;
            string strDecPart = null;

            if (pointIdx < 0)
            {
                strIntPart = strValue;
            }
            else if (pointIdx == 0)
            {
                if (strValue.Length > 1)
                {
                    strDecPart = strValue.Substring(1);
                }
            }
            else if (pointIdx == strValue.Length - 1)
            {
                if (strValue.Length > 1)
                {
                    strIntPart = strValue.Substring(0, pointIdx);
                }
            }
            else
            {
                strIntPart = strValue.Substring(0, pointIdx);
                strDecPart = strValue.Substring(pointIdx + 1);
            }

            return new string[] { strIntPart, strDecPart };
        }

        /// <summary>
        /// 安分千位切分整数并得到数组结果
        /// </summary>
        /// <param name="strInteger"></param>
        /// <returns></returns>
        private static string[] splitInt(string strInteger)
        {
            // Expects the comma-grouped text made by the "#,##0" format; null yields an empty
            // array, and sayInteger then returns an empty string.
            if (strInteger == null)
            {
                return new string[0];
            }
            else if (strInteger.Length < 4)
            {
                // Three characters or fewer cannot hold a separator in that format, so the text is
                // one group: "999" stays {"999"}, while "1,234,567" splits into {"1","234","567"}.
                return new string[] { strInteger };
            }
            else
            {
                return strInteger.Split(',');
            }
        }

        /// <summary>
        /// Returns the digit idx places from the right end, where 1 is the last character, or 0
        /// when the string is too short. For "45", idx 1 gives 5, idx 2 gives 4 and idx 3 gives 0,
        /// so a short leading group reads as if padded with zeros to three digits.
        /// </summary>
        private static int rightString(string str, int idx)
        {
            idx = str.Length - idx;
            if (idx < 0)
            {
                return 0;
            }
            return int.Parse(str.Substring(idx, 1));
        }

        /// <summary>
        /// 描述多语言数字表达可以选择的策略接口/类定义
        /// </summary>
        private interface IMultiLanguageSay
        {
            /// <summary>
            /// Callers get one shared instance per key from the static table, so an implementation
            /// serves every call with the same object.
            /// </summary>
            string sayNumber(decimal value);

            string sayCurrency(decimal value,string currencyIsoCode);
        }

        /// <summary>
        /// 抽象的英语数值表达策略类
        /// </summary>
        private abstract class AbstarctEnglishSay : IMultiLanguageSay
        {
            /// <summary>
            /// Word tables shared by all English strategies. BASES covers 0 to 19. TENS is indexed
            /// by the tens digit, and its slots 0 and 1 stay null because 10 to 19 come from BASES.
            /// UNITS is indexed by a group's position counted from the right.
            /// </summary>
            protected static string[] BASES;
            protected static string[] TENS;
            protected static string[] UNITS;
            protected static string HUNDRED;
            protected static string SPACE;
            protected static string AND;
            protected static string CENTS;
            protected static string POINT;
            protected static string DOLLARS;

            /// <summary>
            /// Runs once before any English strategy is first used, so every subclass reads the
            /// same tables.
            /// </summary>
            static AbstarctEnglishSay()
            {
                BASES = new string[]
                { 
                   "ZERO",   "ONE",     "TWO",      "THREE",    "FOUR",      "FIVE",     "SIX",       
                   "SEVEN",     "EIGHT",    "NINE",     "TEN",      "ELEVEN",    "TWELVE",   "THIRTEEN", 
                   "FOURTEEN",  "FIFTEEN",  "SIXTEEN",  "SEVENTEEN","EIGHTEEN",  "NINETEEN"
                };

                TENS = new string[]
                { 
                   null,        null,       "TWENTY",   "THIRTY",       "FORTY",    "FIFTY",     "SIXTY",
                   "SEVENTY",   "EIGHTY",   "NINETY"
                };

                UNITS = new string[]
                { 
                   null,       "THOUSAND", "MILLION",    "BILLION",  "TRILLION",    "ZILLION" 
                };

                HUNDRED = "HUNDRED";
                SPACE = " ";
                AND = "AND";
                // The cents, point and dollars words carry their own leading space, unlike HUNDRED
                // and AND, so they are appended straight after the preceding word.
                CENTS = " CENTS";
                POINT = " POINT";
                DOLLARS = " DOLLARS";
            }
            /// <summary>
            /// Reads a plain number: the integer part as grouped words and each decimal digit on
            /// its own, so 1234.56 becomes "ONE THOUSAND TWO HUNDRED AND THIRTY FOUR POINT FIVE
            /// SIX".
            /// </summary>
            public string sayNumber(decimal value)
            {
                StringBuilder retVal = new StringBuilder();

                // decimal.ToString keeps the trailing zeros of the value's scale, so 1.50m is read
                // as "ONE POINT FIVE ZERO".
                string[] separatedValue = pickIntAndDec(value.ToString(CultureInfo.InvariantCulture));
                if (separatedValue[0] != null)
                {
                    // Re-parses the integer digits and regroups them with commas ("1234567"
                    // becomes "1,234,567"), the form splitInt expects; a negative part keeps its
                    // leading '-'.
                    string strInteger = formatToString(decimal.Parse(separatedValue[0], CultureInfo.InvariantCulture), "#,##0");
                    try
                    {
                        // Convert.ToInt32 throws OverflowException for an integer part outside the
                        // Int32 range, and the catch below then returns the plain invariant
                        // digits. As a result, only magnitudes up to about 2.1 billion are spoken
                        // by this method.
                        if (Convert.ToInt32(separatedValue[0]) < 0)
                        {
                            // Substring(1) drops the '-' from the grouped text, and the marker is
                            // joined with no space, giving for example "(Negative)FIVE".
                            retVal.Append("(Negative)" + this.sayInteger(strInteger.Substring(1)));
                        }
                        else
                        {
                            retVal.Append(this.sayInteger(strInteger));
                        }
                    }
                    catch (Exception e)
                    {
                        return value.ToString(CultureInfo.InvariantCulture);
                    }

                }
                else
                {
                    // A missing integer part is read as ZERO.
                    retVal.Append(BASES[0]);
                }

                if (separatedValue[1] != null)
                {
                    retVal.Append(SPACE);
                    // The literal word is written here, not the POINT field, which already has a
                    // leading space of its own.
                    retVal.Append("POINT");
                    for (int i = 0, count = separatedValue[1].Length; i < count; i++)
                    {
                        retVal.Append(SPACE);
                        try
                        {
                            // Each decimal digit indexes BASES directly, so "05" reads "ZERO
                            // FIVE", not "FIVE".
                            retVal.Append(BASES[int.Parse(separatedValue[1][i].ToString())]);
                        }
                        catch (Exception e)
                        {
                            return value.ToString(CultureInfo.InvariantCulture);
                        }
                    }
                }

                return retVal.ToString();
            }

            /// <summary>
            /// Reads an amount rounded to two decimals by the "#,##0.00" format. The integer part
            /// goes through SayCurrencyInteger and the two-digit cents through SayCurrencyDecimal,
            /// whose override in each subclass sets the wording.
            /// </summary>
            public string sayCurrency(decimal value,string currencyIsoCode)
            {
                StringBuilder sbSaying = new StringBuilder();

                string strDouble = formatToString(value, "#,##0.00");
                // The format always writes at least "0" before the point and exactly two digits
                // after it, so both parts are present: 1234.5 gives {"1,234","50"}.
                string[] separatedValue = pickIntAndDec(strDouble);

                if (separatedValue[0] != null)
                {
                    try
                    {
                        SayCurrencyInteger(sbSaying,value,separatedValue[0]);
                    }
                    catch (Exception e)
                    {
                        // Any exception while reading the integer part returns the unrounded
                        // invariant digits instead of half-built words.
                        return value.ToString(CultureInfo.InvariantCulture);
                    }
                }
                // Whole amounts stop after the integer words: 12 reads "TWELVE", with no cents
                // wording.
                if (separatedValue[1] != null && !"00".Equals(separatedValue[1]))
                {
                    SayCurrencyDecimal(sbSaying, separatedValue[1]);
                }
                return sbSaying.ToString();
            }
            /// <summary>
            /// For a negative amount, the first character of the grouped text (its '-') is dropped
            /// and "(Negative)" is prefixed with no space.
            /// </summary>
            protected virtual void SayCurrencyInteger(StringBuilder sbSaying, decimal value,  string strInteger)
            {
                if (value < 0)
                {
                    sbSaying.Append("(Negative)" + this.sayInteger(strInteger.Substring(1)));
                }
                else
                {
                    sbSaying.Append(this.sayInteger(strInteger));
                }
            }

            /// <summary>
            /// Default cents wording is " AND " and then the cents as a number. "50" reads " AND
            /// FIFTY", and "05" reads " AND FIVE" because rightString treats the missing hundreds
            /// digit as 0.
            /// </summary>
            protected virtual void SayCurrencyDecimal(StringBuilder sbSaying, string strDecimal)
            {
                sbSaying.Append(SPACE);
                sbSaying.Append(AND);
                sbSaying.Append(SPACE);
                sbSaying.Append(sayInteger(strDecimal));
            }

            /// <summary>
            /// Walks the comma groups from left to right, writing each as hundreds, then tens and
            /// units, then a scale word from UNITS chosen by how many groups follow it. For
            /// example, "1,234" reads "ONE THOUSAND TWO HUNDRED AND THIRTY FOUR".
            /// </summary>
            protected string sayInteger(string strInteger)
            {
                // Only the exact text "0" is treated specially; other all-zero groups produce
                // nothing and are skipped below.
                if ("0".Equals(strInteger))
                {
                    return BASES[0];
                }

                StringBuilder buffer = new StringBuilder();
                string[] ls_integer = splitInt(strInteger);
                int i = 0;
                int count = ls_integer.Length;
                while (i < count)
                {
                    int hundreds = rightString(ls_integer[i], 3);
                    int tens = rightString(ls_integer[i], 2);
                    int units = rightString(ls_integer[i], 1);

                    // All-zero groups are skipped along with their scale word, so "1,000,000"
                    // reads "ONE MILLION".
                    if (hundreds + tens + units == 0)
                    {
                        i++;
                        continue;
                    }

                    // Every group after the first is separated from the words before it by a
                    // space.
                    if (i > 0)
                    {
                        buffer.Append(SPACE);
                    }

                    if (hundreds > 0)
                    {
                        buffer.Append(BASES[hundreds]);
                        buffer.Append(SPACE);
                        buffer.Append(HUNDRED);
                    }

                    // Tens and units are combined into a value from 0 to 99, so that 10 to 19 can
                    // index BASES directly: tens 1 and units 3 give 13, "THIRTEEN".
                    int ten = tens * 10 + units;
                    if (ten > 0)
                    {
                        if (hundreds > 0)
                        {
                            buffer.Append(SPACE);
                            buffer.Append(AND);
                            buffer.Append(SPACE);
                        }
                        else if (i == (count - 1) && count > 1)
                        {
                            // Without hundreds, AND is written only before the last group of a
                            // number with several groups. So "1,005" reads "ONE THOUSAND AND
                            // FIVE", while "1,050,000" reads "ONE MILLION FIFTY THOUSAND".
                            buffer.Append(AND);
                            buffer.Append(SPACE);
                        }

                        if (tens < 2)
                        {
                            buffer.Append(BASES[ten]);
                        }
                        else
                        {
                            // From twenty up, the tens word is followed by an optional units word:
                            // 40 reads "FORTY" and 42 reads "FORTY TWO".
                            buffer.Append(TENS[tens]);
                            if (units > 0)
                            {
                                buffer.Append(SPACE);
                                buffer.Append(BASES[units]);
                            }
                        }
                    }

                    string unit = null;
                    // The scale index is the number of groups to the right. With three groups, the
                    // first gets MILLION, the second THOUSAND, and the last gets none because
                    // UNITS[0] is null.
                    int uniteIndex = count - 1 - i;
                    // With seven or more groups, which means amounts of at least 10^18 and is
                    // reachable only through sayCurrency, the index runs past ZILLION and the
                    // literal "Impossiblellion" is written instead.
                    if (uniteIndex >= UNITS.Length)
                    {
                        unit = "Impossiblellion";
                    }
                    else
                    {
                        unit = UNITS[uniteIndex];
                    }
                    if (unit != null)
                    {
                        buffer.Append(SPACE);
                        buffer.Append(unit);
                    }

                    i++;
                }

                return buffer.ToString();
            }
        }

        /// <summary>
        /// 英语数值表达（美式、英式）
        /// </summary>
        private class EnglishSay : AbstarctEnglishSay
        {
            /// <summary>
            /// Writes " AND CENTS " and then the number, so 1.50 gives "ONE AND CENTS FIFTY".
            /// </summary>
            protected override void SayCurrencyDecimal(StringBuilder sbSaying, string strDecimal)
            {
                sbSaying.Append(SPACE);
                sbSaying.Append(AND);
                sbSaying.Append(CENTS);
                sbSaying.Append(SPACE);
                sbSaying.Append(sayInteger(strDecimal));
            }
        }

        /// <summary>
        /// 英语数值表达（位置性“cents”）
        /// </summary>
        private class EnglishPositionalCentsSay : AbstarctEnglishSay
        {
            /// <summary>
            /// Puts CENTS after the number, so 1.50 gives "ONE AND FIFTY CENTS".
            /// </summary>
            protected override void SayCurrencyDecimal(StringBuilder sbSaying, string strDecimal)
            {
                sbSaying.Append(SPACE);
                sbSaying.Append(AND);
                sbSaying.Append(SPACE);
                sbSaying.Append(sayInteger(strDecimal));
                sbSaying.Append(CENTS);
            }
        }

        /// <summary>
        /// 英语数值表达（小数“dollars”）
        /// </summary>
        private class EnglishDollarsSay : EnglishPositionalCentsSay
        {
            /// <summary>
            /// Appends " DOLLARS" after the integer words even when there are no cents. Together
            /// with the inherited cents wording, 1.50 gives "ONE DOLLARS AND FIFTY CENTS".
            /// </summary>
            protected override void SayCurrencyInteger(StringBuilder sbSaying, decimal value, string strInteger)
            {
                base.SayCurrencyInteger(sbSaying,value, strInteger);
                sbSaying.Append(DOLLARS);
            }
        }

        /// <summary>
        /// 英语数值表达（小数“Point”）
        /// </summary>
        private class EnglishPointSay : AbstarctEnglishSay
        {
            /// <summary>
            /// Writes " AND POINT " and then the cents as a number, so 1.50 gives "ONE AND POINT
            /// FIFTY".
            /// </summary>
            protected override void SayCurrencyDecimal(StringBuilder sbSaying, string strDecimal)
            {
                sbSaying.Append(SPACE);
                sbSaying.Append(AND);
                sbSaying.Append(POINT);
                sbSaying.Append(SPACE);
                sbSaying.Append(sayInteger(strDecimal));
            }
        }

        /// <summary>
        /// 英语数值表达（小数“Fraction”）
        /// </summary>
        private class EnglishFractionSay : AbstarctEnglishSay
        {


            /// <summary>
            /// Speaks the cents and then repeats their two digits over 100, so 1.05 gives "ONE AND
            /// FIVE 05/100".
            /// </summary>
            protected override void SayCurrencyDecimal(StringBuilder sbSaying, string strDecimal)
            {
                sbSaying.Append(SPACE);
                sbSaying.Append(AND);
                sbSaying.Append(SPACE);
                sbSaying.Append(sayInteger(strDecimal));
                sbSaying.Append(String.Format(" {0}/100",strDecimal));
            }
        }
    }
}
