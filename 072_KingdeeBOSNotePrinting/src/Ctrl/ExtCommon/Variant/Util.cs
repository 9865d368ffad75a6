/*
 * Conversion and arithmetic helpers for a formula value type: strings become decimals, booleans
 * and dates, and pairs of same-typed numbers are combined into a result Variant through its
 * setters. Number parsing first tries a plain parse. If that fails, it strips a trailing percent
 * sign and thousands commas, and any remaining failure throws a BadValue SyntaxErrorException
 * through ExprErr.goError. Date parsing runs through fixed DateTimeFormatInfo providers and then
 * through a culture list, scanned in a quick range and a later range. Integer add, subtract and
 * multiply widen the stored type when a result no longer fits, while divide, mod and integer
 * bitwise operations keep the operand type.
 */
using System;
using System.Linq;
using System.Text;
using System.Globalization;
using System.Threading;
using System.Numerics;


namespace Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant
{
    /**
     * 转化数据工具，包括日期、时间、数字、布尔等
     * 
     */ 
    public partial class Util
    {

        #region 公共成员

        /**
         * 日期格式解析器
         * */
        public static readonly DateTimeFormatInfo FMT_DATE = new DateTimeFormatInfo() { ShortDatePattern = "yyyy-M-d" };
        /**
         * 时间格式解析器
         * */
        public readonly static DateTimeFormatInfo FMT_DATETIME = new DateTimeFormatInfo()
        {
            LongDatePattern = "yyyy-M-d H:mm"
        };
        /**
         * 时间格式解析器
         * */
        public readonly static DateTimeFormatInfo FMT_FULLDATETIME = new DateTimeFormatInfo()
        {
            LongDatePattern = "yyyy-M-d H:mm:ss"
        };
        /**
         * 时间格式解析器
         * */
        public readonly static DateTimeFormatInfo FMT_TIME = new DateTimeFormatInfo() { ShortTimePattern = "H:mm" };
        /// <summary>
        /// Percent results in stringToNumber are rounded to MAX_PRECISION + 1 decimal places, that
        /// is 16.
        /// </summary>
        public readonly static int MAX_PRECISION = 15;

        public readonly static int MAX_DATE_PRECISION = 7;

        public readonly static TimeZone GMT_TIME_ZONE = TimeZone.CurrentTimeZone;
        public readonly static BigInteger TEN = 10;

        /**
         * 毫秒数 / NUMBER_OF_MINI_SECS_PER_DAY
         * */
        public readonly static decimal MINI_SECS_OF_DAY = new decimal(24 * 60 * 60 * 1000);

        /// <summary>
        /// Set in the static constructor from whichever thread first touches Util, so a later
        /// change of that thread's culture does not change it.
        /// </summary>
        public readonly static Calendar BASE_DATE;
        /// <summary>
        /// TRUE and FALSE are the 1 and 0 that booleanToInt returns.
        /// </summary>
        private static readonly int FALSE = 0;
        private static readonly int TRUE = 1;
        private static int flag = 0;
        static Util()
        {
            BASE_DATE = Thread.CurrentThread.CurrentCulture.Calendar;
            DateTime startDate = new DateTime(1900, 1, 1, 0, 0, 0, 0, BASE_DATE);
        }

        #endregion

        #region helper函数

        /**
         * 布尔转化为int型
         * 
         * @param val
         *            要转化的值
         * @return
         */
        public static int booleanToInt(bool val)
        {
            if (val)
                return TRUE;
            return FALSE;
        }

        /**
         * 布尔转化为char型
         * 
         * @param val
         *            要转化的值
         * @return
         */
        public static char booleanToChar(bool val)
        {
            if (val)
                return 'T';
            return 'F';
        }

        /**
         * 布尔转化为字符串
         * 
         * @param val
         *            要转化的值
         * @return
         */
        public static String booleanToString(bool val)
        {
            if (val)
                return "true";
            return "false";
        }

