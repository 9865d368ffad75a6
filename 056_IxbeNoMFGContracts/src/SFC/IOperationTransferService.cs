using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace IxbeNo.MFG.Contracts.SFC
{
    /// <summary>
    /// Only members marked OperationContract are published by this WCF contract, and every member
    /// here is. Each quality-balance call takes the caller's Context explicitly, so the service
    /// acts under that user's context.
    /// </summary>
    [ServiceContract]
    public interface IOperationTransferService
    {
        #region 工序质量信息
        /// <summary>
        /// 生成工序质量信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="transIds"></param>
        /// <param name="srcFormId"></param>
        /// <param name="srcIdDic"></param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult GenOperProcBalance4QM(Context ctx, List<Object> transIds, string srcFormId, Dictionary<long, long> srcIdDic);

        /// <summary>
        /// 无单据触发生成工序质量信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="optTransBills"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult GenOperProcBalanceNoQM(Context ctx, DynamicObject[] optTransBills);
        
        /// <summary>
        /// 无单据触发生成工序质量信息,添加参数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="optTransBills"></param>
        /// <param name="isThrowException"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult GenOperProcBalanceNoQM(Context ctx, DynamicObject[] optTransBills, bool isThrowException);
        
        /// <summary>
        /// 删除工序质量信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="transIds"></param>
        /// <param name="srcFormId"></param>
        /// <param name="srcIdDic"></param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult DeleteOperProcBalance(Context ctx, List<Object> transIds, string srcFormId, Dictionary<long, long> srcIdDic);

        /// <summary>
        /// 删除工序质量信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="srcFormId"></param>
        /// <param name="srcIds"></param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult DeleteOperProcBalance4QM(Context ctx, string srcFormId, List<Object> srcIds);
              
        #endregion

    }
}
