using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 指任分配服务
    /// </summary>
    public interface ICancelAssignService : IOperationService
    {
        /// <summary>
        /// 指派分配操作
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="info">业务对象</param>
        /// <param name="Ids">主键Id集合</param>
        /// <param name="operationNumber">操作编码</param>
        /// <param name="option">操作控制参数</param>
        IOperationResult CancelAssign(Context ctx, BusinessInfo info, object[] Ids, string operationNumber, OperateOption option = null);
    }
}