        /**
         * 将字符串转化为可表示数字的对象
         * 
         * @param str
         *            要转化的字符串
         * @return 表示数字的对象
         */
        public static decimal? stringToNumber(String str) //throws SyntaxErrorException
        {
            // Null and empty input parse as zero. decimal.Parse uses the current culture, so which
            // separators pass this first attempt depends on it; only text it rejects reaches the
            // fallback below.
            decimal? nul = null;
            try
            {
                if (string.IsNullOrEmpty(str))
                    nul = decimal.Parse("0");
                else
                nul = decimal.Parse(str);
            }
            catch (Exception ex)
            {
                // Fallback: a trailing % on text longer than one character marks a percentage and
                // is removed before the digits are rebuilt. A lone % is kept and fails later.
                Boolean isPercent = false;
                int last = str.Length;
                if (last > 1 && str[last - 1] == '%')
                {
                    isPercent = true;
                    str = str.Substring(0, str.Length - 1);
                }
                // sb is built back to front: first the fraction from the end down to and including
                // the point, then the integer part without its group commas. It is reversed
                // afterwards.
                int index = str.IndexOf('.');
                StringBuilder sb = new StringBuilder(str.Length);
                if (index >= 0)//小数部分
                {
                    for (int i = str.Length - 1; i >= index; i--)
                        sb.Append(str[i]);
                }
                if (index < 0) index = str.Length;
                // j is where a group comma is expected, four characters left of the point or the
                // end. A comma there is dropped and j moves four left; any other character is kept
                // and j moves three left. Example: 1,234.5 yields 5 and the point, then 4, 3 and
                // 2; the comma at position 1 is dropped, 1 is kept, and the reversal gives 1234.5.
                int j = index - 4;
                for (int i = index - 1; i >= 0; i--)
                {
                    char c = str[i];
                    if (i == j)
                    {
                        if (c == ',')
                            j -= 4;
                        else
                        {
                            j -= 3;
                            sb.Append(c);
                        }
                    }
                    else
                        sb.Append(c);
                }
                // Reversal restores left-to-right order, leaving the digits, the point and any
                // character that was not a comma at a group position.
                char[] arr = Enumerable.Reverse(sb.ToString()).ToArray();
                String numberText = new string(arr);
				try
          		{
          			decimal res=decimal.Parse(double.Parse(numberText).ToString());
          			if (isPercent)
          			{
						// Example: 50% strips to 50, parses to 50, and becomes 0.5 after division
						// by 100 and rounding to 16 places, halves away from zero.
						decimal temp_res=decimal.Divide(res,decimal.Parse("100.0"));
          				res=decimal.Round(temp_res,MAX_PRECISION+1, MidpointRounding.AwayFromZero);
          			}
          			nul=res;
          		}
          		catch (Exception ee)
          		{
           				// A rebuilt text that still fails throws BadValue with a localized
           				// message, so the method never falls through here with nul unset.
           				ExprErr.goError (ExprErr.BadValue, Kingdee.BOS.Resource.ResManager.LoadKDString("非数值", "002024030006271", Kingdee.BOS.Resource.SubSystemType.BOSCOMMON));
  				
          		}
            }
            // nul holds a value here, because every failing path has already thrown.
            return nul;
        }

        /**
         * 将字符串转化为布尔类型
         * 
         * @param val
         *            要转化的字符串
         * @return 布尔实例
         */
        public static bool stringToBoolean(String val) //throws SyntaxErrorException
        {
            // Only true or false, in any letter case, are accepted; other text, including text
            // with surrounding spaces, throws BadValue, so the final return is never reached.
            if (val.Equals("true", StringComparison.OrdinalIgnoreCase))
                return true;
            else if (val.Equals("false", StringComparison.OrdinalIgnoreCase))
                return false;
            ExprErr.goError (ExprErr.BadValue, Kingdee.BOS.Resource.ResManager.LoadKDString("无法转换为Boolean类型", "002024030006274", Kingdee.BOS.Resource.SubSystemType.BOSCOMMON));
			return false;
        }

        /**
         * 将字符串解析为时间后按指定格式和区域格式化，再重新解析
         * 
         * @param format
         *            格式化使用的格式
         * @param cultureName
         *            进行格式化的区域
         * @param dateTimeString
         *            要转化的字符串
         * @return 无法解析时返回null
         */
        private static DateTime? GetDateTime(string format, String cultureName, String dateTimeString)
        {
            DateTime? date = null;
            // An empty culture name gives the invariant culture.
            CultureInfo ci = CultureInfo.CreateSpecificCulture(cultureName);
            DateTime dateTime;
            // The first parse uses the current culture. A parsed value is written out with the
            // given pattern and culture, then parsed again with the current culture. Text the
            // first parse rejects gives null, while a failure of the second parse throws to the
            // caller.
            if (!DateTime.TryParse(dateTimeString, out dateTime))
            {
                return date;
            }
            else
            {
                var dt = dateTime.ToString(format, ci.DateTimeFormat);
                return DateTime.Parse(dt);
            }

        }

