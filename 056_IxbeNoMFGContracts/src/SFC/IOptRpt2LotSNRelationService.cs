using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using IxbeNo.Core.MFG.SFC.ParamOption;

namespace IxbeNo.MFG.Contracts.SFC
{
    /// <summary>
    /// 统一建模服务（按需处理流程卡/追踪对象）
    /// </summary>
    public interface IOptRpt2LotSNRelationService
    {
        /// <summary>
        /// 上报单生成批次流程卡/追踪对象/父子RMA的修改主附件的关系/工单汇报产生的RMA关联关系数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="rptBillEntryIds">报工单分录ID集合</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult GenLotSNRelation(Context ctx, List<long> rptBillEntryIds);

        /// <summary>
        /// 上报单生成追踪关系服务
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="rptBillId">报工单ID</param>
        /// <param name="rptBillEntryId">报工单分录ID</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult GenLotSNRelation(Context ctx, long rptBillId, long rptBillEntryId);

        /// <summary>
        /// 上报单生成RMA,把待保存的工序计划，加入到工单工序输出物料明细
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="rptBillEntryId">报工单分录ID</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void UpdatePartLotSNRelation(Context ctx, long rptBillEntryId);

        /// <summary>
        /// 上报单生成RMA,把待保存的工序计划，加入到工单工序输出物料明细
        /// 已保存的只能通过工单汇报触发
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="rptBillEntryId">报工单分录ID</param>
        /// <param name="empId">可能是班员，可能是工作组</param>
        /// <param name="prdSerialId">生产序列</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void UpdatePartLotSNRelationByRptEntryId(Context ctx, long rptBillEntryId, long empId, long prdSerialId);
        
        /// <summary>
        /// 更新不良输出品变动的关联关系
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="removeLotSNPartParams">待清理的追踪关系集合</param>
        /// <param name="lstNewPartInputMtrlInfo">待新增的RMA工序计划对象集合</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void UpdateLotSNRelation4KeyBad(Context ctx, List<RemoveLotSNPartParam> removeLotSNPartParams, List<DynamicObject> lstNewPartInputMtrlInfo);

        /// <summary>
        /// 反审核将上报对应的流程卡或追踪对象关联关系删掉
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="lstOptRptEntryId">报工单分录ID集合</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult UpdateLotSNRelation4DelOptRpt(Context ctx, List<long> lstOptRptEntryId);
    }
}
