/*
 * Models the number format of one data cell. It turns a spreadsheet-style format string into a
 * category code plus settings: decimal places, currency symbol, negative style, thousands
 * separator, or an index into a fixed table of date, time, fraction or special formats. It also
 * turns those settings back into a format string. applyPattern lowercases the input and offers it
 * to the initAs recognizers in a fixed order; the first to accept sets the category and settings,
 * and the custom recognizer accepts anything. Each setter stores its value and, when the current
 * category uses it, calls generatePattern, which rebuilds the string and passes it to setPattern,
 * which also writes it to a StyleAttributes object once setRelatedSA has linked one.
 */
using Kingdee.BOS.NotePrinting.Util;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceFacade.PelvaRa.BusinessData;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using CommonUtil = Kingdee.BOS.NotePrinting.Util.CommonUtil;

namespace Kingdee.BOS.NotePrinting.ZENTEDEX.Style.StyleDesigner
{
    /// <summary>
    /// 数据单元格模型
    /// </summary>
    class DataModel
    {
        /// <summary>
        /// Category codes; each value indexes typeTexts and cardTypes and selects a branch of
        /// generatePattern.
        /// </summary>
        internal const int GENERAL = 0;
        internal const int NUMBER = 1;
        internal const int CURRENCY = 2;
        internal const int ACCOUNT = 3;
        internal const int DATE = 4;
        internal const int TIME = 5;
        internal const int PERCENT = 6;
        internal const int FRACTION = 7;
        internal const int SCIENCE = 8;
        internal const int TEXT = 9;
        internal const int SPECIAL = 10;
        internal const int CUSTOM = 11;

        // bool是否是变动的
        private bool _isChangedElement = false;

        /// <summary>
        /// Display names of the categories, in the same order as the category codes GENERAL (0) to
        /// CUSTOM (11).
        /// </summary>
        internal static String[] typeTexts = {
            ResManager.LoadKDString("常规", "002024030006442", SubSystemType.BOS),
            ResManager.LoadKDString("数值", "002024030006445", SubSystemType.BOS),
            ResManager.LoadKDString("货币", "002024030006448", SubSystemType.BOS),
            ResManager.LoadKDString("会计专用", "002024030006451", SubSystemType.BOS),
            ResManager.LoadKDString("日期", "002024030006454", SubSystemType.BOS),
            ResManager.LoadKDString("时间", "002024030006457", SubSystemType.BOS),
            ResManager.LoadKDString("百分比", "002024030006460", SubSystemType.BOS),
            ResManager.LoadKDString("分数", "002024030006463", SubSystemType.BOS),
            ResManager.LoadKDString("科学记数", "002024030006466", SubSystemType.BOS),
            ResManager.LoadKDString("文本", "002024030006469", SubSystemType.BOS),
            ResManager.LoadKDString("特殊", "002024030006472", SubSystemType.BOS),
            ResManager.LoadKDString("自定义", "002024030006475", SubSystemType.BOS)};

        /// <summary>
        /// Sample texts shown for the date, time, fraction and special choices. The static
        /// constructor fills them so that entry i lines up with entry i of datePatterns,
        /// timePatterns, fractionPatterns and specialPatterns.
        /// </summary>
        public static String[] dateTexts = null;
        public static String[] timeTexts = null;
        public static String[] fractionTexts = null;
        public static String[] specialTexts = null;
        /// <summary>
        /// Display form of the currency symbols, in the same order as currencySymbols, so
        /// currencyIndex selects from either.
        /// </summary>
        public static String[] currencyTexts = {"¥", "$", "us$", "€", "£"};
        /// <summary>
        /// Maps each category code to a kind name; currency, accounting, percent and scientific
        /// share the name number with the number category.
        /// </summary>
        public static String[] cardTypes = {
    /* for 0 */ "general", 
    /* for 1 */ "number", 
    /* for 2 */ "number", 
    /* for 3 */ "number", 
    /* for 4 */ "date", 
    /* for 5 */ "time", 
    /* for 6 */ "number", 
    /* for 7 */ "fraction", 
    /* for 8 */ "number", 
    /* for 9 */ "text", 
    /* for 10 */"special",
    /* for 11 */"custom"};

        /// <summary>
        /// Symbols as written into format strings, with us$ wrapped in double quotes;
        /// getCurrencyIndex compares parsed prefixes against this array and returns the position.
        /// </summary>
        public static String[] currencySymbols = {"¥", "$", "\"us$\"", "€", "£"};

