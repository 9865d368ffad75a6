using System;

namespace Kingdee.BOS.Core.DependencyRules
{
    /// <summary>
    /// 触发依赖规则的事件类型（可组合，一批事件的类型按位合并）
    /// </summary>
    [Flags]
    public enum RaiseEventType
    {
        None = 0,

        /// <summary>
        /// 字段值改变
        /// </summary>
        ValueChanged = 1,

        /// <summary>
        /// 新增行
        /// </summary>
        ItemAdded = 2,

        /// <summary>
        /// 删除行
        /// </summary>
        ItemRemoved = 4,

        /// <summary>
        /// 行重置
        /// </summary>
        ItemReset = 8,

        /// <summary>
        /// 数据重置
        /// </summary>
        Reset = 16,

        /// <summary>
        /// 初始化完成
        /// </summary>
        Initialized = 32,

        /// <summary>
        /// 选择行改变
        /// </summary>
        SelectRowExtChanged = 64
    }
}
