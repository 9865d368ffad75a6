using System.Collections.Generic;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 树形节点相关参数类
    /// </summary>
    public class TreeNodeArgs
    {
        /// <summary>
        /// Key is set only here, so it cannot change after construction.
        /// </summary>
        public TreeNodeArgs(string key)
        {
            this.Key = key;
        }
        /// <summary>
        /// 点击节点时的操作
        /// </summary>
        public string Key { get; private set; }

        /// <summary>
        /// 操作的节点
        /// </summary>
        public string NodeId { get; set; }


        /// <summary>
        /// 当前树型控件选中的节点
        /// </summary>
        public List<string> SelectNodeIds { get; set; }
        /// <summary>
        /// 是否取消操作
        /// </summary>
        public bool Cancel { get; set; }

    }

    /// <summary>
    /// 加载树形数据参数类
    /// </summary>
    public class TreeLoadDataArgs
    {
        /// <summary>
        /// Cancel starts false, so the load runs unless a handler cancels it.
        /// </summary>
        public TreeLoadDataArgs()
        {
            Cancel = false;
        }

        /// <summary>
        /// 取消事件
        /// </summary>
        public bool Cancel { get; set; }
    }

}
