/*
 * Declares save calls on top of IOperationService. Two Save overloads take and return
 * DynamicObject arrays. The BusinessInfo Save and SaveAndAudit return an IOperationResult instead,
 * with option defaulting to null and operationNumber to an empty string.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using Kingdee.BOS.Util;
using System.ServiceModel;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 保存服务(单据、基础资料、关系型)
    /// </summary>
    public interface ISaveService : IOperationService
    {
        /// <summary>
        /// This overload and the next return the saved DynamicObject array, not an operation
        /// result.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject[] Save(Context ctx, DynamicObject[] dataObject);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject[] Save(Context ctx, DynamicObject[] dataObject, OperateOption option);

        /// <summary>
        /// 指定业务对象保存
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="info">对象标识（动态或固定）</param>
        /// <param name="dataObject">数据包</param>
        /// <param name="option">其他参数</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult Save(Context ctx, BusinessInfo info, DynamicObject[] dataObject, OperateOption option=null, string operationNumber="");

        /// <summary>
        /// Takes the same parameters and defaults as the BusinessInfo Save overload.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult SaveAndAudit(Context ctx, BusinessInfo info, DynamicObject[] dataObject, OperateOption option = null, string operationNumber = "");
    }
}
