/*
 * Carries a theme switch to handlers as a key, a ThemeType value and a separate string for the
 * type. All three are set once by the constructor and are read-only afterwards. The constructor
 * does not derive one of the last two from the other or check that they agree.
 */
using System;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 切换皮肤事件参数
    /// </summary>
    public class HtmlThemeEventArgs : System.EventArgs
    {
        /// <summary>
        /// 切换皮肤事件参数
        /// </summary>
        public HtmlThemeEventArgs(string key, ThemeType themeType, string themeTypeStr)
        {
            this.Key = key;
            this.ThemeType = themeType;
            this.ThemeTypeStr = themeTypeStr;
        }

        /// <summary>
        /// 皮肤名称 
        /// </summary>
        public string Key
        {
            get;
            private set;
        }

        public ThemeType ThemeType
        {
            get;
            private set;
        }

        public string ThemeTypeStr
        {
            get; private set;
        }
    }
}
