using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using IxbeNo.Core.MFG;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.Core.MFG.SFC;
using IxbeNo.Core.MFG.SFC.ParamOption;
using IxbeNo.Core.MFG.SFC.SFCStruct;
using IxbeNo.Core.MFG.SUB;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace IxbeNo.MFG.Contracts.SFC
{
    /// <summary>
    /// Oper operating services
    /// </summary>
    public interface IOperationPlanningService
    {
        /// <summary>
        /// Every operation in this contract takes the caller's Context first and is reached over
        /// WCF, so arguments and results must survive serialization; a failure comes back to the
        /// client as a ServiceFault.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetOperDataCollection(Context ctx, DynamicObject operPlanningInfo, string seqNumber);

        /// <summary>
        /// Returns the first operation of the given sequence in the order or operation plan passed
        /// in; seqNumber picks the sequence, since one plan can hold several.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject GetFirstOper(Context ctx, DynamicObject operPlanningInfo, string seqNumber);


        /// <summary>
        /// Counterpart of GetFirstOper for the last operation of the same sequence.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject GetEndOper(Context ctx, DynamicObject operPlanningInfo, string seqNumber);


        /// <summary>
        /// Looks up the operation before operNumber within seqNumber; operNumber identifies a
        /// position in that sequence, not a row id.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject GetPrevOper(Context ctx, DynamicObject operPlanningInfo, string seqNumber, int operNumber);

        /// <summary>
        /// updating manufacturing task type operation plan
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="moChList"> manufacturing order object</param>
        /// <param name="opDataList"> operation object</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult UpdateOperationPlanning(Context ctx, DynamicObject moChList, DynamicObject opDataList);

        /// <summary>
        /// 工序计划综合：考虑工序计划数量被超领时的调整逻辑
        /// 若dicOriginalQty未传入或新值小于老值，才调整工序数量信息；
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="moChList">生产订单对象</param>
        /// <param name="opDataList">>工序对象</param>
        /// <param name="dicOriginalQty">生产订单工序计划<EntryId,计划量></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult UpdateOperationPlanning(Context ctx, DynamicObject moChList, DynamicObject opDataList, Dictionary<long, decimal> dicOriginalQty);

        /// <summary>
        /// update operation planning status
        /// </summary>
        /// <param name="ctx"> context</param>
        /// <param name="optPlanObj">operation planning dynamicObject</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult SetOperStatus(Context ctx, DynamicObject optPlanObj);


        /// <summary>
        /// update operation planning status
        /// </summary>
        /// <param name="ctx"> context</param>
        /// <param name="optPlanObj">operation planning dynamicObject</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult SetOperStatus(Context ctx, DynamicObject optPlanObj, OperateOption option = null);


        /// <summary>
        /// Mirrors GetPrevOper in the other direction, using the same seqNumber and operNumber
        /// pair.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject GetNextOper(Context ctx, DynamicObject operPlanningInfo, string seqNumber, int operNumber);

        /// <summary>
        /// 获取工序的所有前工序
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="inStockEntryIds">工序信息</param>
        /// <param name="FormId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<CBOpInfos> GetAllPreOper(Context ctx, List<long> inStockEntryIds,string FormId);

        /// <summary>
        /// 获取工序进出关系列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="operPlanningInfo">工序计划任务</param>
        /// <param name="seqType"></param>
        /// <param name="seqRefer"></param>
        /// <param name="seqOut"></param>
        /// <param name="seqIn"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<DynamicObject> GetOutInSeqList(Context ctx, DynamicObject operPlanningInfo, string seqType, string seqRefer, int? seqOut, int? seqIn);

        /// <summary>
        /// 获取第一个必报工序
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="operPlanningInfo">生产订单或工序计划单</param>
        /// <param name="seqNumber"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject GetFirstMustReportOper(Context ctx, DynamicObject operPlanningInfo, string seqNumber);

        /// <summary>
        ///获取最后一个必报工序
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="operPlanningInfo">生产订单或工序计划单</param>
        /// <param name="seqNumber"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject GetLastMustReportOper(Context ctx, DynamicObject operPlanningInfo, string seqNumber);

        /// <summary>
        /// 获取前必报工序
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="operPlanningInfo"></param>
        /// <param name="seqNumber"></param>
        /// <param name="operNumber"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject GetPrevMustReportOper(Context ctx, DynamicObject operPlanningInfo, string seqNumber, int operNumber);

        /// <summary>
        /// 获取前里程碑工序
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="operPlanningInfo"></param>
        /// <param name="seqNumber"></param>
        /// <param name="operNumber"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject GetPrevMileStoneOper(Context ctx, DynamicObject operPlanningInfo, string seqNumber, int operNumber);

        /// <summary>
        /// 获取后必报工序
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="operPlanningInfo">工序计划单</param>
        /// <param name="seqNumber"></param>
        /// <param name="operNumber"></param>
        /// <returns>满足条件的工序对象 找不到对应的返回空</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject GetNextMustReportOper(Context ctx, DynamicObject operPlanningInfo, string seqNumber, int operNumber);



        /// <summary>
        /// 工序是否为投出或投入的起点或终点工序
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="operPlanningInfo"></param>
        /// <param name="seqNumber"></param>
        /// <param name="operNumber"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool isSeqOutInOper(Context ctx, DynamicObject operPlanningInfo, string seqNumber, int operNumber);

        /// <summary>
        /// 获取工序任务单单据类型参数
        /// </summary>
        /// <param name="moBill"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject GetMoBillTypePara(Context ctx, DynamicObject moBill);

        /// <summary>
        /// 是否启用跟单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="moEntrys"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool IsProcessTrack(Context ctx, List<DynamicObject> moEntrys);

        /// <summary>
        /// Reads a setting from the order entries passed in, like IsProcessTrack and
        /// IsAutoScheduling, but returns it as a string instead of a flag.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetGeneTiming(Context ctx, List<DynamicObject> moEntrys);

        /// <summary>
        /// 是否自动计算排产
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="moEntrys"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool IsAutoScheduling(Context ctx, List<DynamicObject> moEntrys);

        /// <summary>
        /// 是否自动取工艺路线(返回值第一个元素Value为true代表可以自动取工艺，返回值第二个元素Value代表生产类型)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="billTypeId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<string, object> IsAutoGetRouting(Context ctx, string billTypeId);


        /// <summary> 是否存在工序计划任务(已删除) </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="moEntry">生产订单明细行</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool IsExistMoOperationPlanning(Context ctx, DynamicObject moEntry);

        /// <summary>
        /// Overload keyed by the order entry id, so callers can check without loading the entry
        /// object.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool IsExistMoOperationPlanning(Context ctx, long moEntryId);

        /// <summary>
        /// Checks by operation id whether any operation report exists for that operation.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool IsExistOperationReport(Context ctx, long opId);

        /// <summary>
        /// 从生产订单分录行对象集合中挑出存在工序计划的分录对象集合
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="moEntrys"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<DynamicObject> GetMoEntrysExistOperationPlanning(Context ctx, List<DynamicObject> moEntrys);

        /// <summary>
        /// 获取生产订单的工序计划
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="moEntrys">生产订单分录对象集合</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<DynamicObject> GetMoOperationPlanning(Context ctx, List<DynamicObject> moEntrys);

        /// <summary>
        /// 通过生产订单分录Id获取工序计划Id 只返回关联的关系
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="moEntryIds">生产订单分录Id集合</param>        
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<long> GetOperationPlanningIdByMoEntryId(Context ctx, List<long> moEntryIds);

        /// <summary> 删除 关联的工序计划 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="moEntrys">生产订单分录-内码--要删除的生产订单</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult DeleteMoOperationPlanning(Context ctx, List<DynamicObject> moEntrys);

        /// <summary>
        /// 校验要设置的工序计划是否满足工序计划状态要求
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="operationPlanning">工序任务单</param>
        /// <param name="statusList">可进行操作的状态范围</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool OperStatusValidate(Context ctx, DynamicObject operationPlanning, List<string> statusList);

        /// <summary> 生产订单分录业务操作校验接口(检查工序计划单) </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="moEntrys">生产订单分录行对象集合</param>
        /// <param name="operation">业务操作</param>        
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<ValidationErrorInfo> MoProcessHandleValidate(Context ctx, List<DynamicObject> moEntrys, string operation);

        /// <summary>
        /// Returns validation errors instead of throwing, so one call can report a problem for each
        /// order entry in the list.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<ValidationErrorInfo> MoValidateRouting(Context ctx, List<DynamicObject> moEntrys);

        /// <summary> 生产订单分录业务操作接口(删除/创建工序计划单) </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="moEntrys">生产订单分录行对象集合</param>
        /// <param name="operation">业务操作</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<ValidationErrorInfo> MoProcessHandle(Context ctx, List<DynamicObject> moEntrys, string operation);

        /// <summary> 工序计划单业务操作接口 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="operEntrys">工序计划单行对象集合</param>
        /// <param name="operation">工序计划单业务操作</param>        
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<ValidationErrorInfo> OperHandleValidate(Context ctx, List<DynamicObject> operEntrys, string operation);

        /// <summary> 工序计划单业务操作接口 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="operEntrys">工序计划单行对象集合</param>
        /// <param name="operation">工序计划单业务操作</param>   
        /// <param name="execDate">按钮执行时间</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<ValidationErrorInfo> OperHandleValidate(Context ctx, List<DynamicObject> operEntrys, string operation, DateTime? execDate);

        /// <summary>
        /// 工序同步接口
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="moEntrys">生产订单分录-要同步的生产分录行对象集合</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult SyncOperationPlanning(Context ctx, List<DynamicObject> moEntrys);


        /// <summary>
        /// 工序下达增加  Update  FSTATUS  = '2';
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="pkEntryIdValues"></param>
        /// <param name="operation"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult SetStatus(Context ctx, List<KeyValuePair<object, object>> pkEntryIdValues, string operation);

        /// <summary>
        /// Overload that passes an OperateOption through, so callers can carry operation settings
        /// that the shorter overload cannot supply.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult SetStatus(Context ctx, List<KeyValuePair<object, object>> pkEntryIdValues, string operation, OperateOption option);

        /// <summary>
        /// Moves the listed entries of dataEntity to another state for the named operation; only
        /// rows whose ids are in entryIds are meant to change.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult StateTransfer(Context ctx, DynamicObject dataEntity, IEnumerable<long> entryIds, string operation, OperateOption option);

        /// <summary>替代工序 </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject AddAlternativeSeq(Context ctx, DynamicObject dataEntity, DynamicObject seqData, decimal replaceQty);

        /// <summary>
        /// 设置工序任务单状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strEntryId">计划单体 单个ID</param>
        /// <param name="strFieldName">字段名 FJoinPrdOrgSe FInStoreQty</param>
        /// <param name="objValue">赋的值</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SetOperStatus(Context ctx, string strEntryId, string strFieldName, object objValue);

        /// <summary> 设置工序计划状态 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="entryIds">工序计划单体Id集合</param>
        /// <param name="strFieldName">字段名 FJoinPrdOrgSe FInStoreQty</param>
        /// <param name="objValue">赋的值</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SetOperStatus(Context ctx, List<long> entryIds, string strFieldName, object objValue);

        /// <summary>
        /// 设置工序计划的最迟设备开工时间
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="entryId">计划单体Id</param>
        /// <param name="date">最迟设备开工时间</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SetConveyDate(Context ctx, long entryId, DateTime? date);

        /// <summary>
        /// List form of SetConveyDate, setting the same date on every entry id given; a null date
        /// is allowed by the signature.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SetConveyDate(Context ctx, List<long> entryIds, DateTime? date);

        /// <summary>
        /// Sets the start date of one plan entry; the date is nullable, like the convey date.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SetStartDate(Context ctx, long entryId, DateTime? date);

        /// <summary>
        /// isByMo selects whether the ids are read as order-level or plan-entry ids; the same flag
        /// appears in the SetStartDate overload below.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SetConveyDate(Context ctx, List<long> entryIds, bool isByMo, DateTime? date);

        /// <summary>
        /// List form of SetStartDate, applying one date to all the entry ids given.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SetStartDate(Context ctx, List<long> entryIds, DateTime? date);

        /// <summary>
        /// Same as the list overload, with isByMo choosing how the ids are interpreted.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SetStartDate(Context ctx, List<long> entryIds, bool isByMo, DateTime? date);

        /// <summary> 工序取消 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="dataEntity">业务数据</param>
        /// <param name="entryIds">入口标识</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult CancelOper(Context ctx, DynamicObject dataEntity, IEnumerable<long> entryIds);

        /// <summary> 工序取消关闭 </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult UnCancelOper(Context ctx, DynamicObject dataEntity, IEnumerable<long> entryIds);

        /// <summary>　工序排产 </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult ProcessScheduling(Context ctx, List<string> pkIds, DynamicObject param, string transactionID);

        /// <summary>
        /// Overload that takes the scheduling scope as a map of ids instead of primary keys;
        /// BuildSpecifiedDicSeqOperIds produces maps in this form, one per independent scope.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult ProcessScheduling(Context ctx, Dictionary<long, long> dicSeqOperIds, DynamicObject param, string transactionID);
        /// <summary> 创建排产范围（多线路时 可能存在多个独立的排产范围） </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<Dictionary<long, long>> BuildSpecifiedDicSeqOperIds(Context ctx, List<long> lstOperIds);
        /// <summary>
        /// Carries no OperationContract, so it is not exposed as a service operation; progress is
        /// looked up by the transactionID that was passed to ProcessScheduling.
        /// </summary>
        ExecuteProgressContext GetSchedulingProgress(Context ctx, string transactionID);

        /// <summary>
        /// 工序工序报工计算生产订单工序计划表的完工数、检验确认量
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstId">工序工序报工主键</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void CalcQtyAtBillAudit(Context ctx, List<string> lstId);

        /// <summary>
        /// Takes raw bill data views instead of ids, so the caller must already have loaded the
        /// rows it wants computed.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void CalcFinishLowerLimit(Context ctx, DynamicObject[] billDataViews);

        /// <summary>
        /// Carries no OperationContract, so it is for in-process use only; unlike the list
        /// overload, it syncs one business object against the routing identified by routObjId.
        /// </summary>
        DynamicObject SyncOperationPlanning(Context ctx, DynamicObject bizDataObj, long routObjId);

        /// <summary>
        /// isNeedFirstSeq decides whether the search is limited to the first sequence; the same
        /// flag pattern appears in GetStoreInOper.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject GetFirstSeqOper(Context ctx, DynamicObject optPlan, string seqNumber, bool isNeedFirstSeq);

        /// <summary>
        /// isNeedStoreIn plays the same role here that isNeedFirstSeq plays in GetFirstSeqOper.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject GetStoreInOper(Context ctx, DynamicObject optPlan, string seqNumber, bool isNeedStoreIn);
        /// <summary>
        /// existFirst and existStoreIn are the same kind of lists that SetOtherValues takes, so
        /// both calls should be given matching lists.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult UpdateFirstAndStoreIn(Context ctx, DynamicObject optPlan, List<string> existFirst, List<string> existStoreIn);

        /// <summary>
        /// Like GetFirstMustReportOper, except that an operation may also qualify when it is marked
        /// as an out operation.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject GetFirstReportOrOutOper(Context ctx, DynamicObject optPlan, string seqNumber);

        /// <summary>
        /// End-of-sequence counterpart of GetFirstReportOrOutOper.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject GetLastReportOrOutOper(Context ctx, DynamicObject operPlanningInfo, string seqNumber);

        /// <summary>
        /// Finds the next report-or-out operation after operNumber in seqNumber.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject GetNextReportOrOutOper(Context ctx, DynamicObject operPlanningInfo, string seqNumber, int operNumber);
        /// <summary>
        /// Variant of GetNextReportOrOutOper for the 4OutSrc case, taking the same arguments.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject GetNextReportOrOutOper4OutSrc(Context ctx, DynamicObject operPlanningInfo, string seqNumber, int operNumber);

        /// <summary>
        /// Finds the previous report-or-out operation before operNumber in seqNumber.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject GetPreReportOrOutOper(Context ctx, DynamicObject operPlanningInfo, string seqNumber, int operNumber);

        /// <summary>
        /// 启用工序分割时,判断单据是否存在工序计划任务分割信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="moEntry"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool IsExistMoOptPlanSplit(Context ctx, DynamicObject moEntry);

        /// <summary>
        /// 启用工序分割时,根据生产订单获取相关工序计划任务上的工序分割-替代-返工信息
        /// FMOENTRYID
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstmoEntry"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<long> GetMoEntryId4OptPlanSplit(Context ctx, List<DynamicObject> lstmoEntry);

        /// <summary> 根据父计划单Id获取直接子计划单 </summary>
        /// <param name="ctx"></param>
        /// <param name="parentOptPlanId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<DynamicObject> GetDirectChildren(Context ctx, long parentOptPlanId);
        /// <summary> 根据子计划单Id获取直接给父计划单 </summary>
        /// <param name="ctx"></param>
        /// <param name="childOptPlanId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject GetDirectParent(Context ctx, long childOptPlanId);

        /// <summary>
        /// 判断工序计划是否存在分拆、替代、返工业务，如果已存在则返工能重复操作
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="moEntryId"></param>
        /// <returns>key-生产订单分录ID,value-分拆、替代、返工相应的值</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<long, long> IsExistSplit(Context ctx, List<long> moEntryId);

        /// <summary>
        /// 判断是否已存在分拆、替代、返工业务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="moEntryId">工序计划EntryID</param>
        /// <returns>key-生产订单分录ID,value-分拆、替代、返工相应的值</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<long, long> IsExistSplitOrReplaceOrRework(Context ctx, List<long> moEntryId);

        /// <summary>
        /// 设置工序计划第一道工序转入数量
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="optPlanOperIds">工序计划单单体ID集合 FINTERID,FENTRYID</param>
        /// <param name="isStart">是否是工序计划下达或者暂停时更新</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SetFirstTransInQty(Context ctx, string optPlanOperIds, bool isStart);

        /// <summary>
        /// isCalcReworkQty defaults to true, so callers must pass false explicitly to skip the
        /// rework quantity calculation.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SetOtherValues(Context ctx, DynamicObject[] operationPlannings, List<string> existFirst, List<string> existStoreIn, bool isCalcReworkQty = true);

        /// <summary>
        /// 获取生产订单的自动排产数据包
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstRptEntryIds"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<Dictionary<long, long>> GetAutoSchedulingOperIds(Context ctx, List<long> lstRptEntryIds, OperateOption option = null);

        /// <summary> 按生产订单排产 </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult ProcessSchedulingByMo(Context ctx, string transactionID,
            OpSchedule4MoOption opSchedule4MoOption);

        /// <summary> 工序计划业务操作入口 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="operEntrys">工序计划单行对象集合</param>
        /// <param name="operation">工序计划单业务操作</param>
        /// <param name="option">单据操作参数</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void OperHandle(Context ctx, List<DynamicObject> operEntrys, string operation, OperateOption option = null);

        /// <summary> 工序计划更新条码 </summary>
        /// <param name="ctx"></param>
        /// <param name="dyos"></param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void UpdateBarCode(Context ctx, DynamicObject[] dyos);

        /// <summary> 获取当前生产订单关联的业务数据 </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetCurMoEntryCobys(Context ctx, long moEntryId);

        /// <summary> 判断是否所有的工序计划都已报完工 </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool IsAllReportFromOper(Context ctx, long moEntryId);

        /// <summary> 根据资源计划明细行Id获取其前置天数 </summary>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<long, int> GetDetailDispByIds(Context ctx, List<long> detailIds);

        /// <summary> 批量编辑排程计划字段 </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void BulkEditBatchOperaPlanningFields(Context ctx, DynamicObject operPlanningBatchFields, List<long> lstSubEntryIds, List<long> lstHeadId, Dictionary<long, Tuple<decimal, decimal>> operExcessCtrlQty);

        /// <summary> 获取生产订单投料控制下（超领，领料比例）的实领事务 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="lstMoEntryId">生产订单分录内码</param>
        Dictionary<long, Dictionary<long, decimal>> GetPickedQty4SFC(Context ctx, Dictionary<long, Dictionary<long, ScrapQtyVO>> lstMoEntryId, List<long> excludeOptRptIds,
            Enu_MOPMCtrlItem ctrlItem = Enu_MOPMCtrlItem.DefOverPick);
    }
}