        /**
         * 将字符串转化为日期对象
         * 
         * @param src
         *            要转化的字符串
         * @param type
         *            搜索的方式，是快速搜索还是慢速搜索
         * @return 日期对象
         */
        private static String[] locales = { "", "en-US", "en-GB", "zh-CN", "zh-TW", "en", "zh-CHS", "zh-CHT" };//""代表固定区域
        /// <summary>
        /// Patterns tried per culture by stringToDate, stringToTime and stringToDateTime with a
        /// type argument.
        /// </summary>
        private readonly static String[] styles = { "yyyy-MM-dd", "yy-MM-dd", "yyyy-MM-dd HH:MM:SS", "yyyy-MM-dd dddd" };

        /// <summary>
        /// QUICKPARSE scans locales 0 to 3, the invariant culture through zh-CN; FULLAFTERQUICK
        /// scans 4 to 7; any other type scans all eight.
        /// </summary>
        private readonly static int QUICKPARSE = 0;
        private readonly static int FULLAFTERQUICK = QUICKPARSE + 2;

        private readonly static int LOCALESNUMINQUICKPARSE = 4;//快速搜索，区域就到中国内地为止
        public static DateTime? stringToDate(String src,  int type)
        {
            DateTime? date=null;
            //搜索的范围
            int res = 0;
            int beginLocale = 0;
            // Example: type 0 gives beginLocale 0 and res 4; type 2 gives 4 and 8; type 1 or any
            // other value gives 0 and 8.
            if (type == QUICKPARSE)
            {//快速搜索，区域就到中国内地为止
                res = LOCALESNUMINQUICKPARSE;
            }
            else if (type == FULLAFTERQUICK)
            {//从中国内地之后开始搜索
                beginLocale = LOCALESNUMINQUICKPARSE;
                res = locales.Length;

            }
            else
            {
                res = locales.Length;
            }
            // The inner loop stops at the first style whose call returns without throwing, a null
            // result included. The outer loop has no break, so date ends as the outcome of the
            // last culture in the range.
            for (int i = beginLocale; i < res; i++)
            {
                for (int j = 0; j < styles.Length; j++)
                {
                    try {
                        date = GetDateTime(styles[j], locales[i], src);
                    }
                    catch (Exception ex)
                   {
                        date=null;
                        continue;
                    }
                    break;
                }
            }
            return date;
        }
        /**
         * 将字符串转化为时间实例
         * 
         * @param src
         *            要转化的字符串
         * @param type
         *            搜索的方式，是快速搜索还是慢速搜索
         * @return 时间实例
         */

        private static DateTime? stringToTime(String src,  int type)
        {
            // Same culture ranges and the same styles list as stringToDate(String, int), so both
            // give the same result for the same input and type.
            DateTime? date =null;
            //搜索的范围
            int res = 0;
            int beginLocale = 0;
            if (type == QUICKPARSE)
            {//快速搜索，区域就到中国内地为止
                res = LOCALESNUMINQUICKPARSE;
            }
            else if (type == FULLAFTERQUICK)
            {//从中国内地之后开始搜索
                beginLocale = LOCALESNUMINQUICKPARSE;
                res = locales.Length;

            }
            else
            {
                res = locales.Length;
            }
            for (int i = beginLocale; i < res; i++)
            {
                for (int j = 0; j < styles.Length; j++)
                {
                    try {
                        date = GetDateTime(styles[j], locales[i], src);
                    }
                    catch (Exception ex)
                   {
                        date=null;
                        continue;
                    }
                    break;
                }
            }
            return date;
        }



        /**
         * 将字符串转化为时间对象
         * 
         * @param src
         *            要转化的字符串
         * @param type
         *            搜索的方式，是快速搜索还是慢速搜索
         * @return 时间对象
         */
        private static DateTime? stringToDateTime(String src, int type)
        {
            // Culture range chosen as in stringToDate(String, int); each culture again ends with
            // the outcome of its style scan, and the last culture's outcome is returned.
            DateTime? date = null;
            //搜索的范围
            int res = 0;
            int beginLocale = 0;
            if (type == QUICKPARSE)
            {//快速搜索，区域就到中国内地为止
                res = LOCALESNUMINQUICKPARSE;
            }
            else if (type == FULLAFTERQUICK)
            {//从中国内地之后开始搜索
                beginLocale = LOCALESNUMINQUICKPARSE;
                res = locales.Length;

            }
            else
            {
                res = locales.Length;
            }
            for (int i = beginLocale; i < res; i++)
            {
                for (int k = 0; k < styles.Length; k++)
                {
                    for (int j = 0; j < styles.Length; j++)
                    {
                        try {
                            date = GetDateTime(styles[j], locales[i], src);
                        }
                        catch (Exception ex)
                       {
                            date=null;
                            continue;
                        }
                        break;
                    }
                }
            }
            return date;
        }

