using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.SFC.OptPickMtrl;
using System.Collections.Generic;
using System.ServiceModel;

namespace IxbeNo.MFG.Contracts.SFC
{
    /// <summary>
    /// Contract for operation-level production picking: it builds pick lists from operation plan
    /// sequence IDs, resplits them by substitution or by kit, derives backflush data for pick bills
    /// and pick notices, and checks and updates allocations against the source operation plans.
    /// Every operation declares ServiceFault, so server-side failures reach the caller as that
    /// fault rather than as a bare exception. GetUnPickedQty is keyed by operation plan sequence
    /// ID, so a caller passing duplicate IDs still gets one entry per ID. CheckOptConsistency
    /// compares by quantity unless isNeedMapping is true, in which case kit-split percentages are
    /// mapped back to the source. The backflush and notice builders take a task ID alongside the
    /// list data, and RefreshPickMtrlData is meant to run before backflush data is generated from a
    /// pick list.
    /// </summary>
    public interface IOperationPickMtrlService
    {
        /// <summary>
        /// 获取工序生产领料清单数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="optPlanOptIdLst">工序计划工序序列ID集合</param>
        /// <returns>工序生产领料清单数据DynamicObject</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult GetOptPickMtrlData(Context ctx, List<long> optPlanOptIdLst);
        /// <summary>
        /// 换料和重新拆分清单数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="optPickMtrlData">工序生产领料清单数据</param>
        /// <returns>更新行业生产领料清单数据DynamicObject</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult GetReinforceOptPickMtrlData(Context ctx, DynamicObject optPickMtrlData);
        /// <summary>
        /// 用套拆分清单数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="optPickMtrlData">用套拆分清单数据</param>
        /// <returns>用套拆分清单数据DynamicObject</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult GetSuitOptPickMtrlData(Context ctx, DynamicObject optPickMtrlData);
        /// <summary>
        /// 获取工序未被生产领料清单的工序计划执行段（用来生成领料差异）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="optPlanOptIdLst">工序计划工序序列ID集合</param>
        /// <returns>工序未被生产领料工序计划差异数据</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<long, decimal> GetUnPickedQty(Context ctx, List<long> optPlanOptIdLst);
        /// <summary>
        /// 生产领料单 由工艺路线生产领料清单生成领料反冲数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="operationMtrlDataLst">工序生产领料清单数据集合</param>
        /// <param name="taskId">任务ID</param>
        /// <returns>生产领料单 领料反冲数据</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult GetPickMtrlData(Context ctx, List<DynamicObject> operationMtrlDataLst, string  taskId);

        /// <summary>
        /// 工序生产领料清单 生成通知单时校验清单数据与源头工序计划的分配一致性
        /// </summary>
        /// <param name="isNeedMapping">若用套拆分，转换源头用套拆分用百分比映射关系，否则转换源头工序计划用数量</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult CheckOptConsistency(Context ctx, List<long> ppbomEntryIdLst, bool isNeedMapping= false);

        /// <summary>
        /// 更新清单的对应工序的工序计划的未生产领料量 修改-已分配量
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="dataEntitySet">数据实体包（待更新数据实体数据）</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void UpdatePickMtrl(Context ctx, ExtendedDataEntitySet dataEntitySet);
        /// <summary>
        /// 工序生产领料清单 生成领料反冲前 刷新工序生产领料清单数据
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult RefreshPickMtrlData(Context ctx, DynamicObject optPickMtrlData);

        /// <summary>
        /// 工序生产领料清单 单据转换过程中自动生成领料通知单处理
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="param">自动生成领料通知单参数实体</param>
        /// <returns>自动生成领料通知单操作执行结果</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult AutoPickMtrl4Process(Context ctx, List<ProcessPickMtrlParam> param);

        /// <summary>
        /// 保存并审核领料退料
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult SaveAndAuditPickReturnMtrl(Context ctx, DynamicObject[] returnMtrls, DynamicObject[] pickMtrls);

        /// <summary>
        /// 生产领料通知单 由工序生产领料清单生成领料反冲数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="operationMtrlDataLst">工序生产领料清单数据集合</param>
        /// <param name="taskId">任务ID(工单号)</param>
        /// <returns>生产领料通知单 领料反冲数据</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult GetMtrlNoticeData(Context ctx, List<DynamicObject> operationMtrlDataLst, string taskId);
    }
}
