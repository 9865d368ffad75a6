using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.Operation;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 分配设置相关接口定义
    /// </summary>
    public interface IAllocateService : IOperationService
    {
        /// <summary>
        /// 使用账表分配参数，按照设置的分配规则完成账表中的数据分配.
        /// 返回确认结果.
        /// </summary>
        /// <param name="ctx">基础的运行时信息</param>
        /// <param name="allocateParameter">账表分配所需参数</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult Allocate(Context ctx, AllocateParameter allocateParameter);

        /// <summary>
        /// 业务分配
        /// 提示对应的分配公式条目，实际分配时，根据指定的分配规则，完成分配动作，更新账表已分配数量
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="json"></param>
        /// <param name="operationNumber"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        DataTable Issue(Context ctx, JSONObject json, string operationNumber);

        /// <summary>
        /// 取消业务分配
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="json"></param>
        /// <param name="operationNumber"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DataTable CancelIssue(Context ctx, JSONObject json, string operationNumber);

        /// <summary>
        /// 检查账表列映射的数据，是否满足可分配操作.
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="para"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        List<AllocateCheckResult> CheckDistriBDFields(Context ctx, AllocateCheckParameter para);

        /// <summary>
        /// 检查是否存在基础资料映射为空的记录(账表取值规则场景分配)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="para"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<AllocateCheckResult> CheckDistriBDFieldsForAutoAllocate(Context ctx, AllocateCheckParameter para);
    }
}
