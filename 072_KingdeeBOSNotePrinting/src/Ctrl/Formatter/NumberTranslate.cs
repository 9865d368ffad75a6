/*
 * Spells numbers in Chinese numeral style, taking every digit, unit, group, point and minus
 * character from the INumberResource it holds. toDirect swaps each ASCII digit for its character
 * one by one. toNumber splits the integer part into four-digit groups from the right, and trans
 * spells each group, adding unit markers and collapsing runs of zeros. A group marker from the
 * resource follows each non-empty group, and the decimal overload also writes the minus sign and
 * the fraction after the point. The resource and langHabit are read on every call, so set them
 * before converting.
 */
using System;
using System.Text;

//
// 数字转换为不同的语言, 中文小写, 中文大写, 英文, 分隔符也可以任意指定.
// 
// 只要符合一定的样式接口INumerResource,就可以方便的指定转换为何种格式
namespace Kingdee.BOS.NotePrinting.Ctrl.Formatter
{
    /// <summary>
    /// <P> 数字转译类
    /// </summary>
    public class NumberTranslate
    {
        /// <summary>
        /// Empty string that toDirect and trans return for null or empty input.
        /// </summary>
        private static string NULL_STRING = new string(new char[0]);

        private INumberResource resource = null;

        //是否采用习惯性格式
        private bool langHabit = false;

        public static void main(string[] args)
        {
            NumberTranslate path = new NumberTranslate(Formatter.PRCChineseBigNumberResource.getInstance());
        }

        public NumberTranslate(INumberResource resource)
        {
            this.resource = resource;
        }

        public void setNumberResource(INumberResource resource)
        {
            this.resource = resource;
        }

        public bool isLangHabit()
        {
            return langHabit;
        }

        public void setLangHabit(bool langHabit)
        {
            this.langHabit = langHabit;
        }

        /*
        * Long 直接数字转换(如:123 -> 壹贰叁)
        */
        public String toDirect(System.Numerics.BigInteger source)
        {
            char[] cs = source.ToString().ToCharArray();
            for (int idx = 0; idx < cs.Length; idx++)
            {
                // Codes 48–57 are ASCII '0'–'9'. Other characters, such as the '-' of a negative
                // value, pass through, so -123 becomes -壹贰叁 with the uppercase resource.
                if (cs[idx] >= 48 && cs[idx] <= 57)
                {//数字
                    int num = Character.Digit(cs[idx], 10);
                    cs[idx] = resource.getNumber(num);
                }
            }
            return new String(cs);
        }

        /*
         * String 直接数字转换(如:123 -> 壹贰叁)
         */
        public String toDirect(String source)
        {
            // Non-digits such as '.' are kept as they are, so "3.25" becomes 叁.贰伍 with the
            // uppercase resource.
            if (source == null || source.Length == 0)
            {
                return NULL_STRING;
            }
            char[] cs = source.ToCharArray();
            for (int idx = 0; idx < cs.Length; idx++)
            {
                if (cs[idx] >= 48 && cs[idx] <= 57)
                {
                    int num = Character.Digit(cs[idx], 10);
                    cs[idx] = resource.getNumber(num);
                }
            }
            return new String(cs);
        }

        /*
        * 实际转换 500 -> 伍佰
        */
        private String trans(String source, bool needZero)
        {
            // source should have at most four characters, because the unit index length-1-idx must
            // stay within 0–3. needZero puts a zero character before a non-zero first digit.
            if (source == null || source.Length == 0)
                return NULL_STRING;
            String ret = NULL_STRING;
            char[] cs = source.ToCharArray();

            int length = cs.Length;
            // nozero counts zeros since the last non-zero digit, and one zero character stands for
            // the whole run; trailing zeros emit nothing. Tracing 1020: 壹仟, skip 0, 零贰拾, skip 0,
            // giving 壹仟零贰拾. num is -1 for a non-digit, so such characters are skipped like zeros.
            int nozero = 0;
            char numZero = resource.getNumber(0);
            for (int idx = 0; idx < length; idx++)
            {//加入零的判断,如 20 -> 贰拾,200->贰佰, 1020 -> 壹仟零贰拾
                int num = Character.Digit(cs[idx], 10);
                if (num <= 0)
                {
                    nozero++;
                    continue;
                }
                // A zero run before this digit, including a group's leading zeros, becomes one
                // zero character; this is how groups are joined. For example 10501 splits into "1"
                // and "0501", giving 壹万 plus 零伍佰零壹.
                if (nozero > 0 || (idx == 0 && needZero))
                {
                    ret += numZero;
                    nozero = 0;
                }

                //习惯性格式(如: 十 而不是 壹拾)
                if (idx == 0 && num == 1 && isLangHabit()
                        && length - 1 - idx == 1)
                {
                }
                else
                    ret += resource.getNumber(num);
                // A space as unit 0 leaves a trailing space after the ones digit, and Trim removes
                // it. An all-zero group such as "0000" yields an empty string.
                ret += resource.getUnit(length - 1 - idx);
            }
            return ret.Trim();
        }