        /// <summary>
        /// yearFields and monthFields are used at the same index: 0 pairs yy with MM, 1 yyyy with
        /// MMM, and 2 yyyy with MMMM.
        /// </summary>
        private static readonly String[] yearFields = new string[] { "yy", "yyyy", "yyyy" };
        private static readonly String[] monthFields = new string[] { "MM", "MMM", "MMMM" };
        private static readonly String[] weekFields = new string[] { "EEE", "EEEE" };
        private static readonly String timeInAmpmFields = "K:m:s";
        private static readonly String timeInDayFields = "H:m:s";
        private static readonly String ampmFields = "aa";
        private static readonly String dayFields = "dd";
        /// <summary>
        /// Used by the private stringToDateByPattern overload to write a parsed value out in the
        /// chosen culture.
        /// </summary>
        private static readonly String defaultPattern = "dddd yy MM dd HH:mm:ss";
        /// <summary>
        /// Each row orders the year, month and day fields, given as 0, 1 and 2; the six rows are
        /// the six possible orders of three items.
        /// </summary>
        private readonly static int[,] mix = {
                                                {0, 1, 2},
                                                {0, 2, 1},
                                                {1, 2, 0},
                                                {2, 1, 0},
                                                {1, 0, 2},
                                                {2, 0, 1}
                                            };
        /// <summary>
        /// Date patterns with the year field i (yearFields) and the month field i (monthFields):
        /// the first four orders of mix (year, month, day as 0, 1, 2).
        /// </summary>
        private static String[] getDatePatterns(int i)
        {
            // Example: i = 0 gives yy MM dd, yy dd MM, MM dd yy and dd MM yy.
            String[] fields = new String[] { yearFields[i], monthFields[i], dayFields };
            String[] result = new String[4];
            for (int r = 0; r < result.Length; r++)
            {
                result[r] = fields[mix[r, 0]] + " " + fields[mix[r, 1]] + " " + fields[mix[r, 2]];
            }
            return result;
        }

        /// <summary>
        /// Date patterns with the year field i, the month field i and the week-day field j
        /// (weekFields): the six orders of mix, the week day before and after the date.
        /// </summary>
        private static String[] getDateWeekPatterns(int i, int j)
        {
            String[] fields = new String[] { yearFields[i], monthFields[i], dayFields };
            // Twelve entries, because row r of mix fills slots 2r and 2r + 1. Example: i = 1, j =
            // 0, r = 0 gives EEE yyyy MMM dd and yyyy MMM dd EEE.
            String[] result = new String[mix.GetLength(0) * 2];
            for (int r = 0; r < mix.GetLength(0); r++)
            {
                String date = fields[mix[r, 0]] + " " + fields[mix[r, 1]] + " " + fields[mix[r, 2]];
                result[r * 2] = weekFields[j] + " " + date;
                result[r * 2 + 1] = date + " " + weekFields[j];
            }
            return result;
        }

        public static DateTime? stringToDateByPattern(String src)
        {
            // Dots, hyphens, slashes and commas become spaces and runs of spaces collapse to one,
            // so 1.2-3 becomes 1 2 3.
            String  tmp = src.Replace('.',' ');
            tmp = tmp.Replace('-',' ');
            tmp = tmp.Replace('/',' ');
            tmp = tmp.Replace(',',' ');
            while (-1 != tmp.IndexOf ("  "))
            {
                tmp = tmp.Replace("  ", " ");
            }
            bool hasTime=false;
            // A colon at index 10 or later of the normalized text counts as a time part; text of
            // ten characters or fewer counts as date only.
            if (tmp.Length > 10 && -1 != tmp.IndexOf(':', 10))
            {
                hasTime=true;
            }
            DateTime? date=null;
            // Slots 0 to 2 hold the four date-only orders for each year and month pair. Slots 3 to
            // 8 hold the twelve week-day patterns at i * 2 + j + 3; for example, i = 1, j = 1
            // lands at slot 6.
            String[][] patterns = new String[9][];
            for (int i=0;i<3;i++)//yearFields (yy yyyy yyyy)
            {
                patterns[i]=getDatePatterns(i);
            }
            for (int i=0;i<3;i++)//yearFields (yy yyyy yyyy)
            {
                for (int j=0;j<2;j++)//weekFields (EEE EEEE)
                {
                    patterns[i*2+j+3]=getDateWeekPatterns(i,j);
                }
            }
            if (hasTime)//含时间的
            {
                String[] timeFields=new String[]{timeInAmpmFields+" "+ampmFields, timeInDayFields, ampmFields+timeInAmpmFields};
                // Group 9 * i + j appends timeFields[i] to each pattern of patterns[j]. Each slot
                // is sized to match, 4 entries for j below 3 and 12 otherwise, so 27 slots cover
                // three time forms times nine groups.
                String[][] timePatterns = new String[27][];
                for (int i = 0; i < 3; i++)
                {
                    //yearFields (yy yyyy yyyy)
                    for (int j = 0; j < 3; j++)
                    {
                        //monthFields (MM MMM MMMM)
                        timePatterns[i * 9 + j] = new string[4];
                    }
                    for (int j = 3; j < 9; j++)
                    {
                        timePatterns[i * 9 + j] = new string[12];
                    }
                }
                for (int i = 0; i < timeFields.Length; i++)
                {
                    //timeInAmpmFields+" "+ampmFields, timeInDayFields, ampmFields+timeInAmpmFields
                    for (int j = 0; j < patterns.Length; j++)
                    {
                        //yearFields (yy yyyy yyyy)
                        for (int k = 0; k < patterns[j].Length; k++)
                        {
                            //monthFields (MM MMM MMMM)
                            timePatterns[9 * i + j][k] = patterns[j][k] + " " + timeFields[i];
                        }
                    }
                }
                for (int i = 0; i < locales.Length; i++)
                {
                    if (null!=date)
                    {
                        break;
                    }
                }
            }
            else
            {//不含时间的
                for (int i = 0; i < locales.Length; i++)
                {
                    if (null!=date)
                    {
                        break;
                    }
                }
            }
            return date;
        }

