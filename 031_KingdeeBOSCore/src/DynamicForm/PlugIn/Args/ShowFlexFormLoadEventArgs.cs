using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using System;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// Setting the cancel flag skips flexible item initialization; it starts out false and, as the
    /// property comment says, it should be reset after use.
    /// </summary>
    public class ShowFlexFormLoadEventArgs : EventArgs
    {
        /// <summary>
        /// 与FlexGrid相关的属性字段实例, 该相关的属性字段可以为 FlexGrid 相关的列字段, 也可以为 Tab 页相关的负责人字段, 反之也可以
        /// </summary>
        public Field FlexField { get; set; }

        /// <summary>
        /// 行标识
        /// </summary>
        public int Row { get; set; }
        /// <summary>
        /// 取消灵活模式项目-初始化(默认加载有问题时使用), 不建议全局使用, 用完一定要恢复
        /// </summary>
        public bool CancelFlexItemInit { get; set; } = false;
    }
}