        /// <summary>
        /// C# runs all static field initializers before this body, so groupNumRegs, currencyRegs,
        /// groupSepPattern, numberReg and specialPatterns already hold their values even though
        /// they are declared further down.
        /// </summary>
        static DataModel()
        {
            // Regex-escaped forms of currencySymbols: the dollar sign needs a backslash to be
            // taken literally.
            String[] symbols = {"¥", "\\$", "\"us\\$\"", "€", "£"};
            StringBuilder sb = new StringBuilder();
            sb.Append('(');
            // Builds an alternation from the last symbol to the first, giving
            // (£|€|"us\$"|\$|¥){1}.
            for (int i = symbols.Length - 1; i >= 1; i--)
            {
                sb.Append(symbols[i]);
                sb.Append('|');
            }
            sb.Append(symbols[0]);
            sb.Append(')');
            sb.Append('{');
            sb.Append('1');
            sb.Append('}');

            String pattern = sb.ToString();
            // Each currency regex is the grouped-number regex of the same index, with the symbol
            // group put in front of the negative number and again at the very start. This way
            // currencyRegs[i] describes negative style i just like groupNumRegs[i]. For indexes 0
            // and 1 the symbol goes just after the escaped opening bracket, found by searching for
            // (#.
            sb = new StringBuilder(groupNumRegs[0]);
            sb.Insert(sb.ToString().IndexOf("(#") + 1, pattern);
            sb.Insert(0, pattern);
            currencyRegs[0] = sb.ToString();
            sb = new StringBuilder(groupNumRegs[1]);
            sb.Insert(sb.ToString().IndexOf("(#") + 1, pattern);
            sb.Insert(0, pattern);
            currencyRegs[1] = sb.ToString();
            sb = new StringBuilder(groupNumRegs[2]);
            // The red style has no bracket or minus, so the symbol goes right after the closing
            // bracket of the [red] tag, found by searching for ]#.
            sb.Insert(sb.ToString().IndexOf("]#") + 1, pattern);
            sb.Insert(0, pattern);
            currencyRegs[2] = sb.ToString();
            sb = new StringBuilder(groupNumRegs[3]);
            // The minus styles get the symbol right after the semicolon, so it lands before the
            // minus sign, matching the ¥-# form that toCurrencyPattern writes.
            sb.Insert(sb.ToString().IndexOf(";") + 1, pattern);
            sb.Insert(0, pattern);
            currencyRegs[3] = sb.ToString();
            sb = new StringBuilder(groupNumRegs[4]);
            sb.Insert(sb.ToString().IndexOf(";") + 1, pattern);
            sb.Insert(0, pattern);
            currencyRegs[4] = sb.ToString();
            // Accounting regex with three sections, each starting with the symbol group and an
            // escaped star followed by a space: positive, negative with a minus, and zero shown as
            // a lone minus, then @ for text. toAccountPattern writes strings of this shape.
            sb = new StringBuilder();
            sb.Append(pattern).Append('\\').Append('*' + " ").Append(groupSepPattern).Append(numberReg).Append(';');
            sb.Append(pattern).Append('\\').Append('*' + " ").Append('-').Append(groupSepPattern).Append(numberReg).Append(';');
            sb.Append(pattern).Append('\\').Append('*' + " ").Append("-").Append(';');
            sb.Append('@');
            accountReg = sb.ToString();

            // Indexes match datePatterns: entry 0 is the sample for yyyy-m-d, and so on through
            // all 22 entries.
            dateTexts = new String[]{
        "2001-3-14",
        ResManager.LoadKDString("二〇〇一年三月十四日", "002024030006499", SubSystemType.BOS),
        ResManager.LoadKDString("二〇〇一年三月", "002024030006502", SubSystemType.BOS),
        ResManager.LoadKDString("三月十四日", "002024030006505", SubSystemType.BOS),
        ResManager.LoadKDString("2001年3月14日", "002024030006508", SubSystemType.BOS),
        ResManager.LoadKDString("2001年3月", "002024030006511", SubSystemType.BOS),
        ResManager.LoadKDString("3月14日", "002024030006514", SubSystemType.BOS),
        ResManager.LoadKDString("星期四", "002024030006253", SubSystemType.BOS),
        ResManager.LoadKDString("四", "002024030012211", SubSystemType.BOS),
        "2001-3-14 8:55 AM",
        "2001-3-14 8:55",
        "01-3-14",
        "3-14",
    "3-14-01",
    "03-14-01",
    "14-Mar",
    "14-Mar-01",
    "14-Mar-01",
    "Mar-01",
    "March-01",
    "M",
    "M-01"};
            timeTexts = new String[]{
        "8:55:10 AM",
        "8:55",
        "8:55 AM",
        "8:55:10",
        ResManager.LoadKDString("8时55分", "002024030006526", SubSystemType.BOS),
        ResManager.LoadKDString("8时55分10秒", "002024030006529", SubSystemType.BOS),
        ResManager.LoadKDString("八时五十五分", "002024030006532", SubSystemType.BOS)};

            fractionTexts = new String[]{
        ResManager.LoadKDString("分母为一位数1/4", "002024030006535", SubSystemType.BOS),
        ResManager.LoadKDString("分母为两位数21/25", "002024030006538", SubSystemType.BOS),
        ResManager.LoadKDString("分母为三位数312/943", "002024030006541", SubSystemType.BOS),
        ResManager.LoadKDString("以2为分母1/2", "002024030006544", SubSystemType.BOS),
        ResManager.LoadKDString("以4为分母2/4", "002024030006547", SubSystemType.BOS),
        ResManager.LoadKDString("以8为分母4/8", "002024030006550", SubSystemType.BOS),
        ResManager.LoadKDString("以16为分母8/16", "002024030006553", SubSystemType.BOS),
        ResManager.LoadKDString("以10为分母3/10", "002024030006556", SubSystemType.BOS),
        ResManager.LoadKDString("百分之几30/100", "002024030006559", SubSystemType.BOS)};

            specialTexts = new String[] {
        ResManager.LoadKDString("邮政编码", "002024030006574", SubSystemType.BOS),
        ResManager.LoadKDString("中文小写数字", "002024030006577", SubSystemType.BOS),
        ResManager.LoadKDString("中文大写数字", "002024030006580", SubSystemType.BOS),
        ResManager.LoadKDString("中文美元样式", "002024030006583", SubSystemType.BOS),
        ResManager.LoadKDString("中文人民币样式", "002024030006586", SubSystemType.BOS),
        ResManager.LoadKDString("中文人民币带整样式", "002024030028447", SubSystemType.BOS),
        ResManager.LoadKDString("中文人民币带整样式(圆)", "002024000002502", SubSystemType.BOS),
        ResManager.LoadKDString("英文数字", "002024030027648", SubSystemType.BOS),
        ResManager.LoadKDString("英文美元大写样式（美分）", "002024030032643", SubSystemType.BOS),
        ResManager.LoadKDString("英文人民币样式", "002024030027650", SubSystemType.BOS),
        ResManager.LoadKDString("英文大写样式（美分）", "002024030032644", SubSystemType.BOS),
        ResManager.LoadKDString("英文大写样式（美分2）", "002024030032645", SubSystemType.BOS),
        ResManager.LoadKDString("英文大写样式（元）", "002024030032646", SubSystemType.BOS),
        ResManager.LoadKDString("英文大写样式（美点）", "002024030032647", SubSystemType.BOS),
        ResManager.LoadKDString("英文大写样式（分数）", "002024030032648", SubSystemType.BOS),
        ResManager.LoadKDString("欧洲大陆派小数样式", "002024000004835", SubSystemType.BOS)
        };

            // The server-defined converters are added only when the server version check passes.
            // Both tables are extended from the same dictionary in the same loop order, so
            // specialPatterns and specialTexts stay aligned index by index.
            if (CloudIDEUtils.IsCompatibleServerVersion("BUILDVERKEY_20231109"))
            {
                //用原始资源文件中的格式串替换一下自定义格式串
                var dictConverters = GetCustomConverters();
                //先转换服务端的结构
                specialPatterns = AddspecialCustomFormat(specialPatterns, dictConverters, 0);
                specialTexts = AddspecialCustomFormat(specialTexts, dictConverters, 1);
            }
        }

        /// <summary>
        /// Ignores both arguments and returns an empty string.
        /// </summary>
        private static String getMLS(String key, String defaultValue)
        {
            return "";
        }

        /// <summary>
        /// The getGeneral helpers return the default pattern of a category: the general text, the
        /// first date pattern, 0%, 0.00E00 and h:mm.
        /// </summary>
        private static string getGeneral()
        {
            return generalPattern;
        }

        private static String getGeneralDate()
        {
            return datePatterns[0];
        }
        private static String getGeneralPercent()
        {
            return "0%";
        }
        private static String getGeneralScience()
        {
            return "0.00E00";
        }
        private static String getGeneralTime()
        {
            return "h:mm";
        }
        /// <summary>
        /// Puts the symbol in front of both the positive and the bracketed negative number; with $
        /// the result is $#,##0.00;[red]($#,##0.00).
        /// </summary>
        private static String getGeneralCurrency(String currencySymbol)
        {
            StringBuilder sb = new StringBuilder("#,##0.00;[red](#,##0.00)");
            sb.Insert(sb.ToString().IndexOf("(") + 1, currencySymbol);
            sb.Insert(0, currencySymbol);
            return sb.ToString();
        }