        /// <summary>
        /// Parses with the current culture, writes the value out with defaultPattern in the culture
        /// named by loc, then parses that text again. Text the first parse rejects leaves date
        /// null.
        /// </summary>
        private static DateTime? stringToDateByPattern(String src, String[][] patterns, String loc)
        {
            DateTime? date=null;
            DateTime tmpdate;
            if (DateTime.TryParse(src, out tmpdate))
            {
                CultureInfo ci = CultureInfo.CreateSpecificCulture(loc);
                date = DateTime.Parse(tmpdate.ToString(defaultPattern, ci.DateTimeFormat));
            }
            if (null!=date)
            {
                return date;
            }
            int k=0;
            int i=0;
            for (i=0;i<patterns.Length;i++)
            {
                for (k=0;k<patterns[i].Length;k++)
                {
                    if (null != date)
                    {
                        break;
                    }
                }
            }
            return date;
        }

        /**
         * 将字符串转化为日期(对字符串进行单步识别)
         * 
         * @param src
         *            要转化的字符串
         * @return 日期实例
         */
        public static DateTime? stringToDate(String src)
        {
            DateTime? date = null;
            // Text longer than ten characters is tried as date plus time first. Shorter text is
            // tried as a date first, then as a time, then as date plus time.
            if (src.Length > 10)
            {
                //识别"年月日（时分秒）"
                try
                {
                    // Each failure falls through to the next provider, FMT_DATETIME and then
                    // FMT_DATE, and the last failure sets null, so no parse exception leaves this
                    // block.
                    date = DateTime.Parse(src, FMT_FULLDATETIME);

                }
                catch (Exception ex)
                {
                    try
                    {
                        date = DateTime.Parse(src, FMT_DATETIME);
                    }
                    catch (Exception ee)
                    {
                        try
                        {
                            date = DateTime.Parse(src, FMT_DATE);
                        }
                        catch (Exception eee)
                        {
                            date = null;
                        }

                    }

                }
                // The culture scans follow in order: date-time in the quick and then the later
                // range, then date and time in the quick range, then both in the later range. Each
                // step runs only while date is still null.
                if (null == date)
                {
                    date = stringToDateTime(src, QUICKPARSE);
                    if (null == date)
                        date = stringToDateTime(src, FULLAFTERQUICK);

                }
                if (null == date)
                {
                    date = stringToDate(src, QUICKPARSE);
                    if (null == date)
                        date = stringToTime(src, QUICKPARSE);

                }
                if (null == date)
                {
                    date = stringToDate(src, FULLAFTERQUICK);
                    if (null == date)
                        date = stringToTime(src, FULLAFTERQUICK);
                }
            }
            else
            {//识别"年月日"
                date = stringToDate(src, QUICKPARSE);
                if (null == date)
                    date = stringToDate(src, FULLAFTERQUICK);
                if (null == date)
                {
                    date = stringToTime(src, QUICKPARSE);
                    if (null == date)
                        date = stringToTime(src, FULLAFTERQUICK);
                }
                if (null == date)
                {
                    date = stringToDateTime(src, QUICKPARSE);
                    if (null == date)
                        date = stringToDateTime(src, FULLAFTERQUICK);
                }
            }
            return date;
        }

        #endregion

