using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using System.Collections.Generic;
using System.ServiceModel;

namespace IxbeNo.MFG.Contracts.SFC
{
    /// <summary>
    /// 缺陷品处理回写
    /// </summary>
    public interface IOptRejectsWriteBackService
    {
        /// <summary>
        /// 回写返修选择数
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="firstOptRptEntryQtyDic">报工单分录字典（key：首序报工单分录ID，value：返修选择交检数）</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteReworkSelQtyByVal(Context ctx, Dictionary<long, decimal> firstOptRptEntryQtyDic);

        /// <summary>
        /// 根据报检通过回写计算并回首道报工单的工序计划单和生产订单的报工缺陷数量
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="optRejectObjs"></param>
        /// <param name="operationName"></param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteReworkQty4OptPlan(Context ctx, DynamicObject[] optRejectObjs, string operationName);

        /// <summary>
        /// 根据报检通过回写计算并回首道报工单的报工缺陷合格数量和返修品数量
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="optRejectObjs"></param>
        /// <param name="operationName"></param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteReworkQty4OptRpt(Context ctx, DynamicObject[] optRejectObjs, string operationName);        

        /// <summary>
        /// 根据报检通过回写计算并回首道报工单的累计完工数量（反审核时不能小于报检通过数量）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="optRptIds">报工单ID</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteTotalRptQty4OptRpt(Context ctx, List<long> optRptIds);
    }
}