        /// <summary>
        /// Pieces of the recognizing regexes. groupSepPattern has no regex metacharacters, so it
        /// matches the text #,## as is. numberReg accepts a single 0 or a 0 followed by a decimal
        /// run. The red patterns escape the square brackets so they match the colour tag literally;
        /// redPattern1 is the localized tag.
        /// </summary>
        private static String groupSepPattern = "#,##";
        private static String numberReg = "(0|0(.0){1}[0]*){1}";
        private static String redPattern = "\\[red\\]";
        private static String redPattern1 = ResManager.LoadKDString("\\[红色\\]", "002024030006478", SubSystemType.BOS);//红色
        /// <summary>
        /// Localized text of the general format; it is compared ignoring case when parsing and when
        /// setPattern decides whether to clear the dirty flag.
        /// </summary>
        private static String generalPattern = ResManager.LoadKDString("G/通用格式", "002024030006235", SubSystemType.BOS);

        /// <summary>
        /// Two-section regexes for numbers without a thousands separator. The array position is the
        /// negative style that initAsNumber stores in negativeIndex: 0 red with brackets, 1
        /// brackets, 2 red, 3 minus, 4 red minus. Positions 5 to 7 repeat the red forms with the
        /// localized colour tag.
        /// </summary>
        private static String[] numRegs =   {
        /* red bracket    */ new StringBuilder().Append(numberReg).Append(';')
            .Append(redPattern).Append('\\').Append('(').Append(numberReg).Append('\\').Append(')').ToString(),
        /* black bracket  */ new StringBuilder().Append(numberReg).Append(';')
            .Append('\\').Append('(').Append(numberReg).Append('\\').Append(')').ToString(),
        /* red            */ new StringBuilder().Append(numberReg).Append(';')
            .Append(redPattern).Append(numberReg).ToString(),
        /* black minus    */ new StringBuilder().Append(numberReg).Append(';')
            .Append('-').Append(numberReg).ToString(),
        /* red minus      */ new StringBuilder().Append(numberReg).Append(';')
            .Append(redPattern).Append('-').Append(numberReg).ToString(),
        /* red minus      */ new StringBuilder().Append(numberReg).Append(';')
            .Append(redPattern1).Append('-').Append(numberReg).ToString(),
        /* red bracket    */ new StringBuilder().Append(numberReg).Append(';')
            .Append(redPattern1).Append('\\').Append('(').Append(numberReg).Append('\\').Append(')').ToString(),
        /* red            */ new StringBuilder().Append(numberReg).Append(';')
            .Append(redPattern1).Append(numberReg).ToString()};

        /// <summary>
        /// The same eight shapes with #,## before each number; a match here turns the thousands
        /// separator on. Only the first five feed currencyRegs.
        /// </summary>
        private static String[] groupNumRegs =   {
        /* red bracket    */ new StringBuilder().Append(groupSepPattern).Append(numberReg).Append(';')
            .Append(redPattern).Append('\\').Append('(').Append(groupSepPattern).Append(numberReg).Append('\\').Append(')').ToString(),
        /* black bracket  */ new StringBuilder().Append(groupSepPattern).Append(numberReg).Append(';')
            .Append('\\').Append('(').Append(groupSepPattern).Append(numberReg).Append('\\').Append(')').ToString(),
        /* red            */ new StringBuilder().Append(groupSepPattern).Append(numberReg).Append(';')
            .Append(redPattern).Append(groupSepPattern).Append(numberReg).ToString(),
        /* black minus    */ new StringBuilder().Append(groupSepPattern).Append(numberReg).Append(';')
            .Append('-').Append(groupSepPattern).Append(numberReg).ToString(),
        /* red minus      */ new StringBuilder().Append(groupSepPattern).Append(numberReg).Append(';')
            .Append(redPattern).Append('-').Append(groupSepPattern).Append(numberReg).ToString(),
        /* red minus      */ new StringBuilder().Append(groupSepPattern).Append(numberReg).Append(';')
            .Append(redPattern1).Append('-').Append(groupSepPattern).Append(numberReg).ToString(),
        /* red bracket    */ new StringBuilder().Append(groupSepPattern).Append(numberReg).Append(';')
            .Append(redPattern1).Append('\\').Append('(').Append(groupSepPattern).Append(numberReg).Append('\\').Append(')').ToString(),
        /* red            */ new StringBuilder().Append(groupSepPattern).Append(numberReg).Append(';')
            .Append(redPattern1).Append(groupSepPattern).Append(numberReg).ToString()};

        /// <summary>
        /// Filled by the static constructor; index i has the same negative style as
        /// groupNumRegs[i].
        /// </summary>
        private static String[] currencyRegs = new String[5];

        private static String accountReg;

        /// <summary>
        /// Fixed date formats matched exactly by initAsDate; the position is stored in dateIndex.
        /// The letter labels a to l continue the numbering at 10 to 21.
        /// </summary>
        private static String[] datePatterns   = {
    /* 0 */ "yyyy-m-d",
    /* 1 */ ResManager.LoadKDString("[DBNum4]yyyy年m月d日;@", "002024000005864", SubSystemType.BOS),
    /* 2 */ ResManager.LoadKDString("[DBNum4]yyyy年m月;@", "002024000005865", SubSystemType.BOS),
    /* 3 */ ResManager.LoadKDString("[DBNum4]m月d日;@", "002024000005866", SubSystemType.BOS),
    /* 4 */ ResManager.LoadKDString("yyyy年m月d日;@", "002024030006490", SubSystemType.BOS),
    /* 5 */ ResManager.LoadKDString("yyyy年m月;@", "002024030006493", SubSystemType.BOS),
    /* 6 */ ResManager.LoadKDString("m月d日;@", "002024030006496", SubSystemType.BOS),
    /* 7 */ "aaaa;@",
    /* 8 */ "aaa;@",
    /* 9 */ "yyyy-m-d h:mm AM/PM;@",
    /* a */ "yyyy-m-d h:mm;@",
    /* b */ "yy-m-d;@",
    /* c */ "m-d;@",
    /* d */ "m-d-yy;@",
    /* e */ "mm-dd-yy;@",
    /* f */ "d-mmm;@",
    /* g */ "d-mmm-yy;@",
    /* h */ "dd-mmm-yy;@",
    /* i */ "mmm-yy;@",
    /* j */ "mmmm-yy;@",
    /* k */ "mmmmm;@",
    /* l */ "mmmmm-yy;@"};

        /// <summary>
        /// Fixed time formats matched exactly; the position is stored in timeIndex.
        /// </summary>
        private static String[] timePatterns   = {
    /* 0 */ "h:mm:ss AM/PM;@",
    /* 1 */ "h:mm;@",
    /* 2 */ "h:mm AM/PM;@",
    /* 3 */ "h:mm:ss;@",
    /* 4 */ ResManager.LoadKDString("h时mm分;@", "002024030006517", SubSystemType.BOS),
    /* 5 */ ResManager.LoadKDString("h时mm分ss秒;@", "002024030006520", SubSystemType.BOS),
    /* 6 */ ResManager.LoadKDString("[DBNum4]h时mm分;@", "002024000005867", SubSystemType.BOS) };

