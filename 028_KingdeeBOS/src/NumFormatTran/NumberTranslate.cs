/*
 * Turns digit strings and decimals into number text built from an INumberResource, in two styles.
 * toDirect swaps each ASCII digit for the resource's digit character and leaves every other
 * character alone. toNumber splits the integer part into four-digit groups from the right. trans
 * spells each group with digit characters and position units (getUnit 0 to 3), a group name
 * (getGroup 1 to 3) follows each non-empty group, and any fraction is read digit by digit after
 * getPoint. langHabit only decides whether a leading one before the tens unit is written.
 */
using System;
using System.Text;
using System.Numerics;

namespace Kingdee.BOS.NumFormatTran
{

    /// <summary>
    /// 汉语的阿拉伯数字和大写之间的转换
    /// </summary>
    public class NumberTranslate
    {
        /// <summary>
        /// 注入国际化资源
        /// </summary>
        /// <param name="args">参数</param>
        public static void main(string[] args)
        {
            // Builds a translator over the PRC big-number resource and drops it; nothing is
            // converted or printed.
            new NumberTranslate(PRCChineseBigNumberResource.getInstance());
        }

        private static readonly String NULL_STRING = new String(new char[0]);

        /// <summary>
        /// Off by default; both trans overloads read it through isLangHabit.
        /// </summary>
        private bool langHabit = false;

        /// <summary>
        /// Supplies every digit, unit, group name and point; if it is null, converting any digit
        /// throws.
        /// </summary>
        private INumberResource resource;

        /// <summary>
        /// 构造函数，资源为空
        /// </summary>
        public NumberTranslate(INumberResource resource)
        {
            this.resource = resource;
        }

        /// <summary>
        /// 设置国际化资源
        /// </summary>
        /// <param name="resource">国际化资源,此时语言方式为默认方式，即没有特殊的表达习惯。
        /// 如果需要设置，请调用方法：setLangHabit</param>
        public void setNumberResource(INumberResource resource)
        {
            this.resource = resource;
        }

        /// <summary>
        /// 语言表达方式是否符合普通习惯
        /// </summary>
        /// <returns>如果返回true，
        /// 则说明语言方式表达习惯。如果返回false 则说明语言方式表达法正常。</returns>
        /// <example>
        /// 如在使用中国的PRC方式进行数值顺读转换时 ，中文表达方式如果设置为langHabit=true则会出现 一十五等于 十五这样的表达方式，否则就是 一十五书写法。
        /// 此时的情况主要是语言的表达习惯而已。
        /// </example>
        public bool isLangHabit()
        {
            return this.langHabit;
        }

        /// <summary>
        /// 设置语言表达方式是否符合普通习惯
        /// </summary>
        /// <param name="langHabit">如果设置为true， 则说明语言方式表达习惯。
        /// 如果设置为false则说明语言方式表达法正常。</param>
        /// <example>
        /// 如在使用中国的PRC方式进行数值顺读转换时 ，中文表达方式如果设置为langHabit=true则会出现 一十五等于 十五这样的表达方式，否则就是 一十五书写法。
        /// 此时的情况主要是语言的表达习惯而已。
        /// </example>
        public void setLangHabit(bool langHabit)
        {
            this.langHabit = langHabit;
        }

        /// <summary>
        /// 顺读方式，转换为指定语言的阿拉伯数字
        /// </summary>
        /// <param name="source">表中的source参数 </param>
        public String toDirect(BigInteger source)
        {
            // A negative value keeps its '-', which passes through unchanged: -205 becomes '-'
            // followed by the resource digits for 2, 0 and 5.
            char[] sc = source.ToString().ToCharArray(); 
            for (int i = 0; i < sc.Length; i++)
            {
                //是否が数字
                if (sc[i] >= '0' && sc[i] <= '9')
                {
                    //数値変換
                    int j = Character.Digit(sc[i], 10);
                    //大字のフォマットに変える
                    sc[i] = this.resource.getNumber(j);
                }
            }

            return new String(sc);

        }