        /*
        * Right 实际转换 500 -> 伍佰
        */
        private String trans(String source)
        {
            // Spells a group the same way as the two-argument overload but without the needZero
            // option. The lone digit "0" yields the zero character instead of an empty string.
            if (source == null || source.Length == 0)
            {
                return NULL_STRING;
            }
            String ret = NULL_STRING;
            char[] cs = source.ToCharArray();

            int length = cs.Length;
            int nozero = 0;
            char numZero = resource.getNumber(0);
            if ("0".Equals(source))
                return new String(new char[] { numZero });
            else
            {
                for (int idx = 0; idx < length; idx++)
                {
                    int num = Character.Digit(cs[idx], 10);
                    if (num == 0)
                    {
                        nozero++;
                        continue;
                    }
                    if (nozero > 0)
                    {
                        ret += numZero;
                        nozero = 0;
                    }

                    // Only a two-digit group starting with 1 is shortened: with langHabit on, "12"
                    // becomes 拾贰 rather than 壹拾贰. This is decided per group, so 120000 gives 拾贰万.
                    if (idx == 0 && num == 1 && isLangHabit()
                            && length - 1 - idx == 1)
                    {
                        //习惯性格式(如: 十 而不是 壹拾)
                    }
                    else
                        ret += resource.getNumber(num);
                    ret += resource.getUnit(length - 1 - idx);
                }

                return ret.Trim();
            }

        }

        /*
         * 数字整数转换(如:3256010000 -> 叁拾贰亿伍仟陆佰零壹万)
         */
        public String toNumber(String intValue)
        {
            // A '.' or '-' sends the text through decimal.Parse to the decimal overload, and text
            // that fails to parse is returned unchanged. Only plain digit strings continue below.
            int intIndex = intValue.IndexOf(".");
            if (intIndex == -1)
                intIndex = intValue.IndexOf("-");
            if (intIndex != -1)
            {
                try
                {
                    return this.toNumber(decimal.Parse(intValue.ToString()));
                }
                catch (System.Exception)
                {
                    return intValue;
                }
            }
            int length = intValue.Length;

            // nums[0] holds the last four digits, nums[1] the four before them, nums[2] the next
            // four, and nums[3] everything above twelve digits; Math.Max clamps short inputs so
            // missing groups are empty. For "3256010000": nums[0]="0000", nums[1]="5601",
            // nums[2]="32", nums[3]="".
            String[] nums = new String[] {
                                intValue.Substring(Math.Max(0,length - 4),length - Math.Max(0,length - 4)), // [length-4,length)
		                intValue.Substring(Math.Max(0,length - 8), Math.Max(0,length - 4) - Math.Max(0,length - 8)),// [length-8,length-4)
		                intValue.Substring(Math.Max(0,length - 12), Math.Max(0,length - 8) - Math.Max(0,length - 12)),// [length-12,length-8)
		                intValue.Substring(0, Math.Max(0,length - 12))//[0,length-12)
		            };

            /* 估算的长度放大1.5倍 */
            StringBuilder sb = new StringBuilder((int)(length * 1.5));
            bool needZero = false;

            String str = null;
            if (nums[3] != null && nums[3].Length > 0)
            {
                // More than four digits in the top group would overrun the four unit markers, so
                // those digits are read out one by one before group marker 3.
                if (nums[3].Length > 4)
                {
                    sb.Append(toDirect(nums[3])).Append(resource.getGroup(3));
                }
                else
                {
                    str = trans(nums[3]);
                    if (str != null && str.Length > 0)
                    {
                        sb.Append(str).Append(resource.getGroup(3));
                    }
                }

            }

            if (nums[2] != null && nums[2].Length > 0)
            {
                str = trans(nums[2], needZero);
                if (str != null && str.Length > 0)
                {
                    sb.Append(str).Append(resource.getGroup(2));
                }
            }

            if (nums[1] != null && nums[1].Length > 0)
            {
                str = trans(nums[1], needZero);
                // An empty spelling also drops the group marker, so 100000000 gives 壹亿 with no 万.
                if (str != null && str.Length > 0)
                {
                    sb.Append(str).Append(resource.getGroup(1));
                }
            }

            if (nums[0] != null && nums[0].Length > 0)
            {
                // nums[0] equals "0" only when the whole input is "0". The one-argument trans
                // turns it into the zero character, where the two-argument one would return
                // nothing.
                str = "0".Equals(nums[0]) ? trans(nums[0]) : trans(nums[0], needZero);
                if (str != null && str.Length > 0)
                {
                    sb.Append(str);
                }
            }

            return sb.ToString();
        }