        /// <summary>
        /// Percent regex: a number followed by %. The scientific regex below uses lowercase e00
        /// because applyPattern lowercases input before matching.
        /// </summary>
        private static String percentReg   = numberReg + "%";
        /// <summary>
        /// Fixed fraction formats matched exactly; the position is stored in fractionIndex.
        /// </summary>
        private static String[] fractionPatterns = {
    /* 0 */ "?/?",
    /* 1 */ "??/??",
    /* 2 */ "???/???",
    /* 3 */ "?/2",
    /* 4 */ "?/4",
    /* 5 */ "?/8",
    /* 6 */ "??/16",
    /* 7 */ "?/10",
    /* 8 */ "??/100"};

        private static String scienceReg = numberReg + "e00";
        private static String textPattern = "@";
        /// <summary>
        /// Special formats matched exactly; the position is stored in specialIndex. The static
        /// constructor may append server-defined entries of the form displaycustomformatter;Id
        /// after index 15.
        /// </summary>
        private static String[] specialPatterns = {
    /* 0 */ "000000",
    /* 1 */ "[DBNum1]G/通用格式",
    /* 2 */ "[DBNum2]G/通用格式",
    /* 3 */ ResManager.LoadKDString("[Dollar]0.00;[Dollar](负数)0.00", "002024030006568", SubSystemType.BOS),
    /* 4 */ ResManager.LoadKDString("[Rmb]0.00;[Rmb](负数)0.00", "002024030006571", SubSystemType.BOS),
    /* 5 */ResManager.LoadKDString("[RmbDZ]0.00;[RmbDZ](负数)0.00", "002024030028446", SubSystemType.BOS),
    /* 6 */ResManager.LoadKDString("[RmbYDZ]0.00;[RmbYDZ](负数)0.00", "002024000002501", SubSystemType.BOS),
    /* 7 */ "[DBNum11]G/通用格式",
    /* 8 */ "[DBNum12]G/通用格式",
    /* 9 */ "[DBNum13]G/通用格式",
    /*10 */ "[DBNum14]G/通用格式",
    /*11 */ "[ENG_CENTS2]G/通用格式",
    /*12 */ "[ENG_DOLLARS]G/通用格式",
    /*13 */ "[ENG_POINT]G/通用格式",
    /*14 */ "[ENG_FRACTION]G/通用格式",
    /*15 */ "[NumberFormat]{type:\"N\",lcid:1031}"};

        /// <summary>
        /// Per-instance state. _sa is the style object that setPattern writes to, and it stays null
        /// until setRelatedSA. The other fields are the settings parsed from, or used to build,
        /// _pattern; their defaults match initDefaults, and negativeIndex 3 means a plain minus
        /// sign.
        /// </summary>
        private StyleAttributes _sa = null;
        private String _pattern = null;
        private int _type = 0;
        private String _zeroStr = "";

        private int decNums = 2;
        private int currencyIndex = 0;
        private bool _hasGroupSep = false;
        private int negativeIndex = 3;
        private int dateIndex = 0;
        private int timeIndex = 0;
        private int fractionIndex = 0;
        private int specialIndex = 0;

        /// <summary>
        /// initDefaults must run first: it sets _pattern to the general text, and applyPattern
        /// compares the new pattern against _pattern.
        /// </summary>
        internal DataModel(String pattern)
        {
            initDefaults();
            applyPattern(pattern);
        }

        /// <summary>
        /// Starts as the general format with default settings and no parsing.
        /// </summary>
        internal DataModel()
        {
            initDefaults();
        }

        internal int getType()
        {
            return _type;
        }

        /// <summary>
        /// Changing the category rebuilds the pattern from the settings already held. Setting the
        /// same value does nothing, and a negative code skips the rebuild.
        /// </summary>
        internal void setType(int type)
        {
            if (_type != type)
            {
                _type = type;
                if (_type >= 0)
                    generatePattern();
            }
        }

        internal int getDecNums()
        {
            return decNums;
        }

        /// <summary>
        /// Decimal places matter only for number, currency, accounting, percent and scientific, so
        /// only those categories rebuild the pattern.
        /// </summary>
        internal void setDecNums(int num)
        {
            if (num != decNums)
            {
                decNums = num;
                if (_type == NUMBER || _type == CURRENCY || _type == ACCOUNT || _type == PERCENT || _type == SCIENCE)
                {
                    generatePattern();
                }
            }
        }

        internal int getCurrencyIndex()
        {
            return currencyIndex;
        }

        /// <summary>
        /// Index into currencySymbols; only currency and accounting use it.
        /// </summary>
        internal void setCurrencyIndex(int i)
        {
            if (i != currencyIndex)
            {
                currencyIndex = i;
                if (_type == CURRENCY || _type == ACCOUNT)
                {
                    generatePattern();
                }
            }
        }

        internal bool hasGroupSep()
        {
            return _hasGroupSep;
        }

        /// <summary>
        /// Only the number category reads this flag; currency always writes the separator.
        /// </summary>
        internal void setHasGroupSep(bool b)
        {
            if (_hasGroupSep != b)
            {
                _hasGroupSep = b;
                if (_type == NUMBER)
                {
                    generatePattern();
                }
            }
        }

        internal String getZeroString()
        {
            return _zeroStr;
        }

        /// <summary>
        /// Text for the third, zero section of number and currency patterns. Unlike the other
        /// setters, this one rebuilds even when the value is unchanged.
        /// </summary>
        internal void setZeroString(String str)
        {
            _zeroStr = str;
            if (_type == NUMBER || _type == CURRENCY)
            {
                generatePattern();
            }
        }

        internal int getNegativeIndex()
        {
            return negativeIndex;
        }

        /// <summary>
        /// Negative style 0 to 4 as described at numRegs; only number and currency use it.
        /// </summary>
        internal void setNegativeIndex(int i)
        {
            if (i != negativeIndex)
            {
                negativeIndex = i;
                if (_type == NUMBER || _type == CURRENCY)
                {
                    generatePattern();
                }
            }
        }

        internal int getDateIndex()
        {
            return dateIndex;
        }

        /// <summary>
        /// The date, time, fraction and special setters each store an index into their table. Each
        /// rebuilds only when the current category uses that table.
        /// </summary>
        internal void setDateIndex(int i)
        {
            if (i != dateIndex)
            {
                dateIndex = i;
                if (_type == DATE)
                {
                    generatePattern();
                }
            }
        }

        internal int getTimeIndex()
        {
            return timeIndex;
        }

