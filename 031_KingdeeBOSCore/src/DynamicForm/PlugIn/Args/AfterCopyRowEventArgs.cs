using System;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 复制分录行后触发事件参数类
    /// </summary>
    public class AfterCopyRowEventArgs : EventArgs
    {
        /// <summary>
        /// 分录Key
        /// </summary>
        public string EntityKey { get; internal set; }

        /// <summary>
        /// 源行标识
        /// </summary>
        public int Row { get; internal set; }

        /// <summary>
        /// 目标行标识
        /// </summary>
        public int NewRow { get; internal set; }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="entityKey">分录Key</param>
        /// <param name="row">源行标识</param>
        /// <param name="newRow">目标行标识</param>
        public AfterCopyRowEventArgs(string entityKey, int row, int newRow)
        {
            // Row and NewRow are set together, so a handler can copy values from the source row to
            // the new row.
            this.EntityKey = entityKey;
            this.Row = row;
            this.NewRow = newRow;
        }
    }
}