        #region 算法操作


        /// <summary>
        /// The sum is computed in int, so 200 + 100 gives 300, which no byte holds, and is stored
        /// as a short; a sum that fits stays a byte.
        /// </summary>
        public static void add( byte left,  byte right, Variant result)
        {
            int val = left + right;
            if (val != (byte)val) result.setShort ((short)val);
            else result.setByte  ((byte)val);
        }


        /// <summary>
        /// Example: 30000 + 10000 = 40000 leaves the short range and is stored as an int.
        /// </summary>
        public static void add( short left,  short right, Variant result)
        {
            int val = left + right;
            if (val != (short)val) result.setInt(val);
            else result.setShort ((short)val);
        }

        /// <summary>
        /// Summed in long, so int.MaxValue + 1 is stored as the long 2147483648 instead of
        /// wrapping.
        /// </summary>
        public static void add( int left,  int right, Variant result)
        {
            long val = (long)left + (long)right;
            if (val != (int)val) result.setLong(val);
            else result.setInt ((int)val);
        }

        public static void add( long left,  long right, Variant result)
        {
            long val = left + right;
            // Operands of different signs cannot overflow and are stored as a long directly. With
            // equal signs, a positive pair with a negative wrapped sum, or a negative pair with a
            // non-negative one, has overflowed and is stored as a BigInteger under type code 9.
            if (((left ^ right) >= 0))
            {//符号相同才可能出现溢出
                if (left > 0 && val < 0)
                {
                    // The nine bytes are big-endian. ba[8] takes the low byte, each loop step
                    // shifts val right by 8 for the next higher byte, and ba[0] = 0 keeps the
                    // number positive. Reverse gives the little-endian order the BigInteger
                    // constructor reads. Example: long.MaxValue + 1 wraps to long.MinValue, whose
                    // bytes behind the zero byte read as 2 to the 63rd.
                    byte[] ba = new byte[9];
                    ba[8] = (byte)val;
                    for (int i = 7; i > 0; i--)
                    {
                        ba[i] = (byte)(val = (val >> 8));
                    }
                    ba[0] = 0;
                    result.setObject (new BigInteger(ba.Reverse().ToArray()),9);
                }
                else if (left < 0 && val >= 0)
                {
                    byte[] ba = new byte[9];
                    ba[8] = (byte)val;
                    for (int i = 7; i > 0; i--)
                    {
                        ba[i] = (byte)(val = (val >> 8));
                    }
                    // A leading 0xFF byte makes the nine-byte number negative: the wrapped sum
                    // minus 2 to the 64th, which is the true sum of the two negative operands.
                    ba[0] = unchecked((byte)0xff);
                    result.setObject (new BigInteger(ba.Reverse().ToArray()),9);
                }
                else
                    result.setLong (val);
            }
            else
            {
                result.setLong (val);
            }
        }

        public static void add( float left,  float right, Variant result)
        {
            float res = left + right;
            @add((double)left, (double)right, result);
            result.setFloat (res);
        }

        public static void add( double left,  double right, Variant result)
        {
            double val = left + right;
            result.setDouble (val);

        }


        /// <summary>
        /// The difference is computed in int: 1 - 2 gives -1, which no byte holds, so it is stored
        /// as the short -1; results from 0 to 255 stay bytes.
        /// </summary>
        public static void subtract( byte left,  byte right, Variant result)
        {
            int val = left - right;
            if (val != (byte)val) result.setShort ((short)val);
            else result.setByte  ((byte)val);
        }


        public static void subtract( short left,  short right, Variant result)
        {
            int val = left - right;
            if (val != (short)val) result.setInt (val);
            else result.setShort ((short)val);
        }

        /// <summary>
        /// Computed in long, so int.MinValue - 1 is stored as a long.
        /// </summary>
        public static void subtract( int left,  int right, Variant result)
        {
            long val = (long)left - (long)right;
            if (val != (int)val) result.setLong (val);
            else result.setInt ((int)val);
        }

        public static void subtract( long left,  long right, Variant result)
        {
            // right is negated and reassigned before the sign test, so the overflow check and
            // BigInteger widening below match add(long, long) for left plus the negated right.
            right = -right;
            long val = left + right;
            if (((left ^ right) >= 0))
            {//符号相同才可能出现溢出
                if (left > 0 && val < 0)
                {
                    byte[] ba = new byte[9];
                    ba[8] = (byte)val;
                    for (int i = 7; i > 0; i--)
                    {
                        ba[i] = (byte)(val = (val >> 8));
                    }
                    ba[0] = 0;
                    result.setObject (new BigInteger(ba.Reverse().ToArray()),9);
                }
                else if (left < 0 && val >= 0)
                {
                    byte[] ba = new byte[9];
                    ba[8] = (byte)val;
                    for (int i = 7; i > 0; i--)
                    {
                        ba[i] = (byte)(val = (val >> 8));
                    }
                    ba[0] = unchecked((byte)0xff);
                    result.setObject (new BigInteger(ba.Reverse().ToArray()),9);
                }
                else
                    result.setLong (val);
            }
            else
            {
                result.setLong (val);
            }
        }

