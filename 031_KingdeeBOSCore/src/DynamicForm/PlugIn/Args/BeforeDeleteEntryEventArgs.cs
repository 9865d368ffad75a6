using System;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 删除分录行前触发事件参数
    /// </summary>
    public class BeforeDeleteEntryEventArgs : EventArgs
    {
        /// <summary>
        /// 是否取消操作
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// 分录Key
        /// </summary>
        public string EntityKey { get; internal set; }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="entityKey">分录Key</param>
        public BeforeDeleteEntryEventArgs(string entityKey)
        {
            // Cancel starts false, so deletion goes ahead unless a handler sets it.
            this.EntityKey = entityKey;
        }
    }
}
