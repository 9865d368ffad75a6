/*
 * Provides the building blocks for parsing spreadsheet-style display format strings and returning
 * formatted text. Node pairs an integer type code with the token text it stands for, and its
 * static instances cover the fixed tokens. Symbols classifies single format characters and maps
 * month and weekday numbers to display names. Option exposes culture and region from a Context,
 * and FormatResult carries the formatted text, a repeat-character index and a red flag.
 * ChinaComparator loads an embedded text resource once and caches it as an IComparable.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

using Kingdee.BOS;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.DigitalStyle
{
    /// <summary>
    /// 节点类需求：该类用于进行格式化文本的分析，通过对排除掉其他类型的字符后，以其下标的形式存储并返回相关信息给上层调用函数。
    /// </summary>

    /// <summary>
    /// 用于进行格式化文本的分析，通过对排除掉其他类型的字符后，以其下标的形式存储并返回相关信息。
    /// </summary>
    public class Node
    {
        /// <summary>
        /// 等价格式 "0"
        /// </summary>
        public const int Int_Digit_zero = 0;
        /// <summary>
        /// 等价格式 “#”
        /// </summary>
        public const int Int_Digit = 1;
        /// <summary>
        /// 等价格式 “？”
        /// </summary>
        public const int Int_Digit_question = 2;
        /// <summary>
        /// 等价格式 "."
        /// </summary>
        public const int Int_Decimal_sep = 3;
        /// <summary>
        /// 年的四位标识 “yyyy”
        /// </summary>
        public const int Int_Year_four = 4;
        /// <summary>
        /// 年的两位标识 “yy”
        /// </summary>
        public const int Int_Year_two = 5;
        /// <summary>
        /// 月的一位标识 “m”
        /// </summary>
        public const int Int_Month_one = 6;
        /// <summary>
        /// 月的两位标识 "mm"
        /// </summary>
        public const int Int_Month_two = 7;
        /// <summary>
        /// 月的三位标识 “mmm”
        /// </summary>
        public const int Int_Month_three = 8;
        /// <summary>
        /// 月的四位标识 “mmmm”
        /// </summary>
        public const int Int_Month_four = 9;
        /// <summary>
        /// 月的五位标识 “mmmmm”
        /// </summary>
        public const int Int_Month_five = 10;
        /// <summary>
        /// 日的一位标识 “d”
        /// </summary>
        public const int Int_Date_one = 11;
        /// <summary>
        /// 日的两位标识 “dd”
        /// </summary>
        public const int Int_Date_two = 12;
        /// <summary>
        /// 日的三位标识 “aaa”， 表示周几
        ///             “aaaa”，返回周XXXX 或者星期XXXX
        ///  </summary>
        public const int Int_Day_three = 13;
        /// <summary>
        /// Type code for the four-letter weekday token "aaaa", used by Day_four below; like
        /// Day_three it lies inside the 4..20 range that isDateTime treats as date/time.
        /// </summary>
        public const int Int_Day_four = 14;
        /// <summary>
        /// 时的一位标识 “h”
        /// </summary>
        public const int Int_Hour_one = 15;
        /// <summary>
        /// 时的两位标识 “hh”
        /// </summary>
        public const int Int_Hour_two = 16;
        /// <summary>
        /// 分的一位标识 “m”
        /// </summary>
        public const int Int_Mintue_one = 17;
        /// <summary>
        /// 分的两位标识 “mm”
        /// </summary>
        public const int Int_Mintue_two = 18;
        /// <summary>
        /// 秒的一位标识 “s”
        /// </summary>
        public const int Int_Second_one = 19;
        /// <summary>
        /// 秒的两位标识 "ss"
        /// </summary>
        public const int Int_Second_two = 20;
        /// <summary>
        /// 文本标识 "@"
        /// </summary>
        public const int Int_Text = 21;
        /// <summary>
        /// 分数标识 "/"
        /// </summary>
        public const int Int_Fraction = 22;
        /// <summary>
        /// 乘方标识 "E"
        /// </summary>
        public const int Int_Science = 23;
        /// <summary>
        /// 字符重现标识 "\"
        /// </summary>
        public const int Int_Repeat = 24;
        /// <summary>
        /// 常量标识 ""
        /// </summary>
        public const int Int_Constant = 25;
        /// <summary>
        /// 普通格式 "G/通用格式"
        /// </summary>
        public const int Int_General = 26;
        /// <summary>
        /// AM/PM 格式
        /// </summary>
        public const int Int_AMPM = 27;
        /// <summary>
        /// 关于千分符的格式 ","
        /// </summary>
        public const int Int_KillSp = 28;
        /// <summary>
        /// 关于百分比的格式 "%"
        /// </summary>
        public const int Int_Precent = 29;

        /// <summary>
        /// Shared static instances pair each fixed token with its type code; none uses
        /// Int_Constant, so toString on these returns the token text unchanged.
        /// </summary>
        public static readonly Node Digit_zero = new Node(Int_Digit_zero, "0");
        public static readonly Node Digit = new Node(Int_Digit, "#");
        public static readonly Node Digit_question = new Node(Int_Digit_question, "?");
        public static readonly Node Decimal_sep = new Node(Int_Decimal_sep, ".");
        public static readonly Node Year_four = new Node(Int_Year_four, "yyyy");
        public static readonly Node Year_two = new Node(Int_Year_two, "yy");
        /// <summary>
        /// Month_one and Mintue_one both carry "m", and Month_two and Mintue_two both carry "mm";
        /// only the type code tells month from minute, so compare getType rather than getText.
        /// </summary>
        public static readonly Node Month_one = new Node(Int_Month_one, "m");
        public static readonly Node Month_two = new Node(Int_Month_two, "mm");
        public static readonly Node Month_three = new Node(Int_Month_three, "mmm");
        public static readonly Node Month_four = new Node(Int_Month_four, "mmmm");
        public static readonly Node Month_five = new Node(Int_Month_five, "mmmmm");
        public static readonly Node Date_one = new Node(Int_Date_one, "d");
        public static readonly Node Date_two = new Node(Int_Date_two, "dd");
        /// <summary>
        /// Weekday tokens use the letter 'a', which Symbols.isA recognises; "aaa" maps to code 13
        /// and "aaaa" to 14.
        /// </summary>
        public static readonly Node Day_three = new Node(Int_Day_three, "aaa");
        public static readonly Node Day_four = new Node(Int_Day_four, "aaaa");
        public static readonly Node Hour_one = new Node(Int_Hour_one, "h");
        public static readonly Node Hour_two = new Node(Int_Hour_two, "hh");
        public static readonly Node Mintue_one = new Node(Int_Mintue_one, "m");
        public static readonly Node Mintue_two = new Node(Int_Mintue_two, "mm");
        public static readonly Node Second_one = new Node(Int_Second_one, "s");
        public static readonly Node Second_two = new Node(Int_Second_two, "ss");
        public static readonly Node Text = new Node(Int_Text, "@");
        public static readonly Node Fraction = new Node(Int_Fraction, "/");
        public static readonly Node Science = new Node(Int_Science, "E");
        /// <summary>
        /// The comma (28) and percent (29) codes fall outside both the isDateTime range and the
        /// isNumber set.
        /// </summary>
        public static readonly Node KillSp = new Node(Int_KillSp, ",");
        public static readonly Node Precent = new Node(Int_Precent, "%");
        /// <summary>
        /// The text comes from ResManager.LoadKDString during type initialisation, so getText on
        /// General returns whatever the resource lookup yields then, not necessarily the literal
        /// shown.
        /// </summary>
        public static readonly Node General = new Node(Int_General, ResManager.LoadKDString("G/通用格式", "002024030006235", SubSystemType.BOS));
        /// <summary>
        /// AMPM text is likewise resolved through ResManager.LoadKDString once, when the type is
        /// initialised.
        /// </summary>
        public static readonly Node AMPM = new Node(Int_AMPM, ResManager.LoadKDString("AM／PM", "002024030006238", SubSystemType.BOS));
        /// <summary>
        /// 节点的类型
        /// </summary>
        private int _type;
        /// <summary>
        /// 节点的内容
        /// </summary>
        private string _text;
        /// <summary>
        /// 有效的构造函数
        /// </summary>
        /// <param name="t">节点类型</param>
        public Node(int t)
        {
            // This constructor leaves _text null, so getText returns null; for an Int_Constant
            // node toString then yields "\"\"", because concatenating null adds nothing.
            _type = t;
        }
        /// <summary>
        /// 有效的构造函数
        /// </summary>
        /// <param name="t">节点类型</param>
        /// <param name="str">节点内容转化为字符串</param>
        public Node(int t, string str)
        {
            _type = t;
            // The text is stored as given; no check ties it to the type code, so a caller may pair
            // any code with any text.
            _text = str;
        }
        /// <summary>
        /// 有效的构造函数
        /// </summary>
        /// <param name="t">节点类型</param>
        /// <param name="c">节点内容</param>
        public Node(int t, char c)
        {
            _type = t;
            // Wraps the single character in a one-character string, e.g. Node(Int_Constant, '-')
            // stores "-".
            _text = new string(new char[] { c });
        }
        /// <summary>
        /// 获取当前节点的类型
        /// </summary>
        /// <returns>返回当前节点的类型</returns>
        public int getType()
        {
            return _type;
        }
        /// <summary>
        /// 获取当前节点的字符串内容
        /// </summary>
        /// <returns>返回当前节点的字符串内容</returns>
        public string getText()
        {
            return _text;
        }
        /// <summary>
        /// 节点转化为字符串
        /// </summary>
        /// <returns>节点转化为字符串</returns>
        public string toString()
        {
            // Only constant nodes get wrapped in double quotes, e.g. a constant with text kg gives
            // "kg" in quotes; every other type returns its raw text.
            if (_type == Int_Constant)
                return "\"" + _text + "\"";
            else
                return _text;
        }
        /// <summary>
        /// 判断是否属于日期类型
        /// </summary>
        /// <returns>boolean 类型的值</returns>
        public bool isDateTime()
        {
            // Relies on the codes being contiguous: 4 (yyyy) through 20 (ss) covers year, month,
            // day, weekday, hour, minute and second, while 21 (@) and 27 (AM/PM) are excluded.
            // Adding a constant inside this range changes the result.
            return (_type >= Node.Int_Year_four) && (_type <= Node.Int_Second_two);
        }
        /// <summary>
        /// 判断是否属于数字类型
        /// </summary>
        /// <returns>boolean 类型的值</returns>
        public bool isNumber()
        {
            // Only the three digit placeholders 0, # and ? count; the decimal separator (3) does
            // not.
            return (_type == Node.Int_Digit) || (_type == Node.Int_Digit_question) || (_type == Node.Int_Digit_zero);
        }
    }

    /// <summary>
    /// 该类为字符分析提供工具，用于进行格式化文本的某一位置上的字符分析，通过对字符的匹配后，进行相应的返回。为节点分析类提供分析的工具。
    /// </summary>
    public class Symbols
    {
        #region 符号分析类构造函数
        /// <summary>
        /// 构造函数，将对象实例化
        /// </summary>
        public Symbols()
        {
        }
        #endregion

        #region 定义格式化字符串中的字符常量值

        /// <summary>
        /// Character constants used by the classifier methods below; each test is a case-sensitive
        /// single-character comparison.
        /// </summary>
        public const char Symbol_Asterisk = '*';
        public const char Symbol_Underline = '_';
        public const char Symbol_Backlash = '\\';
        public const char Symbol_ExlmMark = '!';
        public const char Symbol_Semicolon = ';';
        public const char Symbol_QuotationMark = '"';
        public const char Symbol_LeftSquareBkt = '[';
        public const char Symbol_RightSquareBkt = ']';
        public const char Symbol_Zero = '0';
        public const char Symbol_Comma = ',';
        public const char Symbol_RadixPoint = '.';
        public const char Symbol_Digit = '#';
        public const char Symbol_QueMark = '?';
        public const char Symbol_Precent = '%';
        public const char Symbol_Minus = '-';
        public const char Symbol_Y = 'y';
        public const char Symbol_M = 'm';
        public const char Symbol_D = 'd';
        public const char Symbol_H = 'h';
        public const char Symbol_S = 's';
        public const char Symbol_alta = '@';
        public const char Symbol_Slash = '/';
        /// <summary>
        /// Lowercase 'e', so isScience returns false for 'E', while Node.Science holds the text
        /// "E".
        /// </summary>
        public const char Symbol_E = 'e';

        /// <summary>
        /// Resolved once at type initialisation through the resource manager; getGeneral returns
        /// this value.
        /// </summary>
        public static readonly string General = ResManager.LoadKDString("G/通用格式", "002024030006235", SubSystemType.BOS);
        public const string AM_PM = "AM/PM";
        public const string AM = "AM";
        public const string PM = "PM";

        /// <summary>
        /// Localised name for red, kept apart from the lowercase colour names below, which are
        /// plain ASCII constants.
        /// </summary>
        public static readonly string RED1 = ResManager.LoadKDString("红色", "002024030006262", SubSystemType.BOS);

        //颜色标识
        public const string BLACK = "black";
        public const string BLUE = "blue";
        public const string CYAN = "cyan";
        public const string GREEN = "green";
        public const string MAGENTA = "magenta";
        public const string RED = "red";
        public const string WHITE = "white";
        public const string YELLOW = "yellow";

        public static bool isA(char c)
        {
            // Matches only lowercase 'a', the letter of the weekday tokens; 'A' returns false.
            if (c == 'a')
                return true;
            else
                return false;
        }
        //判断是否数字格式的字符
        public static bool isNumberChar(char c)
        {

            return (c == Symbol_Digit || c == Symbol_Zero || c == Symbol_QueMark);
        }

        //判断是否为小数分割字符
        public static bool isDecimalSeparator(char c)
        {
            return c == Symbol_RadixPoint;
        }

        //判断是否为日期类型
        public static bool isDateTime(char c)
        {
            // True for y, m, d, h and s; because 'm' belongs to both isDate and isTime, this test
            // alone cannot separate month from minute.
            return isDate(c) || isTime(c);
        }

        //判断是否为日期格式的字符
        public static bool isDate(char c)
        {
            return c == Symbol_Y || c == Symbol_M || c == Symbol_D;
        }

        //判断是否时间格式的字符
        public static bool isTime(char c)
        {
            // 'm' appears here and in isDate, so a true result from both is expected for that
            // character.
            return c == Symbol_H || c == Symbol_M || c == Symbol_S;
        }

        //判断是否有效的分组分割符
        public static bool isGroupSeparator(char c)
        {
            // Only ',' counts as a group separator; the culture's own separator is not consulted.
            return c == Symbol_Comma;
        }

        //判断是否文本格式
        public static bool isText(char c)
        {
            return c == Symbol_alta;
        }

        //判断是否分数
        public static bool isFraction(char c)
        {
            return c == Symbol_Slash;
        }

        //判断是否乘方格式
        public static bool isScience(char c)
        {
            // Compares with the lowercase Symbol_E constant.
            return c == Symbol_E;
        }


        //判断是否为百分比类型
        public static bool isPercent(char c)
        {
            return c == Symbol_Precent;
        }

        public static string getAmpm()
        {
            // Returns the ASCII constant "AM/PM", not the resource-loaded text held by Node.AMPM.
            return AM_PM;
        }

        //一般格式化的HTML的代码值为："G/通用格式"
        //一般格式化的Excel的代码值为："General"
        public static string getGeneral()
        {
            // Returns the resource-loaded General string, resolved once at type initialisation.
            return General;
        }

        //设置月份的英文显示标识
        public const string January = "January";
        public const string February = "February";
        public const string March = "March";
        public const string April = "April";
        public const string May = "May";
        public const string June = "June";
        public const string July = "July";
        public const string August = "August";
        public const string September = "September";
        public const string October = "October";
        public const string November = "November";
        public const string December = "December";

        //得到月份的字符
        public static string getMonth(int month)
        {
            // Month numbers are 1-based, e.g. 3 gives "March"; anything outside 1..12 (0, 13,
            // negatives) returns an empty string. The names are fixed English constants, not
            // localised.
            switch (month)
            {
                case 1: return January;
                case 2: return February;
                case 3: return March;
                case 4: return April;
                case 5: return May;
                case 6: return June;
                case 7: return July;
                case 8: return August;
                case 9: return September;
                case 10: return October;
                case 11: return November;
                case 12: return December;
                default: return "";
            }
        }

        //得到星期几的相关字符
        public static string getDay(int day)
        {
            // Numbering starts at 0 for Sunday through 6 for Saturday, the same order as
            // System.DayOfWeek, so (int)date.DayOfWeek can be passed directly; any other value
            // returns an empty string. Names are loaded through the resource manager on each call.
            switch (day)
            {
                case 0: return ResManager.LoadKDString("星期日", "002024030006241", SubSystemType.BOS);
                case 1: return ResManager.LoadKDString("星期一", "002024030006244", SubSystemType.BOS);
                case 2: return ResManager.LoadKDString("星期二", "002024030006247", SubSystemType.BOS);
                case 3: return ResManager.LoadKDString("星期三", "002024030006250", SubSystemType.BOS);
                case 4: return ResManager.LoadKDString("星期四", "002024030006253", SubSystemType.BOS);
                case 5: return ResManager.LoadKDString("星期五", "002024030006256", SubSystemType.BOS);
                case 6: return ResManager.LoadKDString("星期六", "002024030006259", SubSystemType.BOS);
                default: return "";
            }
        }
        #endregion
    }

    /// <summary>
    /// 分析节点类，用于对数字格式的分析和检查，同时得到数字格式的节点分析类。
    /// </summary>
    class Option
    {
        #region Option 格式方法设置
        /// <summary>
        /// 格式化对象
        /// </summary>
        public Context FormatCtx = null;

        /// <summary>
        /// 当地文化
        /// </summary>
        public CultureInfo FormatCulture
        {
            get
            {
                // Returns null when no context has been assigned; otherwise the context's
                // UserLocale, so callers must handle null before using culture-specific
                // formatting.
                if (FormatCtx == null)
                    return null;
                else
                    return FormatCtx.UserLocale;
            }
        }

        /// <summary>
        /// 获取区域标识
        /// </summary>
        public CultureInfo FormatRegion
        {
            get
            {
                // Same null rule as FormatCulture, returning the context's Region instead.
                if (FormatCtx == null)
                    return null;
                else
                    return FormatCtx.Region;
            }
        }
        #endregion

        #region Option 初始化
        /// <summary>
        /// 初始化分析节点
        /// </summary>
        public Option()
        {
        }
        #endregion 
    }

    /// <summary>
	/// 格式化结果类
	/// <para>实现数字格式化的结果返回。</para>
	/// </summary>
	public class FormatResult
	{
		#region FormatResult 初始化实例对象
		/// <summary>
		/// NullResult,初始化结果
		/// </summary>
		public static readonly FormatResult NullResult = new FormatResult(null);
		
		/// <summary>
		/// EmptyResult，返回空字符
		/// </summary>
		public static readonly FormatResult EmptyResult = new FormatResult("");

        /// <summary>
        /// 格式化之后的文本
        /// </summary>
        private string _text;

        /// <summary>
        /// 结果重现的下标
        /// </summary>
        private int _repeatIndex = -1;

        /// <summary>
		/// 设置标识
		/// </summary>
		/// <param name="text"></param>
		/// <param name="repeatCharIndex"></param>
		public FormatResult(string text,int repeatCharIndex)
		{
            // Stores the text and the repeat index as given, without validation.
            _text = text;
			_repeatIndex = repeatCharIndex;
		}

        /// <summary>
		/// 默认初始化
		/// </summary>
		/// <param name="text">返回的格式化文本</param>
		public FormatResult(string text) 
		{
            _text = text;
			// -1 is the value meaning no repeat character, as also used by the field initialiser.
			_repeatIndex = -1;
		}

        #endregion

        /// <summary>
		/// 获得被格式化的字符
		/// </summary>
		/// <returns>被格式化的字符</returns>
		public int getRepeatCharIndex() 
		{
			// Returns -1 unless the two-argument constructor supplied another index.
			return _repeatIndex;
		}

        /// <summary>
        /// 结果重复标识设置
        /// </summary>
        /// <param name="index">下标值</param>
        private void setRepeatCharIndex(int index) 
		{
			_repeatIndex = index;
		}
		/// <summary>
		/// 获得格式化数据之后的文本
		/// </summary>
		/// <returns>格式化数据之后的文本</returns>
		public string getText() 
		{
			// May return null, e.g. for NullResult, whereas EmptyResult returns "".
			return _text;
		}
		/// <summary>
		/// 设置格式化之后的文本
		/// </summary>
		/// <param name="text">格式化之后的文本</param>
		public void setText(string text) 
		{
            // NullResult and EmptyResult are shared static instances, so calling setText on either
            // changes it for every holder.
            _text = text;
		}
		/// <summary>
        /// 将格式化的结果转化为字符串的形式
		/// </summary>
		/// <returns>格式化的结果的字符串的形式</returns>
		public string toString() 
		{
			// Same value as getText, including null for NullResult.
			return _text;
		}

        /// <summary>
		/// 格式化之后的红色标识控制
		/// </summary>
		internal bool SetRed { get; set; } = false;
    }
}

namespace Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant
{

    /// <summary>
    /// 简单包装一下，将比较的具体实现放进一个文本文件中，这样可以很容易地替换
    /// 方便定制。不用重新编译。
    /// </summary>
    public class ChinaComparator
    {
        /// <summary>
        /// On the first call, reads the whole embedded text resource into a string and caches it in
        /// _cmp; later calls return the cached string, which serves as the IComparable because
        /// string implements that interface.
        /// </summary>
        public static IComparable getInstance()
        {
            // A non-null cache short-circuits all resource loading.
            if (_cmp != null)
                return _cmp;

            // Initial capacity of 102400 characters; the builder grows past that if the resource
            // is longer.
            StringBuilder content = new StringBuilder(102400);
            // Starting count at BUFFER_SIZE makes the read loop run at least once.
            int count = BUFFER_SIZE;
            char[] buffer = new char[BUFFER_SIZE];

            //这个方式可以使用资源中的相对路径
            var assembly = Assembly.Load("Kingdee.BOS.NotePrinting");
            // Builds the manifest name as namespace plus "." plus file name, i.e.
            // "Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant.py.txt"; manifest resource names
            // must match exactly, including case.
            string resFullPath = string.Format("{0}.{1}", "Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant", "py.txt");
            Stream stream = assembly.GetManifestResourceStream(resFullPath);
            StreamReader sr = null;
            string err = "";
            // A missing resource raises an exception whose localised message contains the resource
            // name, and _cmp stays null.
            if (stream == null)
            {
                err = string.Format( ResManager.LoadKDString("没有找到资源文件：{0}", "002024030006265", SubSystemType.BOS), resFullPath);
                throw new Exception(err);
            }
            try
            {
                sr = new StreamReader(stream, Encoding.UTF8);
                // The loop keeps reading while the previous read filled the whole buffer; the
                // first shorter read is appended and ends it. Example: reads returning 8096, 8096
                // and 3808 characters give three appends and a 20000-character string.
                while (count == BUFFER_SIZE)
                {
                    // count is passed as the length, but the loop runs again only when count
                    // equals BUFFER_SIZE, so each read here asks for the full buffer.
                    count = sr.Read(buffer, 0, count);
                    if (count < 0)
                    {
                        break;
                    }
                    content.Append(buffer, 0, count);
                }
                // The cache is assigned only after the whole text has been read, so a failure part
                // way leaves _cmp null and the next call retries.
                _cmp = content.ToString();
            }
            catch (Exception ex)
            {
                // Any exception while reading is wrapped with a localised message naming the
                // resource, and the original is kept as the inner exception.
                err = string.Format(ResManager.LoadKDString("读取资源文件{0}时发生错误！", "002024030006268", SubSystemType.BOS), resFullPath);
                throw new Exception(err, ex);
            }
            finally
            {
                // Both the stream and the reader are disposed whether reading succeeded or threw.
                if (stream != null)
                    stream.Dispose();
                if (sr != null)
                    sr.Dispose();
            }
            return _cmp;
        }

        /// <summary>
        /// Character count requested per Read call and the value the loop compares against to
        /// detect the last chunk.
        /// </summary>
        private static int BUFFER_SIZE = 8096;
        /// <summary>
        /// Null until the first successful load; it holds the resource text as a string.
        /// </summary>
        private static IComparable _cmp = null;
    }
}