        internal void setTimeIndex(int i)
        {
            if (i != timeIndex)
            {
                timeIndex = i;
                if (_type == TIME)
                {
                    generatePattern();
                }
            }
        }

        internal int getFractionIndex()
        {
            return fractionIndex;
        }

        internal void setFractionIndex(int i)
        {
            if (i != fractionIndex)
            {
                fractionIndex = i;
                if (_type == FRACTION)
                {
                    generatePattern();
                }
            }
        }

        internal int getSpecialIndex()
        {
            return specialIndex;
        }

        internal void setSpecialIndex(int i)
        {
            if (i != specialIndex)
            {
                specialIndex = i;
                if (_type == SPECIAL)
                {
                    generatePattern();
                }
            }
        }

        /// <summary>
        /// After applyPattern this holds the lowercased input. After a setter it holds the
        /// generated string, which keeps mixed case such as [Red] and E00.
        /// </summary>
        internal String getPattern()
        {
            return _pattern;
        }

        private bool _ignoreDecimal = false;
        internal bool getIgnoreDecimal()
        {
            return _ignoreDecimal;
        }
        /// <summary>
        /// Stored only; changing it does not rebuild the pattern.
        /// </summary>
        internal void setIgnoreDecimal(bool b)
        {
            if (this._ignoreDecimal != b)
            {
                this._ignoreDecimal = b;
            }
        }

        /// <summary>
        /// Like the flag below, this is only stored and read through its property; nothing in this
        /// class uses it to build the pattern.
        /// </summary>
        private bool isIgnoreZero;

        /// <summary>
        /// 是否忽略0值
        /// </summary>
        internal bool IsIgnoreZero
        {
            get
            {
                return this.isIgnoreZero;
            }
            set
            {
                this.isIgnoreZero = value;
            }
        }

        private bool NotShowZero;

        /// <summary>
        /// 0值不显示
        /// </summary>
        internal bool isNotShowZero
        {
            get
            {
                return this.NotShowZero;
            }
            set
            {
                this.NotShowZero = value;
            }
        }

        /// <summary>
        /// Links the style object that later setPattern calls update; the current pattern is not
        /// written at link time.
        /// </summary>
        internal void setRelatedSA(StyleAttributes sa)
        {
            _sa = sa;
        }

        /// <summary>
        /// Stores the pattern and, when a style object is linked, writes it as that object's number
        /// format. If the earlier format was an empty string and the new one is the general text,
        /// the dirty flag for the number format is cleared. Setting general on a cell without a
        /// format is therefore not recorded as a change.
        /// </summary>
        internal void setPattern(String pattern)
        {
            _pattern = pattern;
            if (_sa != null)
            {
                Object old = _sa.get(ShareStyleAttributes.NUMBER_FORMAT);
                _sa.setNumberFormat(_pattern);
                if (old is string && string.IsNullOrEmpty((string)old) && _pattern.Equals(generalPattern, StringComparison.OrdinalIgnoreCase))
                    _sa.clearDirtyFlag(ShareStyleAttributes.NUMBER_FORMAT);
            }
        }

        /// <summary>
        /// 是否已经变动
        /// </summary>
        /// <returns></returns>
        public bool IsChangedElement
        {
            get
            {
                return this._isChangedElement;
            }
            set
            {
                this._isChangedElement = value;
            }
        }

        /// <summary>
        /// Parses a format string into this model, and null or empty means the general format. The
        /// stored pattern and all matching use a lowercase copy, so [Red] becomes [red] and E00
        /// becomes e00 to fit the regexes.
        /// </summary>
        internal void applyPattern(String pattern)
        {
            if (string.IsNullOrEmpty(pattern))
                pattern = generalPattern;
            if (pattern != null && !_pattern.Equals(pattern, StringComparison.OrdinalIgnoreCase))
            {
                this._isChangedElement = true;
            }
            // Cleared first so a zero section from an earlier pattern does not remain;
            // initAsNumber and initAsCurrency set it again from a third section.
            _zeroStr = "";
            pattern = pattern.ToLowerInvariant();
            setPattern(pattern);
            // The first recognizer that returns true ends the search. initAsCustom always returns
            // true, so every pattern ends up with a category.
            if (initAsGeneral(pattern)) return;
            if (initAsNumber(pattern)) return;
            if (initAsCurrency(pattern)) return;
            if (initAsAccount(pattern)) return;
            if (initAsDate(pattern)) return;
            if (initAsTime(pattern)) return;
            if (initAsPercent(pattern)) return;
            if (initAsFraction(pattern)) return;
            if (initAsScience(pattern)) return;
            if (initAsText(pattern)) return;
            if (initAsSpecial(pattern)) return;
            if (initAsCustom(pattern)) return;
        }

