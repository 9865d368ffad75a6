/*
 * Carries the form title as a LocaleValue; the property is settable, so a handler can replace the
 * title it was given.
 */
using System;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 获取表单标题参数
    /// </summary>
    public class GetFormTitleEventArgs : System.EventArgs
    {
        public LocaleValue lFormTitle { get; set; }

        /// <summary>
        /// 取表单标题事件参数
        /// </summary>
        public GetFormTitleEventArgs(LocaleValue lFormTitle)
        {
            this.lFormTitle = lFormTitle;
        }
    }
}