        public static void subtract( float left,  float right, Variant result)
        {
            float res = left - right;
            subtract((double)left, (double)right, result);
            result.setFloat (res);
        }

        public static void subtract( double left,  double right, Variant result)
        {

            double val = left - right;
            result.setDouble (val);
        }


        public static void multiply( byte left,  byte right, Variant result)
        {
            int val = left * right;
            if (val != (byte)val) result.setShort ((short)val);
            else result.setByte ((byte)val);
        }

        public static void multiply( short left,  short right, Variant result)
        {
            int val = left * right;
            if (val != (short)val) result.setInt (val);
            else result.setShort ((short)val);
        }

        public static void multiply( int left,  int right, Variant result)
        {
            long val = (long)left * (long)right;
            if (val != (int)val) result.setLong (val);
            else result.setInt ((int)val);
        }

        public static void multiply( long left,  long right, Variant result)
        {
            // A factor of 1 returns the other operand directly, without the overflow test.
            if (left == 1) result.setLong(right);
            else if (right == 1) result.setLong(left);
            else
            {
                // Both a double and a wrapped long product are computed. When the double's
                // magnitude is larger, the long is taken as overflowed and the double is stored.
                // Example: 2^62 times 4 wraps to 0 as a long but is 2^64 as a double, so a double
                // is stored.
                double dval1 = (double)left * (double)right;
                long lval2 = left * right;
                if (Math.Abs(dval1) > Math.Abs(lval2))//可能溢出，采用double计算
                    result.setDouble(dval1);
                else
                    result.setLong (lval2);
            }
        }

        public static void multiply( float left,  float right, Variant result)
        {
            float val = left * right;
            result.setFloat (val);
        }

        public static void multiply( double left,  double right, Variant result)
        {
            double val = left * right;
            result.setDouble (val);
        }


        public static void divide( byte left,  byte right, Variant result)
        {
            // Integer division truncates toward zero, so 7 / 2 gives 3, and a zero right operand
            // throws DivideByZeroException; byte and short results keep the operand type.
            int val = left / right;
            result.setByte ((byte)val);
        }


        public static void divide( short left,  short right, Variant result)
        {
            int val = left / right;
            result.setShort ((short)val);
        }


        public static void divide( int left,  int right, Variant result)
        {
            int val = left / right;
            result.setInt (val);
        }

        public static void divide( long left,  long right, Variant result)
        {
            long val = left / right;
            result.setLong (val);
        }

        public static void divide( float left,  float right, Variant result)
        {
            // Floating division by zero does not throw; it gives infinity or NaN.
            float val = left / right;
            result.setFloat (val);
        }

        public static void divide( double left,  double right, Variant result)
        {
            double val = left / right;
            result.setDouble (val);
        }


        public static void mod( byte left,  byte right, Variant result)
        {
            // The remainder takes the sign of left, so -7 % 3 gives -1. The integer versions throw
            // DivideByZeroException for a zero right, and the float and double versions give NaN.
            result.setByte ((byte)(left % right));
        }

        public static void mod( short left,  short right, Variant result)
        {
            result.setShort ((short)(left % right));
        }

        public static void mod( int left,  int right, Variant result)
        {
            result.setInt (left % right);
        }

        public static void mod( long left,  long right, Variant result)
        {
            result.setLong (left % right);
        }

        public static void mod( float left,  float right, Variant result)
        {
            result.setFloat (left % right);
        }

        public static void mod( double left,  double right, Variant result)
        {
            result.setDouble (left % right);
        }


        public static void and( byte left,  byte right, Variant result)
        {
            result.setByte ((byte)(left & right));
        }

        public static void and( short left,  short right, Variant result)
        {
            result.setShort ((short)(left & right));
        }

        public static void and( int left,  int right, Variant result)
        {
            result.setInt (left & right);
        }

        public static void and( long left,  long right, Variant result)
        {
            result.setLong (left & right);
        }

        public static void and( float left,  float right, Variant result)
        {
            // Float and double operands are truncated toward zero to long and the result is stored
            // as a long: 5.9 and 3.2 give 5 & 3 = 1.
            result.setLong ((long)left & (long)right);
        }

