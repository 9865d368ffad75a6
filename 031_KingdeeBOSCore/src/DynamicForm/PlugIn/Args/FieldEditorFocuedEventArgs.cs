/*
 * Passes to focus-change handlers the key of the field gaining edit focus and the key of the field
 * that held it before. Both keys are set in the constructor and stay writable afterwards.
 */
using System;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 字段焦点移动事件
    /// </summary>
    public class FieldEditorFocuedEventArgs : EventArgs
    {
        /// <summary>
        /// 当前单元格的字段标识
        /// </summary>
        public string NewFieldKey { get; set; }

        /// <summary>
        /// 移动之前的已激活单元格的字段标识
        /// </summary>
        public string OldFieldKey { get; set; }

        public FieldEditorFocuedEventArgs(string newfieldkey, string oldfieldkey)
        {
            NewFieldKey = newfieldkey;
            OldFieldKey = oldfieldkey;
        }
    }
}
