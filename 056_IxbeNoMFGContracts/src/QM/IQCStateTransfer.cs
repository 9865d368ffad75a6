using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Rpc;
 
namespace IxbeNo.MFG.Contracts.QM
{
    
    /// <summary>
    /// 质检状态转换器
    /// </summary>  
    public interface IQCStateTransfer
    {
        /// <summary>
        /// 质检状态转递
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="ibEntryIds">需要变更的明细id</param>
        /// <param name="dateFieldName">质检状态字段</param>
        /// <param name="isDo">质检状态字段要写对的状态还是错的状态</param>
        /// <param name="objValue">质检状态字段写回的值值</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SetQCStausInfo(Context ctx, IEnumerable<long> ibEntryIds, string dateFieldName, bool isDo, object objValue);

        /// <summary>
        /// 单据状态转换器通过序列状态
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="ibEntryIds">需要变更的明细id</param>
        /// <param name="operation">操作</param>
        /// <param name="option">操作选项</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult QCStateTrans(Context ctx, IEnumerable<long> ibEntryIds, string operation, OperateOption option);

        /// <summary>
        /// 单据状态转换器通过序列状态
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="ibEntryDataEntities">需要变更的明细实体集</param>
        /// <param name="formOperation">操作</param>
        /// <param name="option">操作选项</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult QCStateTrans(Context ctx, IEnumerable<ExtendedDataEntity> ibEntryDataEntities, FormOperation formOperation, OperateOption option);

        /// <summary>
        /// 单据状态转换器通过序列状态
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="ibEntryDataEntities">需要变更的明细实体集</param>
        /// <param name="operation">操作</param>
        /// <param name="option">操作选项</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult QCStateTrans(Context ctx, IEnumerable<ExtendedDataEntity> ibEntryDataEntities, string operation, OperateOption option);
    }
}
