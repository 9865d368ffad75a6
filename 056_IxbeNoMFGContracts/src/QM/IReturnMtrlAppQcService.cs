using Kingdee.BOS.Rpc;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;
using System.ServiceModel;

namespace IxbeNo.MFG.Contracts.QM
{
    /// <summary>
    /// 不合格评审单作业服务
    /// </summary>
    public interface IReturnMtrlAppQcService
    {

        /// <summary>
        /// 获取退料质检的序列号
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="materialIds" >物料ID</param>
        /// <param name="serialNos" >序列号编码集合</param>
        /// <returns>序列号信息</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetReturnMtrlAppQcSerialNos(Context ctx, List<long> materialIds,List<string> serialNos);

        /// <summary>
        /// 根据物料获取退料质检的序列号
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="materialId">物料ID</param>
        /// <returns>序列号信息</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetReturnMtrlAppSerialNosByMtrl(Context ctx, long materialId);

        /// <summary>
        /// 获取领料单的序列号
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="entryIds">生产领料明细Id</param>
        /// <returns>序列号信息</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetPickMtrlSnInfo(Context ctx, List<long> entryIds);

        /// <summary>
        /// 更新生产领料单头特殊字段"是否已产生不合格评审单”
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="pickMtrlEntryIds">生产领料单明细Id集合</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteBackPickMtrlReAppFlag(Context ctx, List<long> pickMtrlEntryIds);

        /// <summary>
        /// 更新委外用料明细上特殊字段"是否已产生不合格评审单”
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="feedMtrlEntryIds">委外用料Id集合</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteBackFeedMtrlReAppFlag(Context ctx, List<long> feedMtrlEntryIds);

        /// <summary>
        /// 获取委外用料的序列号
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="entryIds">委外用料明细Id</param>
        /// <returns>序列号信息</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetFeedMtrlSnInfo(Context ctx, List<long> entryIds);
    }
}
