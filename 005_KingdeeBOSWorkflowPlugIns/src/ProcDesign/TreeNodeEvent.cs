namespace Kingdee.BOS.Workflow.PlugIns.ProcDesign
{
    /// <summary>
    /// 单据详情树节点切换事件参数
    /// </summary>
    internal class TreeNodeEventArgs
    {
        /// <summary>
        /// 单据体交易流程上下文参加者树节点切换事件参数类型
        /// 1-切换表单数据包
        /// 2-切换流程节点
        /// </summary>
        public int ArgType { get; set; }

        /// <summary>
        /// 单据体交易流程上下文参与者树节点切换事件参数-原节点ID
        /// </summary>
        public int OrgArgId { get; set; }

        /// <summary>
        /// 单据体交易流程上下文参与者树节点切换事件参数-新节点ID
        /// </summary>
        public int NewArgId { get; set; }
    }

    /// <summary>
    /// 单据详情树节点切换事件
    /// </summary>
    internal class TreeNodeEvent
    {
        private TreeNodeEventArgs arg;

        /// <summary>
        /// 单据体交易流程上下文参加者树节点切换事件
        /// </summary>
        /// <param name="sender">触发者</param>
        /// <param name="e">单据体交易流程上下文参加者树节点切换事件参数</param>
        public delegate void treeNodeChange(object sender, TreeNodeEventArgs e);

        /// <summary>
        /// 树节点切换事件参数
        /// </summary>
        public TreeNodeEventArgs EventArgs
        {
            get
            {
                return this.arg;
            }
            set
            {
                // Reference comparison: assigning the same instance, or null, raises no notice. A
                // new instance with equal values still raises it.
                if (this.arg != value && null != value)
                {
                    // The handler runs before the field changes, so reading EventArgs inside it
                    // still returns the previous value. With no subscriber this call throws
                    // NullReferenceException.
                    this.OnTreeNodeChange(this, value);
                }
                // Null is stored without notice, so the next non-null value always raises one.
                this.arg = value;
            }
        }

        /// <summary>
        /// 单据体交易流程上下文参加者树节点切换事件
        /// </summary>
        public event treeNodeChange OnTreeNodeChange;
    }
}
