using System.ServiceModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using Kingdee.BOS.Orm;

namespace Kingdee.BOS.Contracts
{
	/// <summary>
	/// 通用暂存业务服务
	/// </summary>
	public interface IDraftService : IOperationService
    {
        /// <summary>
        /// 界面实体数据转暂存
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="info">业务信息实体</param>
        /// <param name="dataObject">界面实体数据</param>
        /// <param name="option">操作选项</param>
        /// <param name="operationNumber">前置过滤的选中的操作(空则为当前操作)</param>
        /// <returns>操作结果</returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        IOperationResult Draft(Context ctx, BusinessInfo info, DynamicObject[] dataObject, OperateOption option = null, string operationNumber = "");
    }
}