        /// <summary>
        /// Exact, case-insensitive match on the general text; resets decimal places to 2.
        /// </summary>
        internal bool initAsGeneral(String pattern)
        {
            if (generalPattern.Equals(pattern, StringComparison.OrdinalIgnoreCase))
            {
                _type = GENERAL;
                decNums = 2;
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Accepts two or three sections separated by semicolons. A third section is kept as the
        /// zero string, and only the first two are matched. Regex indexes are tried from 7 down to
        /// 0, and the first index where the plain or grouped form matches becomes negativeIndex.
        /// </summary>
        internal bool initAsNumber(String pattern)
        {
            String[] zero = pattern.Split(';');
            if (zero.Length > 3 || zero.Length < 2) return false;
            else if (zero.Length == 3)
            {
                _zeroStr = zero[2];
            }
            pattern = zero[0] + ";" + zero[1];
            for (int i = numRegs.Length - 1; i >= 0; i--)
            {
                bool shortD = Regex.IsMatch(pattern, numRegs[i]);
                bool longD = Regex.IsMatch(pattern, groupNumRegs[i]);
                if (shortD || longD)
                {
                    // A string with exactly one dot is rejected, since both sections must show the
                    // same decimals; with no dot there are no decimals. Otherwise the digits
                    // between the first dot and the semicolon must equal those after the last dot
                    // up to the last 0. For 0.00;-0.00 matched at index 3: first dot 1, semicolon
                    // 4, last dot 7, last 0 at 9, and 4-1-1 = 2 equals 9-7 = 2, so decNums is 2.
                    int dotIndex = pattern.IndexOf(".");
                    int semiIndex = pattern.IndexOf(";");
                    int LastdotIndex = pattern.LastIndexOf(".");
                    int zeroIndex = pattern.LastIndexOf("0");
                    if (dotIndex == LastdotIndex && dotIndex >= 0)
                    {
                        //此识别格式串无效,因为存在;以后又有.
                        return false;
                    }
                    else if (dotIndex == -1)
                    {
                        negativeIndex = i;
                        decNums = 0;
                        // The thousands separator is on only when the grouped regex matched.
                        _hasGroupSep = longD;
                        _type = NUMBER;
                        return true;
                    }
                    else if (semiIndex - dotIndex - 1 != zeroIndex - LastdotIndex)
                    {
                        //此识别格式串无效,因为.和;之间某位不是0
                        return false;
                    }
                    else
                    {
                        negativeIndex = i;
                        decNums = zeroIndex - LastdotIndex;
                        _hasGroupSep = longD;
                        _type = NUMBER;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Works like initAsNumber with the currency regexes, and also reads the symbol from the
        /// text before the first #. A bound currency expression found by CommonUtil is first
        /// replaced by ¥ so the regexes can match. The unchanged pattern is passed to
        /// GetCurrenCyBindData to fill _currencyDS and _currencyField.
        /// </summary>
        internal bool initAsCurrency(string pattern)
        {
            String orignPattern = pattern;
            String currencyDS = CommonUtil.GetCurrenCyDSFamlure(pattern);
            if (!String.IsNullOrEmpty(currencyDS))
            {
                pattern = pattern.Replace(currencyDS, "¥");//因为取币别的实际算法没有用到文件内容,用一个测试字符，以节省时间
            }
            String[] zero = pattern.Split(';');
            if (zero.Length > 3 || zero.Length < 2) return false;
            else if (zero.Length == 3)
            {
                _zeroStr = zero[2];
            }

            pattern = zero[0] + ";" + zero[1];
            for (int i = currencyRegs.Length - 1; i >= 0; i--)
            {
                if (Regex.IsMatch(pattern, currencyRegs[i]))
                {
                    int dotIndex = pattern.IndexOf(".");
                    int semiIndex = pattern.IndexOf(";");
                    int LastdotIndex = pattern.LastIndexOf(".");
                    int zeroIndex = pattern.LastIndexOf("0");
                    if (dotIndex == LastdotIndex && dotIndex >= 0)
                    {
                        //此识别格式串无效,因为存在;以后又有.
                        return false;
                    }
                    else if (dotIndex == -1)
                    {
                        negativeIndex = i;
                        decNums = 0;
                        // With no decimals the symbol is everything before the first #;
                        // getCurrencyIndex returns -1 when that text is not in currencySymbols.
                        currencyIndex = getCurrencyIndex(pattern.Substring(0, pattern.IndexOf("#")));
                        _type = CURRENCY;
                        CommonUtil.GetCurrenCyBindData(orignPattern, ref this._currencyDS, ref this._currencyField);
                        return true;
                    }
                    else if (semiIndex - dotIndex - 1 != zeroIndex - LastdotIndex)
                    {
                        //此识别格式串无效,因为.和;之间某位不是0
                        return false;
                    }
                    else
                    {
                        // If the prefix before the first # appears nowhere later, the negative
                        // section carries no symbol and the pattern is rejected. For
                        // ¥#,##0.00;¥-#,##0.00 the prefix ¥ is found again at 10, so the pattern
                        // passes with decNums 2, currencyIndex 0 and negativeIndex 3.
                        int numIndex1 = pattern.IndexOf("#");
                        String tmpStr = pattern.Substring(0, numIndex1);
                        if (pattern.LastIndexOf(tmpStr) == 0)
                        { //无意义的格式
                            return false;
                        }
                        negativeIndex = i;
                        decNums = zeroIndex - LastdotIndex;
                        currencyIndex = getCurrencyIndex(tmpStr);
                        _type = CURRENCY;
                        CommonUtil.GetCurrenCyBindData(orignPattern, ref this._currencyDS, ref this._currencyField);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Matches the three-section accounting form. It then checks that the first two sections
        /// have the same decimals and that all three start with the same symbol before their star.
        /// </summary>
        internal bool initAsAccount(String pattern)
        {
            String orignPattern = pattern;
            String currencyDS = CommonUtil.GetCurrenCyDSFamlure(pattern);
            if (!String.IsNullOrEmpty(currencyDS))
            {
                pattern = pattern.Replace(currencyDS, "¥");//因为取币别的实际算法没有用到文件内容,用一个测试字符，以节省时间
            }
            if (Regex.IsMatch(pattern, accountReg))
            {
                // len1 counts the characters between the first dot and the first semicolon, and
                // len2 those between the dot and semicolon of the second section; a dot lying past
                // its semicolon counts as none. For ¥* #,##0.00;¥* -#,##0.00;¥* -;@ the first dot
                // is at 8 and the semicolon at 11, so len1 = 2. The second dot is at 21 and its
                // semicolon at 24, so len2 = 2.
                int dotIndex = pattern.IndexOf(".");
                int semiIndex = pattern.IndexOf(";");
                int dotIndex1 = pattern.IndexOf(".", semiIndex + 1);
                int semiIndex1 = pattern.IndexOf(";", semiIndex + 1);
                int len1, len2;

                if (dotIndex == -1 || dotIndex > semiIndex) len1 = 0;
                else len1 = semiIndex - dotIndex - 1;

                if (dotIndex1 == -1 || dotIndex1 > semiIndex1) len2 = 0;
                else len2 = semiIndex1 - dotIndex1 - 1;

                if (len1 != len2)
                {
                    return false;
                }
                // Each symbol is the text from the start of its section up to its star; in the
                // example all three are ¥, so currencyIndex becomes 0.
                int symbolIndex1 = pattern.IndexOf("*");
                int symbolIndex2 = pattern.IndexOf("*", symbolIndex1 + 1);
                int symbolIndex3 = pattern.IndexOf("*", symbolIndex2 + 1);
                String positiveSymbol = pattern.Substring(0, symbolIndex1);
                String negativeSymbol = pattern.Substring(semiIndex + 1, symbolIndex2 - semiIndex - 1);
                String zeroSymbol = pattern.Substring(semiIndex1 + 1, symbolIndex3 - semiIndex1 - 1);
                if (!positiveSymbol.Equals(negativeSymbol, StringComparison.OrdinalIgnoreCase) || !positiveSymbol.Equals(zeroSymbol, StringComparison.OrdinalIgnoreCase))
                { //无意义的格式

                    return false;
                }
                _type = ACCOUNT;
                decNums = len1;
                currencyIndex = getCurrencyIndex(positiveSymbol);
                CommonUtil.GetCurrenCyBindData(orignPattern, ref this._currencyDS, ref this._currencyField);
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Searches from last to first, comparing ignoring case; returns -1 when nothing matches.
        /// </summary>
        private int getCurrencyIndex(String symbol)
        {
            for (int i = currencySymbols.Length - 1; i >= 0; i--)
            {
                if (currencySymbols[i].Equals(symbol, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Exact, case-insensitive lookup. initAsTime, initAsFraction and initAsSpecial work the
        /// same way on their own tables.
        /// </summary>
        private bool initAsDate(String pattern)
        {
            for (int i = datePatterns.Length - 1; i >= 0; i--)
            {
                if (datePatterns[i].Equals(pattern, StringComparison.OrdinalIgnoreCase))
                {
                    dateIndex = i;
                    _type = DATE;
                    return true;
                }
            }
            return false;
        }

        private bool initAsTime(String pattern)
        {
            for (int i = timePatterns.Length - 1; i >= 0; i--)
            {
                if (timePatterns[i].Equals(pattern, StringComparison.OrdinalIgnoreCase))
                {
                    timeIndex = i;
                    _type = TIME;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Decimal places come from the length: 0% has length 2 and gives 0. 0.00% has length 5 and
        /// gives 5 - 3 = 2, subtracting the leading 0, the dot and the %.
        /// </summary>
        private bool initAsPercent(String pattern)
        {
            if (Regex.IsMatch(pattern, percentReg))
            {
                _type = PERCENT;
                if (pattern.Length == 2)
                {
                    //for [0%]
                    decNums = 0;
                }
                else
                {
                    decNums = pattern.Length - 3;
                }
                return true;
            }
            else return false;
        }

        private bool initAsFraction(String pattern)
        {
            for (int i = fractionPatterns.Length - 1; i >= 0; i--)
            {
                if (fractionPatterns[i].Equals(pattern, StringComparison.OrdinalIgnoreCase))
                {
                    fractionIndex = i;
                    _type = FRACTION;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same idea as percent: 0e00 has length 4 and gives 0, and 0.000e00 has length 8 and gives
        /// 8 - 5 = 3.
        /// </summary>
        private bool initAsScience(String pattern)
        {
            if (Regex.IsMatch(pattern, scienceReg))
            {
                _type = SCIENCE;
                if (pattern.Length == 4)
                {
                    //for 0E00
                    decNums = 0;
                }
                else
                {
                    decNums = pattern.Length - 5;
                }
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Only a single @ counts as text.
        /// </summary>
        private bool initAsText(String pattern)
        {
            if (textPattern.Equals(pattern, StringComparison.OrdinalIgnoreCase))
            {
                _type = TEXT;
                return true;
            }
            else return false;
        }

        private bool initAsSpecial(String pattern)
        {
            for (int i = specialPatterns.Length - 1; i >= 0; i--)
            {
                if (specialPatterns[i].Equals(pattern, StringComparison.OrdinalIgnoreCase))
                {
                    specialIndex = i;
                    _type = SPECIAL;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Catch-all: it keeps every setting and leaves the pattern as stored, and generatePattern
        /// never rewrites it.
        /// </summary>
        private bool initAsCustom(String pattern)
        {
            _type = CUSTOM;
            return true;
        }

        /// <summary>
        /// Resets all settings to the general defaults. At construction _sa is still null, so
        /// setPattern only sets _pattern.
        /// </summary>
        private void initDefaults()
        {
            setPattern(generalPattern);
            _type = GENERAL;

            decNums = 2;
            currencyIndex = 0;
            _hasGroupSep = false;
            negativeIndex = 3;
            dateIndex = 0;
            timeIndex = 0;
            fractionIndex = 0;
            specialIndex = 0;
            _ignoreDecimal = false;
        }

        /// <summary>
        /// Rebuilds the pattern from the current category and settings, and sends it through
        /// setPattern so a linked style object is updated too. Custom keeps the stored pattern, and
        /// any unknown code falls back to the general text.
        /// </summary>
        private void generatePattern()
        {
            switch (_type)
            {
                case GENERAL:
                    setPattern(toGeneralPattern());
                    break;
                case NUMBER:
                    setPattern(toNumberPattern());
                    break;
                case CURRENCY:
                    setPattern(toCurrencyPattern());
                    break;
                case ACCOUNT:
                    setPattern(toAccountPattern());
                    break;
                case DATE:
                    setPattern(toDatePattern());
                    break;
                case TIME:
                    setPattern(toTimePattern());
                    break;
                case PERCENT:
                    setPattern(toPercentPattern());
                    break;
                case FRACTION:
                    setPattern(toFractionPattern());
                    break;
                case SCIENCE:
                    setPattern(toSciencePattern());
                    break;
                case TEXT:
                    setPattern(toTextPattern());
                    break;
                case SPECIAL:
                    setPattern(toSpecialPattern());
                    break;
                case CUSTOM:
                    break;
                default:
                    setPattern(generalPattern);
                    break;
            }
        }

        /// <summary>
        /// These three decode negativeIndex: 0 red brackets, 1 brackets, 2 red, 3 minus, 4 red
        /// minus. There is a minus for 3 and above, brackets for 0 and 1, and red for even values.
        /// </summary>
        private bool hasNegativeSign()
        {
            return negativeIndex >= 3;
        }

        private bool hasBracket()
        {
            return negativeIndex <= 1;
        }

        private bool isRed()
        {
            return negativeIndex % 2 == 0;
        }

        /// <summary>
        /// Builds the digits once and reuses them for the negative section. With the separator on,
        /// decNums 2 and negativeIndex 4, the digits are #,##0.00 and the negative section is
        /// [Red]-#,##0.00, giving #,##0.00;[Red]-#,##0.00. A non-empty zero string is added as a
        /// third section.
        /// </summary>
        private String toNumberPattern()
        {
            StringBuilder digBuild = new StringBuilder();
            if (_hasGroupSep)
            {
                digBuild.Append("#,##");
            }
            digBuild.Append('0');
            if (decNums > 0) //0-9无小数位
            {
                digBuild.Append('.');
            }
            for (int i = decNums - 1; i >= 0; i--)
            {
                digBuild.Append('0');
            }
            StringBuilder forNegativeBuild = new StringBuilder();
            if (isRed())
            {
                forNegativeBuild.Append("[Red]");
            }
            if (hasNegativeSign())
            {
                forNegativeBuild.Append('-');
            }
            if (hasBracket())
            {
                forNegativeBuild.Append('(');
            }
            forNegativeBuild.Append(digBuild);
            if (hasBracket())
            {
                forNegativeBuild.Append(')');
            }
            digBuild.Append(';');
            digBuild.Append(forNegativeBuild);
            if (!string.IsNullOrEmpty(_zeroStr))
            {
                digBuild.Append(';');
                digBuild.Append(_zeroStr);
            }
            return digBuild.ToString();
        }

        private String toCurrencyPattern()
        {
            // Currency always writes the thousands separator, so the flag is forced for this call
            // and then restored to keep the number setting. The separator also guarantees the -#
            // and #, that the inserts below search for.
            bool _hasGroupSep_old = _hasGroupSep;
            _hasGroupSep = true;
            String digits = toNumberPattern();
            _hasGroupSep = _hasGroupSep_old;
            String symbol = currencySymbols[currencyIndex];
            // The bound expression replaces the symbol only when both the data source and the
            // field are non-empty.
            if (_isCurrencyDataBind)
            {
                if (!(StringUtils.IsEmpty(_currencyDS) || StringUtils.IsEmpty(_currencyField)))
                {
                    symbol = string.Format("{0}({1},{2})", "bindcurrencycode", _currencyDS, _currencyField);
                }
            }
            StringBuilder curBuilder = new StringBuilder();
            curBuilder.Append(symbol);
            curBuilder.Append(digits);
            // The symbol goes at the start and again before the negative number. Minus styles
            // insert it before the minus, giving ¥#,##0.00;¥-#,##0.00. Other styles insert it at
            // the last #,, inside any bracket, so negativeIndex 1 gives ¥#,##0.00;(¥#,##0.00).
            if (hasNegativeSign())
            {
                curBuilder.Insert(curBuilder.ToString().IndexOf("-#"), symbol);
            }
            else
            {
                curBuilder.Insert(curBuilder.ToString().LastIndexOf("#,"), symbol);
            }
            return curBuilder.ToString();
        }

        private String toSpecialPattern()
        {
            return specialPatterns[specialIndex];
        }

        private String toTextPattern()
        {
            return textPattern;
        }

        /// <summary>
        /// Writes 0, then a dot and decNums zeros when decNums &gt; 0, then E00, so decNums 3 gives
        /// 0.000E00. toPercentPattern below builds 0.0% for decNums 1 the same way.
        /// </summary>
        private String toSciencePattern()
        {
            StringBuilder build = new StringBuilder();
            build.Append('0');
            if (decNums > 0)
            {
                build.Append('.');
            }
            for (int i = decNums - 1; i >= 0; i--)
            {
                build.Append('0');
            }
            build.Append("E00");
            return build.ToString();
        }

        private String toFractionPattern()
        {
            return fractionPatterns[fractionIndex];
        }

        private String toPercentPattern()
        {
            StringBuilder build = new StringBuilder();
            build.Append('0');
            if (decNums > 0)
            {
                build.Append('.');
            }
            for (int i = decNums - 1; i >= 0; i--)
            {
                build.Append('0');
            }
            build.Append('%');
            return build.ToString();
        }

        /// <summary>
        /// Builds three sections: positive, negative and zero. The negative section is a copy of
        /// the positive one with a minus inserted at symbol length + 2, right after the star and
        /// the space. With ¥ and decNums 2 the result is ¥* #,##0.00;¥* -#,##0.00;¥* -;@, which
        /// initAsAccount accepts.
        /// </summary>
        private String toAccountPattern()
        {
            String symbol = currencySymbols[currencyIndex];
            if (_isCurrencyDataBind)
            {
                if (!(StringUtils.IsEmpty(_currencyDS) || StringUtils.IsEmpty(_currencyField)))
                {
                    symbol = string.Format("{0}({1},{2})", "bindcurrencycode", _currencyDS, _currencyField);
                }
            }
            StringBuilder sb = new StringBuilder();
            sb.Append(symbol);
            sb.Append("* #,##0");
            if (decNums > 0) sb.Append('.');
            for (int i = decNums - 1; i >= 0; i--) sb.Append('0');
            sb.Append(";");
            StringBuilder sb2 = new StringBuilder();
            sb2.Append(sb);
            sb2.Insert(symbol.Length + 2, '-');
            sb.Append(sb2);
            sb.Append(symbol);
            sb.Append("* -");
            sb.Append(";");
            sb.Append("@");
            return sb.ToString();
        }

        private String toGeneralPattern()
        {
            return generalPattern;
        }

        private String toDatePattern()
        {
            return datePatterns[dateIndex];
        }

        private String toTimePattern()
        {
            return timePatterns[timeIndex];
        }
        /// <summary>
        /// Data source and field of a bound currency. They are filled by parsing and used when
        /// IsCurrencyDataBind is true; their setters do not rebuild the pattern.
        /// </summary>
        private string _currencyDS;
        public string CurrencyDS
        {
            get { return _currencyDS; }
            set { _currencyDS = value; }
        }
        private string _currencyField;
        public string CurrencyField
        {
            get { return _currencyField; }
            set { _currencyField = value; }
        }
        /// <summary>
        /// When true, currency and accounting patterns write bindcurrencycode(source,field) in
        /// place of the symbol.
        /// </summary>
        private bool _isCurrencyDataBind = false;
        public bool IsCurrencyDataBind
        {
            get { return _isCurrencyDataBind; }
            set { _isCurrencyDataBind = value; }
        }

        /// <summary>
        /// 重新生成货币格式代码
        /// </summary>
        public void generateCurrencyPattern()
        {
            // Needed because the binding setters do not rebuild; other categories are left
            // untouched, since only currency and accounting write a symbol.
            if (_type == CURRENCY || _type == ACCOUNT)
            {
                generatePattern();
            }
        }
        /// <summary>
        /// 附加特殊格式的自定义格式
        /// 需要服务端配合修改逻辑
        /// </summary>
        /// <param name="specialArray"></param>
        /// <param name="dictConverters"></param>
        /// <returns></returns>
        static string[] AddspecialCustomFormat(string[] specialArray, Dictionary<string, string> dictConverters, int type)
        {
            // Returns the input as is when there are no converters. Otherwise it copies the input
            // into a longer array and appends one entry per converter. With type 0 each entry is
            // displaycustomformatter;Id; with any other type it is the converter name, or an empty
            // string when the name is blank. A null or empty input array yields only the appended
            // entries.
            if (ListUtils.IsEmpty(dictConverters)) return specialArray;
            string[] result = null;
            int existNum = 0;
            if (ListUtils.IsEmpty(specialArray))
            {
                result = new string[dictConverters.Count];
            }
            else
            {
                existNum = specialArray.Length;
                result = new string[existNum + dictConverters.Count];
                for (int i = 0; i < existNum; i++)
                {
                    result[i] = specialArray[i];
                }
            }
            foreach (var item in dictConverters)
            {
                if (type == 0)
                {
                    result[existNum] = string.Format("{0};{1}", "displaycustomformatter", item.Key);
                }
                else
                {
                    result[existNum] = string.IsNullOrWhiteSpace(item.Value) ? string.Empty : item.Value;
                }
                existNum++;
            }
            return result;
        }
        /// <summary>
        /// 获取自定义格式化字符串信息
        /// </summary>
        /// <returns>key=>Id, value=>FNAME</returns>
        static Dictionary<string, string> GetCustomConverters()
        {
            // Builds a map from Id to name from the service rows, skipping null rows and rows
            // whose Id or name is blank; a repeated Id keeps the last name. Any exception is
            // logged and the entries gathered so far are returned, so callers always get a
            // dictionary, possibly empty.
            var result = new Dictionary<string, string>();
            try
            {
                var dyData = new BusinessDataServiceProxy().GetAllAmountDisplayConverts();
                if (dyData == null) return result;
                foreach (var item in dyData)
                {
                    if (item == null) continue;
                    string key = item["Id"].ToString();
                    string value = item["FNAME"].ToString();
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(key) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(value)) continue;
                    result[key] = value;
                }
            }
            catch (Exception ex)
            {
                Log.Logger.Error("NotePrintIDE", nameof(GetCustomConverters), ex);
            }
            return result;
        }
    }
}
