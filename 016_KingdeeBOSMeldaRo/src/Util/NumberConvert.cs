/*
 * Spells a decimal number string out in Chinese numerals, either in plain lowercase characters or
 * in the formal uppercase ones. It puts 圆 or 圓 after the integer part and 角, 分, 厘 and 毫 after the
 * first four decimal digits. ConvertToChnText validates the input with CheckDigit, and
 * ConvertToText splits it at the point and joins the ConvertIntegral and ConvertFractional
 * results. ConvertIntegral first writes a digit and a place unit for every position, then
 * collapses runs of zeros and repairs the 亿/万 joins. The 零 and 一十 checks compare against
 * ResManager.LoadKDString results, so they match only while those resources resolve to the plain
 * characters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.MeldaRo.Util
{
    /// <summary>
    /// 数字转换类
    /// </summary>
    public class NumberConvert
    {
        /// <summary>
        /// 小写数字
        /// </summary>
        readonly char[] chnLowerText;
        /// <summary>
        /// Place units by index: 0 to 2 are tens, hundreds and thousands within a four-digit group,
        /// 3 is the ten-thousand unit and 4 the hundred-million unit. ConvertIntegral depends on
        /// this order.
        /// </summary>
        readonly char[] chnLowerDigit;
        /// <summary>
        /// 大写数字
        /// </summary>
        readonly char[] chnUpperText;
        /// <summary>
        /// Uses the same index layout as chnLowerDigit, in the formal characters.
        /// </summary>
        readonly char[] chnUpperDigit;
        /// <summary>
        /// 小写小数
        /// </summary>
        readonly char[] chnLowerFractional;
        /// <summary>
        /// 大写小数
        /// </summary>
        readonly char[] chnUpperFractional;

        public NumberConvert()
        {
            chnLowerText = new char[] { '零', '一', '二', '三', '四', '五', '六', '七', '八', '九' };
            chnLowerDigit = new char[] { '十', '百', '千', '万', '亿' };

            chnLowerFractional = new char[] { '角', '分', '厘', '毫' };

            chnUpperText = new char[] { '零', '壹', '贰', '叁', '肆', '伍', '陆', '柒', '捌', '玖' };
            chnUpperDigit = new char[] { '拾', '佰', '仟', '萬', '億' };

            chnUpperFractional = new char[] { '角', '分', '厘', '毫' };
        }

        /// <summary>
        /// 转为大写
        /// </summary>
        /// <param name="strValue"></param>
        /// <param name="bToUpper"></param>
        /// <returns></returns>
        public string ConvertToChnText(string strValue, bool bToUpper)
        {
            // Input that fails CheckDigit gives an empty string instead of an exception.
            StringBuilder output = new StringBuilder();
            if (CheckDigit(strValue))
            {
                output = ConvertToText(strValue, bToUpper);
            }
            return output.ToString();
        }

        /// <summary>
        /// 转为大写
        /// </summary>
        /// <param name="strValue"></param>
        /// <param name="bToUpper"></param>
        /// <returns></returns>
        private StringBuilder ConvertToText(string strValue, bool bToUpper)
        {
            int i;
            StringBuilder output = new StringBuilder();

            // Without a point, the whole string is the integer part and no 圆 or 圓 is added, so
            // lowercase "12" gives 十二.
            if ((i = strValue.IndexOf('.')) == -1)
            {
                output.Append(ConvertIntegral(strValue, bToUpper));
                return output;
            }

            // A leading point, as in ".5", means there is no integer part: lowercase writes 零
            // before 圆, and uppercase writes nothing.
            if (i == 0)
            {
                if (!bToUpper)
                {
                    output.Append('零');
                }
            }
            else
            {
                output.Append(ConvertIntegral(strValue.Substring(0, i), bToUpper));
            }

            // A trailing point, as in "12.", returns the integer words without 圆 or 圓.
            if (strValue.Length - 1 == i)
            {
                return output;
            }

            if (bToUpper)
            {
                if (i != 0)
                {
                    // In uppercase, an integer part that is just 零 is dropped instead of being
                    // followed by 圓, so "0.5" gives 伍角. Lowercase always appends 圆, so "0.5" gives
                    // 零圆五角.
                    if (1 == output.Length && ResManager.LoadKDString("零", "002409030021100", SubSystemType.GARTEDOR, new object[0]) == output.ToString())
                    {
                        output.Remove(0, 1);
                    }
                    else
                    {
                        output.Append('圓');
                    }
                }
            }
            else
            {
                output.Append('圆');
            }

            // For "12.5", uppercase builds 壹拾贰, then 圓, then 伍角, giving 壹拾贰圓伍角; lowercase gives
            // 十二圆五角.
            string strTmp = ConvertFractional(strValue.Substring(i + 1), bToUpper);
            if (strTmp.Length != 0)
            {
                // In uppercase, when no integer words remain, a fraction that starts with 零 loses
                // its first character.
                if (bToUpper && 0 == output.Length && ResManager.LoadKDString("零", "002409030021100", SubSystemType.GARTEDOR, new object[0]) == strTmp.Substring(0, 1))
                {
                    output.Append(strTmp.Substring(1));
                }
                else
                {
                    output.Append(strTmp);
                }
            }
            return output;
        }

        /// <summary>
        /// 检查输入值
        /// </summary>
        private bool CheckDigit(string strValue)
        {
            bool bRet = false;
            decimal decimal_value = 0;
            try
            {
                // Only an optional leading sign and a decimal point are allowed, and the separator
                // is always a dot. Thousands separators, exponents and surrounding spaces
                // therefore make the check return false. Only FormatException is caught, so a null
                // string or a value too large for decimal throws from Decimal.Parse.
                decimal_value = Decimal.Parse(strValue, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture);
                bRet = true;
            }
            catch (FormatException)
            {
                bRet = false;
            }
            // Magnitudes must stay below 10^16, so the integer part has at most 16 digits
            // (positions 0 to 15). ConvertIntegral has a unit for every one of those positions.
            if (!bRet || decimal_value <= -10000000000000000 || decimal_value >= 10000000000000000)
            {
                bRet = false;
            }
            else
            {
                bRet = true;
            }
            return bRet;
        }

        /// <summary>
        /// 处理数值的整数部分
        /// </summary>
        private string ConvertIntegral(string strIntegral, bool bToUpper)
        {
            StringBuilder output = new StringBuilder();

            // The sign is removed here and added back as 负 or 負 at the very end.
            bool negative = strIntegral.StartsWith("-");
            if (negative)
            {
                strIntegral = strIntegral.Remove(0, 1);
            }

            // Parsing through Int64 drops leading zeros, so "007" becomes 7.
            char[] chars = Int64.Parse(strIntegral).ToString().ToCharArray();
            int j = chars.Length - 1;

            char[] nText = bToUpper ? chnUpperText : chnLowerText;
            char[] nDigit = bToUpper ? chnUpperDigit : chnLowerDigit;

            int i;
            // j is the digit's position counted from the right, with 0 for the units. Positions 4
            // and 12 get 万 and position 8 gets 亿. Every other position gets 十, 百 or 千 through j %
            // 4 - 1. The units digit is handled after the loop. For example, "10005" first becomes
            // 一万零千零百零十五.
            for (i = 0; i < chars.Length - 1; i++)
            {
                output.Append(nText[chars[i] - '0']);
                if (j % 4 == 0)
                {   
                    if (4 == j || 12 == j)
                    {
                        output.Append(nDigit[3]);
                    }
                    else if (8 == j)
                    {
                        output.Append(nDigit[4]);
                    }
                }
                else
                {
                    output.Append(nDigit[j % 4 - 1]);
                }
                j--;
            }

            // A units 0 is written only when it is the whole number, so "0" gives 零 while "10"
            // ends in 十.
            if ('0' != chars[chars.Length - 1] || 1 == chars.Length)
            {
                output.Append(nText[chars[i] - '0']);
            }

            i = 0;
            string strTemp = null;
            bool found;

            // Walks the digit-unit pairs. A run of pairs made of 零 and a unit is removed and
            // replaced by a single 零. When the run reaches a 万 or 亿 unit, that unit is kept and
            // only its leading 零 is removed. Traced examples: 一万零千零百零十五 becomes 一万零五, and
            // 一十零万零千零百零十 (for 100000) becomes 一十万.
            while (i < output.Length)
            {
                int j2 = i;
                found = false;
                while ((j2 < output.Length - 1) && (ResManager.LoadKDString("零", "002409030021100", SubSystemType.GARTEDOR, new object[0]) == output.ToString().Substring(j2, 1)))
                {
                    strTemp = output.ToString().Substring(j2 + 1, 1);
                    if (nDigit[3].ToString() == strTemp || nDigit[4].ToString() == strTemp)
                    {
                        found = true;
                        break;
                    }
                    j2 += 2;
                }

                if (j2 != i)
                {
                    output = output.Remove(i, j2 - i);
                    // No 零 is inserted when the removed run reached the end, so trailing zeros
                    // vanish completely.
                    if (i <= output.Length - 1 && !found)
                    {
                        output = output.Insert(i, '零');
                        i++;
                    }
                }
                if (found)
                {
                    output = output.Remove(i, 1);
                    i++;
                }
                else
                {
                    i += 2;
                }
            }

            // A 亿 directly followed by 万 means the 万 group was all zeros, so the 万 is dropped. A 零
            // is added when a nonzero digit follows. "100001000" gives 一亿零一千, and "100000005"
            // gives 一亿零五 because a 零 already follows.
            strTemp = nDigit[4].ToString() + nDigit[3].ToString();
            int k = output.ToString().IndexOf(strTemp);
            if (-1 != k)
            {
                if (output.Length - 2 != k && (k + 2) < output.Length && ResManager.LoadKDString("零", "002409030021100", SubSystemType.GARTEDOR, new object[0]) != output.ToString().Substring(k + 2, 1))
                {
                    output = output.Replace(strTemp, nDigit[4].ToString(), k, 2);
                    output = output.Insert(k + 1, ResManager.LoadKDString("零", "002409030021100", SubSystemType.GARTEDOR, new object[0]));
                }
                else
                {
                    output = output.Replace(strTemp, nDigit[4].ToString(), k, 2);
                }
            }

            // Lowercase drops the leading 一 of 一十, so 10 to 19 read 十, 十一 and so on, and "100000"
            // becomes 十万.
            if (!bToUpper && output.Length > 1 && ResManager.LoadKDString("一十", "002409030021099", SubSystemType.GARTEDOR, new object[0]) == output.ToString().Substring(0, 2))
            {
                output = output.Remove(0, 1);
            }

            if (negative)
            {
                output = output.Insert(0, bToUpper ? "負" : "负");
            }

            return output.ToString();
        }

        /// <summary>
        /// 处理数值的小数部分
        /// </summary>
        private string ConvertFractional(string strFractional, bool bToUpper)
        {
            // Each digit maps directly, with no zero collapsing. The first four digits get 角, 分, 厘
            // and 毫, and any later digits get no unit. Lowercase "50" gives 五角零分, and "12345"
            // gives 一角二分三厘四毫五.
            char[] chars = strFractional.ToCharArray();
            StringBuilder output = new StringBuilder();

            if (bToUpper)
            {
                for (int i = 0; i < chars.Length; i++)
                {
                    output.Append(chnUpperText[chars[i] - '0']);
                    if (i < 4)
                    {
                        output.Append(chnUpperFractional[i]);
                    }
                }
            }
            else
            {
                for (int i = 0; i < chars.Length; i++)
                {
                    output.Append(chnLowerText[chars[i] - '0']);
                    if (i < 4)
                    {
                        output.Append(chnLowerFractional[i]);
                    }
                }
            }
            return output.ToString();
        }
    }
}