        /// <summary>
        /// 顺读方式，转换为指定语言的阿拉伯数字
        /// </summary>
        public String toDirect(String source)
        {
            //入力値がchェックする
            if (source == null || source.Length == 0)
            {
                return NULL_STRING;
            }
            // Only ASCII '0' to '9' are replaced, one for one, so '.' and '-' in '-12.5' stay
            // where they are.
            char[] sc = source.ToCharArray(); ;

            for (int i = 0; i < sc.Length; i++)
            {
                //数字かどうか
                if (sc[i] >= '0' && sc[i] <= '9')
                {
                    //数値に変える
                    int j = Character.Digit(sc[i], 10);
                    //大字のフォマットに変える
                    sc[i] = this.resource.getNumber(j);
                }
            }

            return new String(sc);
        }
        /// <summary>
        /// Spells one group of up to four digits: each non-zero digit becomes its digit character
        /// plus getUnit of its distance from the right, e.g. '1205' gives 1, unit 3, 2, unit 2,
        /// zero, 5, unit 0.
        /// </summary>
        private String trans(String source, bool needZero)
        {
            //input ろかを認識する
            if (source == null || source.Length == 0)
            {
                return NULL_STRING;
            }
            String result = NULL_STRING;
            char[] sc = source.ToCharArray();
            int length = sc.Length;
            int zeroCount = 0;
            char zero = this.resource.getNumber(0);
            for (int i = 0; i < length; i++)
            {
                //数値に変える
                int value = Character.Digit(sc[i], 10);

                // Zeros, and any character that Character.Digit maps to -1, are only counted; a
                // run of zeros at the end of a group is never written, so '1200' ends after the
                // unit for 2.
                if (value <= 0)
                {
                    zeroCount++;
                    continue;
                }
                // A pending run of zeros collapses to one zero character before the next non-zero
                // digit ('1005' gives 1, unit 3, zero, 5, unit 0); needZero true also puts a zero
                // before a non-zero first digit.
                if (zeroCount > 0 || ((i == 0) && (needZero != false)))
                {
                    result += zero;
                    zeroCount = 0;
                }
                // 先頭の十の位が1の場合は1を付けない。(一十->十)
                if (i != 0 || value != 1 || isLangHabit() != true || length - 1 - i != 1)
                {
                    // The digit is dropped only if it is first, equals 1, langHabit is on and it
                    // sits at the tens place, i.e. a two-digit group: '15' then gives unit 1, 5,
                    // unit 0.
                    result += this.resource.getNumber(value);
                }
                result += this.resource.getUnit(length - 1 - i);
            }
            // 最後を変える
            return result.Trim();
        }
        /// <summary>
        /// Spells a group the same way as the two-argument overload, with no leading-zero option,
        /// except that the exact string '0' returns the single zero character instead of an empty
        /// result.
        /// </summary>
        private String trans(String source)
        {
            if (source == null || source.Length == 0)
            {
                return NULL_STRING;
            }
            String result = NULL_STRING;
            char[] sc = source.ToCharArray();
            int length = sc.Length;
            int zeroCount = 0;
            char zero = this.resource.getNumber(0);
            // 全部の数値は0の場合、実装が難しい。
            // この場合一零に直接変換し、特不に対応する。
            if ("0".Equals(source))
            {
                return new String(new char[] { zero });
            }
            for (int i = 0; i < length; i++)
            {
                //数値に変える
                int value = Character.Digit(sc[i], 10);
                if (value == 0)
                {
                    zeroCount++;
                    continue;
                }

                if (zeroCount > 0)
                {
                    result += zero;
                    zeroCount = 0;
                }

                // 先頭の十の位が1の場合は1を付けない。(一十->十)
                if (i != 0 || value != 1 || isLangHabit() != true || length - 1 - i != 1)
                {
                    result += this.resource.getNumber(value);
                }
                result += this.resource.getUnit(length - 1 - i);
            }
            // 最後を変える
            return result.Trim();
        }

        /// <summary>
        /// 転換方式、指定した言語の大字として
        /// </summary>
        /// <param name="intValue"> source intValueからの転換 </param>
        /// <returns> 指定した言語で生成された大字 </returns>
        /// <exception cref="Exception">もし例外が発生した場合、変換エラーで例外が発生した </exception>
        public String toNumber(String intValue)
        {
            // A '.', or failing that a '-', sends the input through decimal parsing; a string with
            // neither is treated as plain digits. A null input throws here.
            int dot = intValue.IndexOf(".");
            if (dot == -1)
            {
                dot = intValue.IndexOf("-");
            }

            if (dot != -1)
            {
                try
                {
                    return this.toNumber(decimal.Parse(intValue.ToString()));
                }
                catch (Exception e)
                {
                    return intValue;
                }
            }
            else
            {
                int index = intValue.Length;
                // group[0] holds the last four digits, group[1] and group[2] hold the next two
                // blocks, and group[3] holds everything left of the last twelve, which may be more
                // than four digits. For '123456789': '6789', '2345', '1', ''.
                String[] group = new String[] { intValue.Substring(Math.Max(0, index - 4), index - Math.Max(0, index - 4)), intValue.Substring(Math.Max(0, index - 8), Math.Max(0, index - 4) - Math.Max(0, index - 8)), intValue.Substring(Math.Max(0, index - 12), Math.Max(0, index - 8) - Math.Max(0, index - 12)), intValue.Substring(0, Math.Max(0, index - 12)) };
                StringBuilder result = new StringBuilder((int)(index * 1.5));
                // It is never changed, so a zero between groups comes only from leading zeros
                // inside the later group: '10005' gives the text for '1', getGroup(1), then zero
                // and 5.
                bool zeroNess = false;
                if (group[3] != null && group[3].Length > 0)
                {
                    // A block longer than four digits is read digit by digit through toDirect,
                    // then getGroup(3) follows.
                    if (group[3].Length > 4)
                    {
                        result.Append(this.toDirect(group[3])).Append(this.resource.getGroup(3));
                    }
                    else
                    {
                        string temp = this.trans(group[3]);
                        if (temp != null && temp.Length > 0)
                        {
                            result.Append(temp).Append(this.resource.getGroup(3));
                        }
                    }
                }
                if (group[2] != null && group[2].Length > 0)
                {
                    string temp = this.trans(group[2], zeroNess);
                    // An all-zero group such as '0000' spells to empty, so neither it nor its
                    // group name is appended: '100000000' yields only the text for '1' plus
                    // getGroup(2).
                    if (temp != null && temp.Length > 0)
                    {
                        result.Append(temp).Append(this.resource.getGroup(2));
                    }
                }
                if (group[1] != null && group[1].Length > 0)
                {
                    string temp = this.trans(group[1], zeroNess);
                    if (temp != null && temp.Length > 0)
                    {
                        result.Append(temp).Append(this.resource.getGroup(1));
                    }
                }
                if (group[0] != null && group[0].Length > 0)
                {
                    // group[0] equals '0' only when the whole input is '0', which yields the zero
                    // character; a last group of '0000' still yields nothing.
                    string temp = "0".Equals(group[0]) ? this.trans(group[0]) : this.trans(group[0], zeroNess);
                    if (temp != null && temp.Length > 0)
                    {
                        result.Append(temp);
                    }
                }

                return result.ToString();
            }
        }

