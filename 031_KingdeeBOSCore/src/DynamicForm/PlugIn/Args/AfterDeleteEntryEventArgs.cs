using System;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 删除分录行后触发事件参数
    /// </summary>
    public class AfterDeleteEntryEventArgs : EventArgs
    {
        /// <summary>
        /// 分录Key
        /// </summary>
        public string EntityKey { get; internal set; }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="entityKey">分录Key</param>
        public AfterDeleteEntryEventArgs(string entityKey)
        {
            // Only the entry key is carried; no row index is given.
            this.EntityKey = entityKey;
        }
    }
}
