/*
 * Formats a value as date and time text by walking its format nodes, each node type mapping to a
 * calendar field or to its own literal text. Execute parses the value with the option's region and
 * reads the fields through the culture's calendar. If the option, region, its DateTimeFormat or
 * the culture is missing, or if parsing fails or throws, it falls back to format, which takes the
 * calendar from the Variant itself. A LanguageCondition set beforehand rewrites the numeric
 * fields.
 */
using System;
using System.Text;
using Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant;
using System.Globalization;
using Kingdee.BOS;

namespace Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.DigitalStyle
{
    public class DateTimeFormat : SimpleFormat
    {
        [Obsolete("单例模式，串变量")]
        private DateTime m_DateTime = DateTime.MinValue;
        private bool _am_pm;
        private LanguageCondition _lc;
        public DateTimeFormat()
        {
            digitCondition = false;
        }
        /// <summary>
        /// set custom language display
        /// </summary>
        /// <param name="lc"></param>
        public void setLanguageCondition(LanguageCondition lc)
        {
            _lc = lc;
        }
        public void setAM_PM(bool b)
        {
            _am_pm = b;
        }
        /// <summary>
        /// The region's DateTimeFormatInfo decides how the value's text is parsed, and the
        /// culture's Calendar decides how the year, month and other fields are counted.
        /// </summary>
        internal override FormatResult Execute(Variant.Variant obj, bool parse, bool isIgnoreDecimal, bool isIgnoreZero, bool isNotShowZero, Option option)
        {
            CultureInfo region = option != null ? option.FormatRegion : null;
            CultureInfo culture = option != null ? option.FormatCulture : null;
            // Any missing piece of the option sends the call down the culture-independent format
            // path.
            if ((object)region == null || region.DateTimeFormat == null || culture == null)
                return this.format(obj, parse, isIgnoreDecimal, isIgnoreZero, isNotShowZero);

            FormatResult res = null;
            try
            {
                DateTimeFormatInfo info = region.DateTimeFormat;
                // The DateTime.Now start value is always overwritten by TryParse, which sets
                // MinValue on failure; only a successful parse reaches FormatInner.
                DateTime parseDate = DateTime.Now;
                if (DateTime.TryParse(obj.getValue().ToString(), info, DateTimeStyles.None, out parseDate))
                {
                    var calendar = culture.Calendar;
                    res = this.FormatInner(calendar, parseDate);
                }
            }
            catch (Exception e)
            {
                // Any exception is logged and handled like a failed parse, leaving res null so the
                // fallback below runs.
                Kingdee.BOS.Log.Logger.Error("NotePrint.DateTimeFormat", e.Message, e);
                res = null;
            }

            if (res != null)
                return res;
            // format itself returns NullResult when obj is null.
            return this.format(obj, parse, isIgnoreDecimal, isIgnoreZero, isNotShowZero);
        }
        /// <summary>
        /// Converts the Variant to a calendar only when parse is requested or the value is already
        /// a number or a date. Otherwise, or when conversion throws SyntaxErrorException, the
        /// result is NullResult.
        /// </summary>
        public override FormatResult format(Variant.Variant @var, bool parse, bool isIgnoreDecimal, bool isIgnoreZero, bool isNotShowZero = false)
        {
            if (@var == null)
                return FormatResult.NullResult;

            Calendar cal = null;
            try
            {
                if (parse || @var.isNumber() || @var.isDate())
                    cal = @var.toCalendar();
            }
            catch (SyntaxErrorException)
            {
                cal = null;
            }

            if (cal == null)
                return FormatResult.NullResult;

            DateTime dt = DateTime.MinValue;
            // The date is parsed again from the value's text with the current culture, and the
            // printed fields always come from dt. So when this parse fails, the fields are those
            // of DateTime.MinValue read through cal.
            DateTime.TryParse(@var.getValue().ToString(), out dt);
            m_DateTime = dt;

            return FormatInner(cal, dt);
        }

        /// <summary>
        /// Joins every node's text in order and reports the index of the last character of the last
        /// type-24 node as the decimal point, or -1 if there is none.
        /// </summary>
        private FormatResult FormatInner(Calendar calendar, DateTime date)
        {
            // 保存任意数据结构如Lits,Stack用于暂时存放生成的格式化内容            
            StringBuilder retStr = new StringBuilder();

            int decimalPoint = -1;

            int size = _nodes.Count;

            for (int i = 0; i < size; i++)
            {
                Node node = (Node)_nodes[i];
                retStr.Append(getNodeText(node, calendar, date));
                if (node.getType() == 24)
                    decimalPoint = retStr.Length - 1;
            }

            string result = retStr.ToString();

            return new FormatResult(result, decimalPoint);

        }

