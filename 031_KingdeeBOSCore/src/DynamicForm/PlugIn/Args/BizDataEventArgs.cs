using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 可支持修改业务数据的事件参数
    /// </summary>
    public class BizDataEventArgs : EventArgs
    {
        /// <summary>
        /// 业务数据
        /// </summary>
        public DynamicObject BizDataObject { get; set; }

        /// <summary>
        /// 是否需要触发规则
        /// </summary>
        public bool IsExecuteRule { get; set; }
    }
}
