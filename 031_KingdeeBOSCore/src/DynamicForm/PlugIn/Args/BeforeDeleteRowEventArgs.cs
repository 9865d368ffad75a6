using System;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 删除单据分录前事件参数
    /// </summary>
    public class BeforeDeleteRowEventArgs : EventArgs
    {
        /// <summary>
        /// 分录标识
        /// </summary>
        public string EntityKey { get; set; }

        /// <summary>
        /// 行标识
        /// </summary>
        public int Row { get; set; }

        /// <summary>
        /// 是否取消操作
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="entityKey">分录标识</param>
        /// <param name="row">行标识</param>
        public BeforeDeleteRowEventArgs(string entityKey, int row)
        {
            // Cancel starts false; a handler sets it to keep the row.
            this.EntityKey = entityKey;
            this.Row = row;
        }
    }
}
