using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;

namespace IxbeNo.Core.SCM.Args
{
    /// <summary>
    /// 即时库存F7插件参数
    /// </summary>
    public class InvQueryHeaderArgs
    {
        /// <summary>
        /// 键
        /// </summary>
        public string FieldKey { get; set; }
        /// <summary>
        /// 是否表头
        /// </summary>
        public bool IsFromBillHead { get; set; }
        /// <summary>
        /// 显示内容
        /// </summary>
        public string DisplayValue { get; set; }
        /// <summary>
        /// F7值
        /// </summary>
        public Object Value { get; set; }
        /// <summary>
        /// F7条件
        /// </summary>
        public string FilterString { get; set; }
        /// <summary>
        /// 是否全是过滤条件
        /// </summary>
        public bool FilteEnabled { get; set; }
        /// <summary>
        /// 影响字段
        /// </summary>
        public string ControlFields { get; set; }
        /// <summary>
        /// 是否是锁库单
        /// </summary>
        public bool IsNeedLock { get; set; }
        /// <summary>
        /// 默认构造函数
        /// </summary>
        public InvQueryHeaderArgs() { }
    }
}
