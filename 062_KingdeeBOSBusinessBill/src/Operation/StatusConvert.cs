/*
 * Bill status conversion that hands both the whole-view path and the per-id path to the base
 * class's conversion methods, passing null as the first argument each time. GetNewInstance returns
 * a fresh instance.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Bill;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 单据状态转换操作
    /// </summary>
    public class StatusConvert : AbstractStatusConvert
    {
        /// <summary>
        /// 创建新的新实例
        /// </summary>
        /// <returns></returns>
        public override IFormOperation GetNewInstance()
        {
            return new StatusConvert();
        }

        /// <summary>
        /// 执行操作
        /// </summary>
        /// <returns></returns>
        protected override IOperationResult ExecuteOperation()
        {
            return base.ExecuteStatusConvert(null);
        }

        /// <summary>
        /// 处理单个数据的操作
        /// </summary>
        /// <param name="Id">单据的Id</param>
        /// <returns></returns>
        protected override IOperationResult ExecuteSingleOperation(object Id)
        {
            // Forwards the given Id unchanged, with null as the first argument, to the base
            // single-record conversion.
            return base.ExecuteSingleStatusConvert(null, Id);
        }

    }
}