        /// <summary>
        /// 转换方式、现行语言用的大小の转换
        /// <exception cref="Exception">もし例外が発生した場合、変換エラーで例外が発生した </exception>
        /// </summary>
        public String toNumber(decimal source)
        {
            StringBuilder result = new StringBuilder((int)(source.ToString().Length * 1.5));
            //小数点の数部を取得する
            BigInteger value = new BigInteger(source);
            // new BigInteger(decimal) drops the fraction toward zero: 12.34 gives '12' and -0.5
            // gives '0'.
            String valueStr = value.ToString();
            String pointValue;

            //小数部を取得する
            decimal dec = decimal.Subtract(source, decimal.Parse(value.ToString()));
            // The fraction keeps the sign and the decimal's scale: 12.34 gives '0.34', -12.34
            // gives '-0.34', and 12.30 gives '0.30'.
            pointValue = dec.ToString();

            //矫正结果
            if (source.CompareTo(new Decimal(0)) == -1)
            {
                //マイナス
                if (this.resource is PRCChineseNumberResource)
                {
                    // A minus character is written only for the two PRC resource classes; with any
                    // other resource the magnitude is spelled with no sign.
                    char minus = ((PRCChineseNumberResource)this.resource).getMinus();
                    result.Append(minus);
                }
                else if (this.resource is PRCChineseBigNumberResource)
                {
                    char minus = ((PRCChineseBigNumberResource)this.resource).getMinus();
                    result.Append(minus);
                }
                if (!"0".Equals(valueStr))
                {
                    valueStr = valueStr.Substring(1);//"-".Length()
                }
                pointValue = pointValue.Substring(1);
            }

            int index = valueStr.Length;
            //K=1000 M=3,G=4,T=5
            String[] group = new String[] { valueStr.Substring(Math.Max(0, index - 4), index - Math.Max(0, index - 4)), valueStr.Substring(Math.Max(0, index - 8), Math.Max(0, index - 4) - Math.Max(0, index - 8)), valueStr.Substring(Math.Max(0, index - 12), Math.Max(0, index - 8) - Math.Max(0, index - 12)), valueStr.Substring(0, Math.Max(0, index - 12)) };

            if (group[3] != null && group[3].Length > 0)
            {
                if (group[3].Length > 4)
                {
                    result.Append(this.toDirect(group[3])).Append(this.resource.getGroup(3));
                }
                else
                {
                    string temp = this.trans(group[3]);
                    if (temp != null && temp.Length > 0)
                    {
                        result.Append(temp).Append(this.resource.getGroup(3));
                    }
                }
            }
            if (group[2] != null && group[2].Length > 0)
            {
                string temp = this.trans(group[2]);
                if (temp != null && temp.Length > 0)
                {
                    result.Append(temp).Append(this.resource.getGroup(2));
                }
            }
            if (group[1] != null && group[1].Length > 0)
            {
                string temp = this.trans(group[1]);
                if (temp != null && temp.Length > 0)
                {
                    result.Append(temp).Append(this.resource.getGroup(1));
                }
            }
            if (group[0] != null && group[0].Length > 0)
            {
                // Every group here uses single-argument trans, so a lone '0' integer part spells
                // as the zero character, and 0.5 starts with zero.
                string temp = this.trans(group[0]);
                if (temp != null && temp.Length > 0)
                {
                    result.Append(temp);
                }
            }
            //小数点
            if (pointValue != null && pointValue.Length > 2)
            {
                // This runs when the fraction text is longer than '0.'. The digits after '0.' are
                // read one by one, so 12.34 ends with the point, 3 and 4, and 12.00 ends with the
                // point, 0 and 0.
                result.Append(this.resource.getPoint()).
                    Append(this.toDirect(pointValue.Substring(2, pointValue.Length - 2)));
            }
            return result.ToString();
        }
    }
}
