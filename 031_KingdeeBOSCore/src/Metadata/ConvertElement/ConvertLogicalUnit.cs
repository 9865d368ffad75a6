/*
 * Adds a configuration of type T, whose setter is internal and which
 * ConvertPolicy.CreateLogicalUnit fills in. It also adds a conversion result that LogicalUnit
 * lists as both an input and an output property.
 */
using System.Collections.Concurrent;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.DynamicForm.Operation;

namespace Kingdee.BOS.Core.Metadata.ConvertElement
{
    /// <summary>
    /// 转换业务规则逻辑操作单元基类。
    /// </summary>
    /// <typeparam name="T">转换业务规则配置类型。</typeparam>
    public abstract class ConvertLogicalUnit<T> : LogicalUnit
    {
        public T Configuration { get; internal set; }

        /// <summary>
        /// 转换操作结果
        /// </summary>
        [InputProperty, OutputProperty]
        public ConvertOperationResult ConvertOperationResult { get; set; }
    }
}