        /*
        * Double 数字整数类型转换(如:3.21E9 -> 叁拾贰亿壹仟万)
        */
        public String toNumber(decimal source)
        {
            /* 估算的长度放大1.5倍 */
            StringBuilder sb = new StringBuilder((int)(source.ToString().Length * 1.5));

            // The BigInteger conversion truncates toward zero, and floatValue is the remaining
            // fraction as text. 12.50 gives "12" and "0.50", since decimal keeps the scale and the
            // trailing zero is spelled. -12.5 gives "-12" and "-0.5".
            System.Numerics.BigInteger intValue = new System.Numerics.BigInteger(source);
            String intValueS = intValue.ToString();
            String floatValue = decimal.Subtract(source, decimal.Parse(intValue.ToString())).ToString();

            // The minus character is added only for the two Chinese resource types, then the '-'
            // is cut from both strings. For -0.5 the integer text "0" carries no sign and is left
            // alone. For -12 the fraction "0" becomes empty, so no point is written.
            if (source.CompareTo(decimal.Zero) == -1)
            {//小于0
                if (resource is Formatter.PRCChineseNumberResource)
                {
                    char m = ((Formatter.PRCChineseNumberResource)resource).getMinus();
                    sb.Append(m);
                }
                else if (resource is Formatter.PRCChineseBigNumberResource)
                {
                    char m = ((Formatter.PRCChineseBigNumberResource)resource).getMinus();
                    sb.Append(m);
                }
                if (!"0".Equals(intValueS))
                    intValueS = intValueS.Substring(1);
                floatValue = floatValue.Substring(1);
            }
            int length = intValueS.Length;

            /*
             * 拆分数字进行翻译
             */
            String[] nums = new String[] {
                intValueS.Substring(Math.Max(0,intValueS.Length - 4), intValueS.Length -Math.Max(0,intValueS.Length - 4)),//length-4,length
                intValueS.Substring(Math.Max(0,intValueS.Length - 8), Math.Max(0,intValueS.Length - 4) - Math.Max(0,intValueS.Length - 8)),//length-8,length-4
                intValueS. Substring( Math.Max(0,intValueS.Length - 12), Math.Max(0,intValueS.Length - 8) - Math.Max(0,intValueS.Length - 12)),//length-12,length-8
		            intValueS.Substring(0, Math.Max(0,intValueS.Length - 12))//0,length-12
		            };

            String str = null;
            if (nums[3] != null && nums[3].Length > 0)
            {
                if (nums[3].Length > 4)
                {
                    sb.Append(toDirect(nums[3])).Append(resource.getGroup(3));
                }
                else
                {
                    str = trans(nums[3]);
                    if (str != null && str.Length > 0)
                    {
                        sb.Append(str).Append(resource.getGroup(3));
                    }
                }
            }
            if (nums[2] != null && nums[2].Length > 0)
            {
                str = trans(nums[2]);
                if (str != null && str.Length > 0)
                {
                    sb.Append(str).Append(resource.getGroup(2));
                }
            }

            if (nums[1] != null && nums[1].Length > 0)
            {
                str = trans(nums[1]);
                if (str != null && str.Length > 0)
                {
                    sb.Append(str).Append(resource.getGroup(1));
                }
            }

            if (nums[0] != null && nums[0].Length > 0)
            {
                // Unlike the string overload, every group here uses the one-argument trans, so a
                // zero integer part is spelled: 0.5 gives 零点伍 with the uppercase resource.
                str = trans(nums[0]);
                if (str != null && str.Length > 0)
                {
                    sb.Append(str);
                }
            }

            /*
             * 取小数点后的数字
             */
            if (floatValue != null && floatValue.Length > 2)
            {
                // floatValue looks like "0.25", so Substring(2) skips the leading zero and
                // separator and the digits are read one by one after the point character. 3.25
                // gives 叁点贰伍 in uppercase or 三.二五 in lowercase; a length of 2 or less means no
                // fraction.
                sb.Append(resource.getPoint()).Append(toDirect(floatValue.Substring(2, floatValue.Length - 2)));
            }

            return sb.ToString();
        }
    }
}
