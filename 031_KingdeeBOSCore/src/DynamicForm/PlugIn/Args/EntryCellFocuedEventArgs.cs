/*
 * Carries the data for an entry cell gaining focus: the entry key, the row and field key that
 * focus moved to, and the row and field key it left.
 */
using System;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 分录单元格获得焦点事件参数
    /// </summary>
    public class EntryCellFocuedEventArgs : System.EventArgs
    {
        /// <summary>
        /// 分录Key
        /// </summary>
        public string EntryKey { get;set; }
        /// <summary>
        /// 新的行
        /// </summary>
        public int NewRow { get; set; }
        /// <summary>
        /// 新的列
        /// </summary>
        public string NewFieldKey { get; set; }
        /// <summary>
        /// 旧的列
        /// </summary>
        public string OldFieldKey { get; set; }
        /// <summary>
        /// 旧的行
        /// </summary>
        public int OldRow { get; set; }

        /// <summary>
        /// The arguments come in the order new field, new row, old field, old row, which differs
        /// from the order of the properties, so callers must pass them by position with care.
        /// </summary>
        public EntryCellFocuedEventArgs(string entrykey, string newfieldkey, int newrow, string oldfieldkey, int oldrow)
        {
            this.EntryKey = entrykey;
            this.NewFieldKey = newfieldkey;
            this.OldFieldKey = oldfieldkey;
            this.NewRow = newrow;
            this.OldRow = oldrow;
        }
    }
}