        /// <summary>
        /// 得到各个标识的格式化的文本       
        /// </summary>       
        private string getNodeText(Node node, Calendar cal, DateTime dateTime)
        {
            // Node types map to fields. Type 4 is the year and 5 the year cut to its last digits.
            // Types 6 and 7 are the month, plain and zero-padded; 8, 9 and 10 are the month name
            // as three letters, in full, and as its initial. Types 11 and 12 are the day; 13 and
            // 14 the weekday name. Types 15 and 16 are the hour, 17 and 18 the minute, 19 and 20
            // the second, and 27 is AM or PM.
            string str;
            switch (node.getType())
            {
                case 4:
                    str = cal.GetYear(dateTime).ToString();
                    // The full year goes through translate3, the two-digit year through
                    // translate2, and every other numeric field through translate.
                    if (_lc != null)
                        str = _lc.translate3(str);
                    return str;
                case 5:
                    // Substring(2) drops the first two characters, so a four-digit year keeps only
                    // its last two digits.
                    str = cal.GetYear(dateTime).ToString().Substring(2);
                    if (_lc != null)
                        str = _lc.translate2(str);
                    return str;
                case 6:
                    str = cal.GetMonth(dateTime).ToString();
                    if (_lc != null)
                        str = _lc.translate(str);
                    return str;
                case 7:
                    str = getFullString(cal.GetMonth(dateTime).ToString());
                    if (_lc != null)
                        str = _lc.translate(str);
                    return str;
                case 8:
                    return Symbols.getMonth(cal.GetMonth(dateTime)).Substring(0, 3);
                case 9:
                    return Symbols.getMonth(cal.GetMonth(dateTime));
                case 10:
                    return Symbols.getMonth(cal.GetMonth(dateTime)).Substring(0, 1);
                case 11:
                    str = cal.GetDayOfMonth(dateTime).ToString();
                    if (_lc != null)
                        str = _lc.translate(str);
                    return str;
                case 12:
                    str = getFullString(cal.GetDayOfMonth(dateTime).ToString());
                    if (_lc != null)
                        str = _lc.translate(str);
                    return str;
                case 13:
                    // Drops the first two characters of the weekday name that Symbols returns.
                    return Symbols.getDay((int)cal.GetDayOfWeek(dateTime)).ToString().Substring(2);
                case 14:
                    return Symbols.getDay((int)cal.GetDayOfWeek(dateTime));
                case 15:
                    // GetHour gives 0 to 23. Node 27 adds only the AM/PM label and does not turn
                    // this number into 12-hour form.
                    str = cal.GetHour(dateTime).ToString().ToLowerInvariant();
                    if (_lc != null)
                        str = _lc.translate(str);
                    return str;
                case 16:
                    str = getFullString(cal.GetHour(dateTime).ToString());
                    if (_lc != null)
                        str = _lc.translate(str);
                    return str;
                case 17:
                    str = cal.GetMinute(dateTime).ToString();
                    if (_lc != null)
                        str = _lc.translate(str);
                    return str;
                case 18:
                    str = getFullString(cal.GetMinute(dateTime).ToString());
                    if (_lc != null)
                        str = _lc.translate(str);
                    return str;
                case 19:
                    str = cal.GetSecond(dateTime).ToString();
                    if (_lc != null)
                        str = _lc.translate(str);
                    return str;
                case 20:
                    str = getFullString(cal.GetSecond(dateTime).ToString());
                    if (_lc != null)
                        str = _lc.translate(str);
                    return str;
                case 27:
                    //定义12小时制中，12点以前为上午AM,12点以后为下午PM                    
                    return cal.GetHour(dateTime) >= 12 ? "PM" : "AM";
                default:
                    return node.getText();
            }
        }

        /// <summary>
        /// Left-pads a single character with '0', so "7" becomes "07"; longer strings are returned
        /// unchanged.
        /// </summary>
        private string getFullString(string str)
        {
            if (str.Length == 1)
                str = '0' + str;
            return str;
        }
    }
}