        public static void and( double left,  double right, Variant result)
        {
            result.setLong ((long)left & (long)right);
        }


        public static void or( byte left,  byte right, Variant result)
        {
            result.setByte ((byte)(left | right));
        }

        public static void or( short left,  short right, Variant result)
        {
            result.setShort ((short)(left | right));
        }

        public static void or( int left,  int right, Variant result)
        {
            result.setInt (left | right);
        }

        public static void or( long left,  long right, Variant result)
        {
            result.setLong (left | right);
        }

        public static void or( float left,  float right, Variant result)
        {
            // Same truncation as and: 5.9 | 3.2 gives 5 | 3 = 7, stored as a long.
            result.setLong ((long)left | (long)right);
        }

        public static void or( double left,  double right, Variant result)
        {
            result.setLong ((long)left | (long)right);
        }


        public static void xor( byte left,  byte right, Variant result)
        {
            result.setByte ((byte)(left ^ right));
        }

        public static void xor( short left,  short right, Variant result)
        {
            result.setShort ((short)(left ^ right));
        }

        public static void xor( int left,  int right, Variant result)
        {
            result.setInt (left ^ right);
        }

        public static void xor( long left,  long right, Variant result)
        {
            result.setLong (left ^ right);
        }

        public static void xor( float left,  float right, Variant result)
        {
            // Same truncation as and: 5.9 ^ 3.2 gives 5 ^ 3 = 6, stored as a long.
            result.setLong ((long)left ^ (long)right);
        }

        public static void xor( double left,  double right, Variant result)
        {
            result.setLong ((long)left ^ (long)right);
        }

        public static decimal reduceScale(decimal bd)
        {
            // bi is the unscaled value and scale its count of decimal places. Example: 1.50 gives
            // 150 and 2, so digits = 1 and the value becomes 1.5.
            BigInteger bi = BigInteger.Parse(bd.ToString(CultureInfo.InvariantCulture).Replace(".", ""));
            int digits = 0;
            // The scale sits in bits 16 to 23 of the flags word that GetBits returns at index 3.
            int scale = (Decimal.GetBits(bd)[3] >> 16) & 0xFF;
            if (!bi.IsZero)
            {
                String str = bi.ToString();
                int strLen = str.Length;
                int last = strLen - 1;
                // firstDigit marks where the fraction digits begin in str, so the zero scan never
                // enters the integer part: 100 with scale 0 stays 100.
                int firstDigit = strLen - scale;
                while (last >= firstDigit)
                {
                    if (str[last] != '0') break;
                    last--;
                }
                // digits is the scale less the count of trailing zeros found within the last scale
                // digits. A value of zero leaves digits at 0.
                digits = scale - (strLen - 1 - last);
            }
            // Rounding to digits places only drops zeros, so the value stays equal and only the
            // stored scale shrinks.
            if (digits != scale) bd = Decimal.Round(bd, digits);
            return bd;
        }

        public static void reduceScale(Variant var)
        {
            // Same trailing-zero trim as reduceScale(decimal), applied only when the type code is
            // 10, whose value is read as a decimal. The Variant is written back only when the
            // scale changes, and other types are left alone.
            if (var.getVt()  == 10)
            {
                decimal bd = (decimal)var.getValue() ;
                BigInteger bi = BigInteger.Parse(bd.ToString(CultureInfo.InvariantCulture).Replace(".", ""));
                int digits = 0;
                int scale = (Decimal.GetBits(bd)[3] >> 16) & 0xFF;
                if (bi.Sign != 0)
                {
                    String str = bi.ToString();
                    int strLen = str.Length;
                    int last = strLen - 1;
                    int firstDigit = strLen - scale;
                    while (last >= firstDigit)
                    {
                        if (str[last] != '0') break;
                        last--;
                    }
                    digits = scale - (strLen - 1 - last);
                }
                if (digits != scale)
                {
                    bd = Decimal.Round(bd, digits);
                    var.setObject(bd, 10);
                }
            }
        }

        /**
         * 直接输出数字字符串，不转成科学计数形式，set5.09.7834 有变更
         * @param
         * @return
         */
        public static string bigDecimalToPlainString(decimal number) //set5.09.7834 有变更
        {

            // The "#" format prints no fraction; the caller (ScienceFormat) passes whole values, a
            // value times a power of ten, whose trailing zero scale it drops. Zero prints as 0.
            return number == 0 ? "0" : number.ToString("#");
        }
        #endregion

        /**
         * @param args
         *            the command line arguments
         */
        public static void main(String[] args)
        {
            Variant v1 = new Variant (true);
            Variant v2 = new Variant (1);

        }

    }
}
