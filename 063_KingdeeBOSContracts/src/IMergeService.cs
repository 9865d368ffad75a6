using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using System.ServiceModel;
using Kingdee.BOS.Rpc;
using Kingdee.BOS.Orm;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 单据合并服务
    /// </summary>
    public interface IMergeService : IOperationService
    {
        /// <summary>
        /// 通过服务将指定的动态对象切分到多个不同单据组织内。
        /// 解决方案：根据动态对象的单据组织，克隆动态对象后保存。
        /// 调用前请确认ctx、dataobjects不为空
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="info"></param>
        /// <param name="dataObjects">要切分的单据数据包</param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        IOperationResult Merge(
            Context ctx,
            BusinessInfo info,
            List<DynamicObject> dataObjects,
            OperateOption option = null,
            string operationNumber = ""
            );
    }
}
