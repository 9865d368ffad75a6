/*
 * Holds values for placeholders written as "&[key]" and substitutes them when text is rendered, so
 * values known only late, such as the page total, can be filled in afterwards. fillValue records a
 * value, and parse replaces embedded placeholders one at a time. A run-instance counter lets
 * page-total placeholders carry a "_n" suffix, so separate runs keep separate values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Kingdee.BOS.NotePrinting.Ctrl.Common.Util;
using Kingdee.BOS.NotePrinting.Ctrl.Print;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
using System.Text;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine
{
    public class DelayVarProvider : IVariantParser
    {
        public const string KEY_PageTotal = "pageTotal";
        /// <summary>
        /// Keys are plain names or instance-suffixed names such as "pageTotal_2".
        /// </summary>
        private Hashtable _vars = new Hashtable();

        /// <summary>
        /// Replaces any earlier value. For pageTotal it also stores the value under the current
        /// instance key when the counter is above 0.
        /// </summary>
        public void fillValue(string key, object value) {
            if(InstVarSet.Contains(key)) FillInstanceVal(key, value);

            _vars.Remove(key);
            _vars.Add(key, value);
        }

        public string parse(string name, PainterInfo info) {
            return InnerParse(name);
        }

        /// <summary>
        /// When the text before "|f:" contains a placeholder, the leftmost one is replaced until
        /// none remain. With pageTotal set to 3, "Page &amp;[pageTotal]" becomes "Page 3".
        /// Otherwise the whole name is treated as a bare key.
        /// </summary>
        private string InnerParse(string name) {
            string[] items = parseFormatString(name);
            if(isContainsVar(items[0])) {
                while(isContainsVar(items[0])) {
                    string containsKey = getContainsVar(items[0]);
                    string[] allArrays = parseFormatString(containsKey);
                    string keyValue = parse(allArrays[0], allArrays[1]);
                    items[0] = replaceContainsVarValue(items[0], containsKey, keyValue);
                }
                return items[0];
            } else {
                return parse(items[0], items[1]);
            }
        }

        /// <summary>
        /// A key with no stored value yields "?", and a value without a format string yields its
        /// ToString().
        /// </summary>
        private string parse(string key, string formatString) {
            object value = _vars[key];
            if(value == null) {
                return "?";
            } else {
                if(StringUtil.IsEmpty(formatString)) {
                    return value.ToString();
                } else{
                    return "";
                }
            }
        }

        /// <summary>
        /// For example, "pageTotal" becomes "&amp;[pageTotal]".
        /// </summary>
        public static string makeVarSign(string key) {
            StringBuilder sb = new StringBuilder();
            sb.Append("&[");
            sb.Append(key);
            sb.Append("]");
            return sb.ToString();
        }

        /// <summary>
        /// 生成带运行时实例Id的 编辑态变量，此变量的占位符扩大影响范围，表达式不偏离原位置
        /// 只影响页码等函数，目前限定页码占位符类似线程安全，运行时实例Id由模板中相应元素指定。
        /// </summary>
        internal string MakeInstVarSign(string key) {
            // With the counter at 2, "pageTotal" becomes "&[pageTotal_2]"; with the counter at 0,
            // no suffix is added.
            if(runInstanceId == 0) return makeVarSign(key);
            else return makeVarSign(string.Format("{0}_{1}", key, runInstanceId));
        }

        public static  bool isVar(string value) {
            return value != null && value.StartsWith("&[") && value.EndsWith("]");
        }

        /// <summary>
        /// True when a "]" appears after "&amp;[". So "a&amp;[b]" is true and "]&amp;[" is false.
        /// </summary>
        public static bool isContainsVar(string value) {
            if(value != null) {
                int index = value.IndexOf("&[");
                if(index >= 0) {
                    index = value.IndexOf("]", index);
                    if(index > 0) {
                        return true;
                    }
                }
            }
            return false;
        }

        public static string getContainsVar(string value) {
            int indexStart = value.IndexOf("&[");
            int indexEnd = value.IndexOf("]", indexStart);
            // Returns the text between the first "&[" and the next "]". Callers check
            // isContainsVar first, so both markers are known to be present.
            return value.Substring(indexStart + 2, indexEnd - indexStart - 2);
        }

        /// <summary>
        /// Replaces the whole first "&amp;[...]" span, brackets included, with keyValue.
        /// </summary>
        public static string replaceContainsVarValue(string str, string comboKey, string keyValue) {
            int indexStart = str.IndexOf("&[");
            int indexEnd = str.IndexOf("]",indexStart);
            StringBuilder sb = new StringBuilder();
            sb.Append(str.Substring(0, indexStart));
            sb.Append(keyValue);
            sb.Append(str.Substring(indexEnd + 1));
            return sb.ToString();
        }

        /// <summary>
        /// The format string goes before the closing bracket, so "&amp;[pageTotal]" with "0"
        /// becomes "&amp;[pageTotal|f:0]".
        /// </summary>
        public static string insertFormatString(string value, string formatString) {
            int index = value.Length - 1;
            StringBuilder sb = new StringBuilder(value);
            sb.Insert(index, formatString);
            sb.Insert(index, "|f:");
            return sb.ToString();
        }

        /// <summary>
        /// "pageTotal|f:0" gives ["pageTotal","0"], and text without "|f:" gives [text, null].
        /// </summary>
        public static string[] parseFormatString(string value) {
            int index = value.IndexOf("|f:");
            if (index < 0)
                return new string[] { value, null };
            string key = value.Substring(0,index);
            string formatString = value.Substring(index + 3);
            return new string[] { key, formatString};
        }

        #region 运行时实例
        /// <summary>
        /// A value of 0 means no run has been started and keys carry no suffix.
        /// </summary>
        int runInstanceId = 0;
        // 改版后由系统发起的几个变量实例要被区分
        private static HashSet<string> InstVarSet = new HashSet<string>() { KEY_PageTotal };
        /// <summary>
        /// Each call starts a new run, so later page-total placeholders and values use the next
        /// suffix.
        /// </summary>
        internal void RunNextInst() {
            ++runInstanceId;
        }
        internal void FillInstanceVal(string key, object val) {
            if(runInstanceId == 0) return;
            var formatKey = runInstanceId == 0 ? key : string.Format("{0}_{1}",key, runInstanceId);
            _vars.Remove(formatKey);
            _vars.Add(formatKey, val);
        }
        #endregion
    }
}
