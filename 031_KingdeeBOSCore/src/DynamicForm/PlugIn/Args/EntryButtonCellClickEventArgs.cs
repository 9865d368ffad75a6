/*
 * Argument for a button click in an entry grid cell. The entry key, button field key and row are
 * read-only after construction. Cancel starts false and ExtParameters starts null, and a handler
 * can set both.
 */
using Kingdee.BOS.JSON;
using System;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args {
    /// <summary>
    /// 表体按钮事件
    /// </summary>
    public class EntryButtonCellClickEventArgs : EventArgs {
        public EntryButtonCellClickEventArgs(string entryKey, string fieldKey, int row) {
            EntryKey = entryKey;
            FieldKey = fieldKey;
            Row = row;
        }

        /// <summary>
        /// 表体标识
        /// </summary>
        public string EntryKey {
            get;
            private set;
        }
        /// <summary>
        /// 按钮字段标识
        /// </summary>
        public string FieldKey {
            get;
            private set;
        }
        /// <summary>
        /// 行号
        /// </summary>
        public int Row {
            get;
            private set;
        }
        /// <summary>
        /// 是否取消后面的事件执行
        /// </summary>
        public bool Cancel { get; set; }
        /// <summary>
        /// No constructor sets these extra JSON parameters, so they are null unless assigned.
        /// </summary>
        public JSONObject ExtParameters { get; set; }
    }
}
