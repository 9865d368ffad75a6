using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using IxbeNo.Core.MFG.SFC.Mobile;
using IxbeNo.MFG.DI.Common.Core;
using IxbeNo.MFG.DI.Common.Core.DI.Mobile;
using IxbeNo.MFG.DI.Common.Core.ReturnValue;
using IxbeNo.MFG.SFS.Common.Core;
using IxbeNo.MFG.SFS.Common.Core.ParamValue;
using IxbeNo.MFG.SFS.Common.Core.ReturnValue;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace IxbeNo.MFG.Contracts.DI
{
    /// <summary>
    /// 设备业务接口
    /// </summary>
    [ServiceContract]
    public interface IDIEquipmentService
    {
        /// <summary>
        /// 获取单个设备状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="equmId"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        string GetEqumStatus(Context ctx, long equmId);

        /// <summary>
        /// 获取设备联网状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="equmId"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        string GetEqumNetworkStatus(Context ctx, long equmId);

        /// <summary>
        /// 根据产线ID+工序ID 获取符合条件设备DY集合
        /// COMMENT: 只去查了未处理的任务，如果查历史的DI MES应该要查历史任务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="prdLineId"></param>
        /// <param name="processIds"></param>
        /// <returns></returns>
        /// <exception cref="T:IxbeNo.MFG.ServiceHelper.DataFaceless.DIServiceModel.TaskMismatchException">
        /// 当设备被指派多个任务时
        /// </exception>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetFitEqumColl(
            Context ctx,
            long prdLineId,
            List<long> processIds);

        /// <summary>
        /// 保存DI任务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="equmDyoLst"></param>
        /// <param name="moData">key:设备ID</param>
        /// <param name="taskType"></param>
        /// <param name="source"></param>
        /// <returns></returns>
        /// <remarks>可能会产生脏数据再次调用搜集等接口会报错</remarks>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult SaveDITask(
            Context ctx,
            List<DynamicObject> equmDyoLst,
            Dictionary<string, string> moData,
            string taskType = "",
            string source = "A");


        /// <summary>
        /// 保存DI任务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="equmDyoLst"></param>
        /// <param name="moData">key:设备ID</param>
        /// <param name="dicPsOperId"></param>
        /// <param name="taskType"></param>
        /// <param name="source"></param>
        /// <returns></returns>
        /// <remarks>可能会产生脏数据再次调用搜集等接口会报错</remarks>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult SaveDITask(
            Context ctx,
            List<DynamicObject> equmDyoLst,
            Dictionary<string, string> moData,
            Dictionary<long, long> dicPsOperId,
            string taskType = "",
            string source = "A");

        /// <summary>
        /// 插入DI任务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="equmDyoLst"></param>
        /// <param name="moData">key:设备ID</param>
        /// <param name="taskType"></param>
        /// <param name="source"></param>
        /// <param name="IsDeviceNetWorking"></param>
        /// <returns></returns>
        /// <remarks>可能会产生脏数据再次调用搜集等接口会报错</remarks>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult AddDITask(
            Context ctx,
            List<DynamicObject> equmDyoLst,
            Dictionary<string, string> moData,
            string taskType = "",
            string source = "A",
            bool IsDeviceNetWorking = true);

        /// <summary>
        /// 更新DI任务追溯号
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="equmTraceNoMap"></param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void UpdateDITaskTraceNo(Context ctx, Dictionary<long, string> equmTraceNoMap);

        /// <summary>
        /// 删除DI任务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="equmIds"></param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void DeleteDITask(Context ctx, List<long> equmIds);

        /// <summary>
        /// 更新设备状态 底层方法 不另外做逻辑
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="equmIds"></param>
        /// <param name="status"></param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void UpdateEqumStatus(
            Context ctx,
            List<long> equmIds,
            string status);

        /// <summary>
        /// 设备状态更改记录
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="changeTime">状态变更时间</param>
        /// <param name="equmDyoLst"></param>
        /// <param name="moData">key:设备ID</param>
        /// <param name="status"></param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult SaveEqumStatusLog(
            Context ctx,
            DateTime changeTime,
            List<DynamicObject> equmDyoLst,
            Dictionary<string, string> moData,
            string status,
            bool isSync = true,
            long expTypeMasterId = 0,
            string abnormalReason = "");

        /// <summary>
        /// This member carries no OperationContract attribute, so WCF leaves it out of the service
        /// contract and a remote client cannot call it. Only in-process implementers and callers
        /// see it. Unlike the other SaveEqumStatusLog overloads it takes no status argument. The
        /// moData map here is keyed by a long and holds a string-to-string map for each key, so
        /// each entry can carry its own data. The other overloads instead share one flat map keyed
        /// by equipment ID as a string.
        /// </summary>
        IOperationResult SaveEqumStatusLogCurStatusToCurStatus(
          Context ctx,
          DateTime changeTime,
          List<DynamicObject> equmDyoLst,
          Dictionary<long, Dictionary<string, string>> moData,
          bool isSync = true);

        /// <summary>
        /// 设备状态更改记录时验证性能异常原因至少有一个必填项（基础资料）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="equmIds"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        string ValidateEqumStatusLogExpType(
             Context ctx,
             List<long> equmIds);

        /// <summary>
        /// 计算返回目标标识对应数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="equmIds">设备Id</param>
        /// <param name="processTypes"></param>
        /// <param name="strFliter"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        Dictionary<string, DITagInfo> GetEqumTagInfo(Context ctx, List<long> equmIds, List<string> processTypes, string strFliter = "");

        /// <summary>
        /// 获取设备任务数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="equmIds"></param>
        /// <returns>key:设备ID</returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        Dictionary<long, DITaskInfo> GetDITaskDatas(Context ctx, List<long> equmIds);

        /// <summary>
        /// 获取任务历史记录
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="taskIds"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        Dictionary<long, DIHistoryTaskInfo> GetDITaskDatasById(Context ctx, List<long> taskIds);

        /// <summary>
        /// 通过工序计划单和工艺路线获取DI任务数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="opSeqId"></param>
        /// <param name="processId"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        Dictionary<long, DIHistoryTaskInfo> GetDITaskDatasByMoInfo(Context ctx, long opSeqId, long processId);

        /// <summary>
        /// 通知计数
        /// DI扫描上报
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="taskInfo"></param>
        /// <param name="tagInfo"></param>
        /// <param name="dataAcOrder"></param>
        /// <param name="IsSendMessage"></param>
        /// <param name="isNeedWebApi"></param>
        /// <param name="isProcessStage">是否工序流转插阶段，如果是则不需要重复加产量</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        SFSReturnInfo<SFSASScanningResult> DIReport(
          Context ctx,
          DIHistoryTaskInfo taskInfo,
          DITagInfo tagInfo,
          string dataAcOrder,
          bool IsSendMessage = false,
          bool isNeedWebApi = true,
          bool isProcessStage = false);

        /// <summary>
        /// 获取设备在产日志数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="equmIdLst"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetEqumStatusLink(Context ctx, List<long> equmIdLst);

        /// <summary>
        /// 数采服务运行处理
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dicProjTags">设备-采集参数标识字典集合</param>
        /// <param name="isReport">是否上报</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        List<string> DataGatcherProcess(
             Context ctx,
             Dictionary<string, Dictionary<string, DITagInfo>> dicProjTags,
             Dictionary<string, Dictionary<string, string>> dicInterface,
             bool isReport);

        /// <summary>
        /// 审核对应的不良品单据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="equmIds"></param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult AuditAlertBill(Context ctx, List<long> equmIds);

        /// <summary>
        /// Returns a single operation-sequence ID for one piece of equipment, so only one value can
        /// come back even if the equipment is linked to several. Callers such as the shutdown and
        /// start-work flows pass this kind of ID as operSeqId.
        /// </summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        long GetOpSeqId(Context ctx, long equmId);

        /// <summary>
        /// 更新设备状态日志的结束时间
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="equmIds"></param>
        /// <param name="endChangeTime"></param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void UpdateEqumStatusLogEndTime(Context ctx, List<long> equmIds, DateTime endChangeTime);

        /// <summary>
        /// 更新设备状态日志的性能异常原因
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="equmIds"></param>
        /// <param name="expTypeId"></param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void UpdateEqumStatusLogExpType(Context ctx, List<long> equmIds, long expTypeId);

        /// <summary>
        /// DI停机
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="operSeqId">工序计划单内码</param>
        /// <param name="prdLineId">产线内码</param>
        /// <param name="psId">工序内码</param>
        /// <param name="equmId">设备内码</param>
        /// <param name="shutdownEventId">停机事件ID 为0时ERP自行匹配</param>
        /// <param name="abnormalReason">异常原因</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        SFSReturnInfo<SFSDIShutdownResult> DIShutDown(
             Context ctx,
             long operSeqId,
             long prdLineId,
             long psId,
             long equmId,
             long shutdownEventId = 0,
             string abnormalReason = "");

        /// <summary>
        /// Turns a raw status code, as the SCADA side sends it for one piece of equipment, into the
        /// status string this service uses elsewhere. The equipment ID is passed as well, so the
        /// same code may be interpreted per equipment.
        /// </summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        string ExplainEqmStatus(Context ctx, long eqmId, string scadaStatusCode);

        /// <summary>
        /// 查询设备状态 by 设备ID
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="ids"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IEnumerable<DIEquipmentSummaryInfo> GetEquipmentInfo(Context ctx, IEnumerable<long> ids);

        /// <summary>
        /// 根据设备ID获取 设备所有详细信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="eqmId"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        DIEqmInfo GetEquipmentInfoById(Context ctx, long eqmId);

        /// <summary>
        /// 记录设备状态（带二级状态）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="changeTime"></param>
        /// <param name="eqmInfo"></param>
        /// <param name="operInfo"></param>
        /// <param name="changeStatus"></param>
        /// <param name="isSync"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult SaveEqumStatusLog(
             Context ctx,
             DateTime changeTime,
             DIEqmInfo eqmInfo,
             DIOperInfo operInfo,
             string changeStatus,
             bool isSync = true,
             long expTypeMasterId = 0,
             string abnormalReason = "",
             Dictionary<string, object> extendFields = null);

        /// <summary>
        /// DI批量报工
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="taskInfo"></param>
        /// <param name="tagInfo"></param>
        /// <param name="finishQty"></param>
        /// <param name="gatherLogIdList"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        SFSReturnInfo<SFSASScanningResult> DIReportComplex(Context ctx, DIHistoryTaskInfo taskInfo, DITagInfo tagInfo, string finishQty, List<string> gatherLogIdList);

        /// <summary>
        /// Reports output by hand for one task. The operation, operator and row index all arrive as
        /// strings, and so does finishQty, in the same way as DIReportComplex. Any numeric parsing
        /// therefore happens on the service side. isDefectRpt marks the quantity as a defect report
        /// rather than good output.
        /// </summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult DIManualReportOper(Context ctx, DIHistoryTaskInfo taskInfo, string opId, string operId, string operRowIndex,
            string finishQty, bool isDefectRpt, DITagInfo tagInfo);

        /// <summary>
        /// DI停机
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="eqmInfo">设备信息</param>
        /// <param name="operInfo">工序信息</param>
        /// <param name="expTypeId">待登记事件</param>
        /// <param name="abnormalReason">停机原因</param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void DIShutDown(
             Context ctx,
             DIEqmInfo eqmInfo,
             DIOperInfo operInfo,
             long expTypeId,
             string abnormalReason = "");

        /// <summary>
        /// 结束任务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="taskInfo"></param>
        /// <param name="eqmInfo"></param>
        /// <param name="operInfo">为空默认为最后一道工序</param>
        /// <param name="finishQty">完工数量</param>
        /// <param name="isSingleAutoSwitch"></param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void EndTask(
             Context ctx,
             DIHistoryTaskInfo taskInfo,
             DIEqmInfo eqmInfo,
             DIOperInfo operInfo,
             string finishQty,
             bool isSingleAutoSwitch = false);


        /// <summary>
        /// 获取符合条件的设备
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="equmId"></param>
        /// <param name="prdLineId"></param>
        /// <param name="processId"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetFitEqumColl(
             Context ctx,
             long equmId,
             long prdLineId,
             long processId);

        /// <summary>
        /// 采集并上报
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="equmColls"></param>
        /// <param name="isReport"></param>
        /// <param name="isDatum"></param>
        /// <returns></returns>

        [OperationContract, FaultContract(typeof(ServiceFault))]
        List<string> DoGatherAndReport(
             Context ctx,
             List<DynamicObject> equmColls,
             bool isReport,
             bool isDatum = false);

        /// <summary>
        /// HMI换人
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="opInfo"></param>
        /// <param name="eqmInfo"></param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void EmpChangeExecute(Context ctx, DIOperInfo opInfo, DIEqmInfo eqmInfo);

        /// <summary>
        /// 状态变更为生产
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="opInfo"></param>
        /// <param name="eqmInfo"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        List<string> DoWorkExecute(Context ctx, DIOperInfo opInfo, DIEqmInfo eqmInfo);

        /// <summary>
        /// 获取生产状态异常类型分组
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgId">生产组织</param>
        /// <param name="effectStatusType">状态类型</param>
        /// <returns></returns>
        [OperationContract]
        List<SFSGetAlertTypeGroupResult> GetEmpStatusTypeGroup(Context ctx, long orgId, string effectStatusType);

        /// <summary>
        /// 获取生产状态异常类型
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgId">生产组织</param>
        /// <param name="alertTypeNumber">异常编码</param>
        /// <param name="alertTypeGroupId">异常类型分组Id</param>
        /// <param name="effectStatusType">状态类型</param>
        [OperationContract]
        List<SFSGetAlertTypeResult> GetEmpStatusType(Context ctx, long orgId, string alertTypeNumber, string alertTypeGroupId, string effectStatusType);

        /// <summary>
        /// 设备空闲
        /// </summary>
        /// <param name="ctx"></param> 
        /// <param name="eqmInfo"></param>
        /// <param name="operInfo"></param>
        /// <param name="expTypeId"></param>
        /// <param name="showDown"></param>
        /// <param name="abnormalReason"></param>
        [OperationContract]
        void DIFreeWork(Context ctx, DIEqmInfo eqmInfo, DIOperInfo operInfo, long expTypeId, bool showDown, string abnormalReason = "");

        /// <summary>
        /// DI正在运行之后记录设备状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="eqmInfo"></param>
        /// <param name="operInfo"></param>
        /// <param name="equmDyoLst"></param>
        /// <param name="status"></param>
        /// <param name="needUpdateStatus"></param>
        /// <param name="endChangeTime"></param>
        /// <param name="expTypeId"></param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void HandleEqumStutusLog(
             Context ctx,
             DIEqmInfo eqmInfo,
             DIOperInfo operInfo,
             List<DynamicObject> equmDyoLst,
             string status,
             bool needUpdateStatus,
             DateTime endChangeTime,
             long expTypeId = 0);

        /// <summary>
        /// 验证是否工作流流程中
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="equmId"></param> 
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        bool WorkFlowCheck(Context ctx, long equmId);

        /// <summary>
        /// 重新状态记录设备状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="equmIds"></param> 
        [OperationContract, FaultContract(typeof(ServiceFault))]
        [Obsolete]
        void RerecordEqumStatusLogEvent(Context ctx, List<long> equmIds);

        /// <summary>
        /// 重新状态记录设备状态
        /// </summary>
        /// <param name="ctx"></param> 
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void RerecordEqumStatusLogEvent(Context ctx);

        /// <summary>
        /// 获取设备状态数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="eqmIds"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        DIEqumStatusLogInfo[] GetEquipmentStatusLog(Context ctx, List<long> eqmIds, long userId);

        /// <summary>
        /// 获取设备状态数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="eqmIds"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        DIEqumStatusLogInfo[] GetEquipmentStatusLog(Context ctx, List<long> eqmIds);

        /// <summary>
        /// 获取设备没有修改状态原因的设备状态数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="eqmIds"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        int GetNullEXPTYPEEqmStatusLogCount(Context ctx, List<long> eqmIds, long userId);

        /// <summary>
        /// 更新设备状态变更原因
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="Ids"></param>
        /// <param name="expTypeId"></param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void UpdateEqumStatusLogExpTypeByFID(Context ctx, List<long> Ids, long expTypeId);

        /// <summary>
        /// 查询当前设备是否开启自动上报
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="equmId"></param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        Dictionary<long, string> GetIsAutoGatherById(Context ctx, List<long> equmId);

        /// <summary>
        /// 开工
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="operSeqId">工序计划单内码</param>
        /// <param name="prdLineId">产线内码</param>
        /// <param name="psId">工序内码</param>
        /// <param name="equmId">设备内码</param>
        /// <param name="empInfos"></param>
        /// <param name="doWorkEventId">待登机事件</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        SFSReturnInfo<SFSDIDoWorkResult> DIDoWork(
             Context ctx,
             long operSeqId,
             long prdLineId,
             long psId,
             long equmId,
             Tuple<long, long, Dictionary<long, string>> empInfos,
             long doWorkEventId = 0);

        /// <summary>
        /// 设备界面维度变更自动开关工参数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="equmId"></param>
        /// <param name="isSelect"></param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void UpdateAutoGather(
            Context ctx,
            long equmId,
            int isSelect);

        /// <summary>
        /// 设备采集维度变更是否自动上报
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="Ids"></param>
        /// <param name="reason"></param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void UpdateGatherValueReasonByID(
             Context ctx,
             List<long> Ids,
             string reason);

        /// <summary>
        /// 设备采集维度变更自动开关工参数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="interIds"></param>
        /// <param name="reason"></param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void UpdateGatherValueReasonByInterID(
             Context ctx,
             List<string> interIds,
             string reason);

        /// <summary>
        /// 设备联网并上报数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstEqmIds"></param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void DeviceNetWorkingAndReport(
             Context ctx,
             List<long> lstEqmIds);


        /// <summary>
        /// 通过登录产线 同步设备任务详情
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="sfsLoginPLParam"></param>

        [OperationContract, FaultContract(typeof(ServiceFault))]
        void SyncDITaskByLoginPL(Context ctx, SFSLoginPLParam sfsLoginPLParam);

        /// <summary>
        /// 获取生产事件
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgId">生产组织</param>
        /// <param name="effectStatusType">状态类型</param>
        /// <param name="alertTypeNumber">异常编码</param>
        /// <param name="alertTypeGroupId">异常类型分组Id</param>
        [OperationContract, FaultContract(typeof(ServiceFault))]    
        List<ProductionEvent> GetProductionEvent(Context ctx, long orgId, string effectStatusType, string alertTypeNumber, string alertTypeGroupId);


        /// <summary>
        /// Like the member below it, this has no OperationContract attribute, so it is not
        /// reachable through the WCF channel. One piece of equipment can map to several resources,
        /// which is why a list is returned.
        /// </summary>
        List<long> GetResourceIdsByEqmId(Context ctx, long eqmId);


        /// <summary>
        /// Has no OperationContract attribute and is usable only in-process. One resource can
        /// belong to several production lines, so callers must handle more than one ID as well as
        /// an empty list.
        /// </summary>
        List<long> GetPLIdsByResId(Context ctx, long resId);

        /// <summary>
        /// 任务转派
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="eqmIds">设备Id集合</param>
        /// <param name="receiveUserId">转派用户Id</param>
        /// <param name="shiftGroupId">班组Id</param>
        /// <param name="shiftSliceId">时段Id</param>
        /// <param name="empOperIds">工序顺序的人工岗位Id</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult DITaskTrans(Context ctx, List<long> eqmIds, long receiveUserId, long shiftGroupId, long shiftSliceId, List<long> empOperIds);

        /// <summary>
        /// 采集点值转文本并调用指定接口
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="equmId"></param>
        /// <param name="processType"></param>
        /// <param name="jsonParam"></param>
        /// <param name="CallMode"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult SetTagValueText(Context ctx, long equmId, string processType, string jsonParam, string CallMode = "POST");

        /// <summary>
        /// 转派任务时获取设备分组设备
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="opSeqId"></param>
        /// <param name="psId"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        List<long> GetTaskGroupEqms(Context ctx, long opSeqId, long psId);

        /// <summary>
        /// 工序流转保存任务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="opSeqId"></param>
        /// <param name="shiftGroupId"></param>
        /// <param name="shiftSliceId"></param>
        /// <param name="dicEmpIdName"></param>
        /// <param name="psId"></param>
        /// <param name="equipmentId"></param>
        /// <returns></returns>
        /// <remarks>功能同保存静态任务接口</remarks>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult SaveDITask(Context ctx, long opSeqId, long shiftGroupId, long shiftSliceId, Dictionary<long, string> dicEmpIdName, long psId, long equipmentId);

        /// <summary>
        /// 指派任务时若无任务则新增任务（接口id为2）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="projName"></param>
        /// <param name="equipmentNo"></param>
        /// <param name="gatherNo"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        DynamicObject GetDITaskInfo(Context ctx, string projName, string equipmentNo, string gatherNo);

        /// <summary>
        /// 按指派设备任务顺序获取设备任务信息（接口id为3）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="projName"></param>
        /// <param name="equipmentNo"></param>
        /// <param name="processType"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        DynamicObject GetEquipmentInfo(Context ctx, string projName, string equipmentNo, string processType);

        /// <summary>
        /// 开始上料
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="serialNumber"></param>
        /// <param name="mtrlNumber"></param>
        /// <param name="OperSeqId"></param>
        /// <param name="orgId"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult AutoGenSN(Context ctx, string serialNumber, string mtrlNumber, long OperSeqId, long orgId);

        /// <summary>
        /// 开始上料
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="serialNumber"></param>
        /// <param name="mtrlId"></param>
        /// <param name="OperSeqId"></param>
        /// <param name="orgId"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult AutoGenSN(Context ctx, string serialNumber, long mtrlId, long OperSeqId, long orgId);

        /// <summary>
        /// 设置消息状态为已读取
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstSFSMessageIds"></param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void SetDIMQLogRead(Context ctx, List<string> lstSFSMessageIds);

        /// <summary>
        /// 设置消息状态为已失效
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstSFSMessageIds"></param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void SetDIMQLogInvalid(Context ctx, List<string> lstSFSMessageIds);

        /// <summary>
        /// 获取任务历史与设备关系
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="equmIds"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        Dictionary<long, long> GetDIDeviceTaskHisIds(Context ctx, List<long> equmIds);

        /// <summary>
        /// 插入DI接口日志信息
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="ctx"></param>
        /// <param name="apiName"></param>
        /// <param name="requestId"></param>
        /// <param name="prarmInfo"></param>
        /// <param name="returnInfo"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="apiDescription"></param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void InsertLogInfo<TResult>(Context ctx, string apiName, string requestId, string prarmInfo,
            SFSReturnInfo<TResult> returnInfo,
            DateTime startTime, DateTime endTime, string apiDescription = "");

        /// <summary>
        /// 切换任务 写入最后追溯号 不修改原任务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="opSeqId"></param>
        /// <param name="taskInfo"></param>
        /// <param name="eqmInfo"></param>
        /// <param name="isSendMsg"></param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void DoWork4AutoSwitch(
             Context ctx,
             long opSeqId,
             DIHistoryTaskInfo taskInfo,
             DIEqmInfo eqmInfo,
             bool isSendMsg);

        /// <summary>
        /// 切换任务 生成新作业任务，原任务只生成历史任务（插阶段 等情况使用）
        /// taskInfo:传入新任务，worderNo填写新生成的作业任务编号！！！
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="opSeqId"></param>
        /// <param name="taskInfo"></param>
        /// <param name="eqmInfo"></param>
        /// <param name="isSendMsg"></param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void BuildNewTaskInfo4ReceiveTagValue(
             Context ctx,
             long opSeqId,
             DIHistoryTaskInfo taskInfo,
             DIEqmInfo eqmInfo,
             bool isSendMsg);

        /// <summary>
        /// 实时任务转派
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="eqmIds"></param>
        /// <param name="receiveUserId"></param>
        /// <param name="shiftGroupId"></param>
        /// <param name="shiftSliceId"></param>
        /// <param name="empOperIds"></param>
        /// <param name="isFlexible"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult DITaskTrans(Context ctx, List<long> eqmIds, long receiveUserId, long shiftGroupId, long shiftSliceId, List<long> empOperIds, bool isFlexible);

        /// <summary>
        /// 批量生成料号批次跟踪基础数据 并返回状态对象
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dicMtrlInfo"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult[] BatchAutoGenSN(Context ctx, Dictionary<string, Tuple<long, long, string>> dicMtrlInfo);


        /// <summary>
        /// 批量生成料号批次跟踪基础数据 并返回状态对象 无批次
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mtrlInfo"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult[] BatchAutoGenSN(Context ctx, Dictionary<string, Tuple<long, long>> mtrlInfo);

        /// <summary>
        /// 批量生成料号批次跟踪基础数据 并返回状态对象 序列号和料号单一维度
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mtrlInfo"></param>
        /// <param name="lotInfo"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult[] BatchAutoGenSN(Context ctx, Dictionary<string, Tuple<long, long>> mtrlInfo, Dictionary<long, Tuple<long, string>> lotInfo);

        /// <summary>
        /// 批量生成料号批次跟踪基础数据 并返回状态对象 序列号和料号或者批次维度
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mtrlInfo"></param>
        /// <param name="lotInfo"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult[] BatchAutoGenSN(Context ctx, Dictionary<string, Tuple<long, long>> mtrlInfo, Dictionary<string, Tuple<long, string>> lotInfo);

        /// <summary>
        /// 获取生产事件//根据设备任务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgId"></param>
        /// <param name="eqmId"></param>
        /// <param name="isDI"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        List<ProductionEvent> GetProdEventByEqmTask(Context ctx, long orgId, long eqmId, bool isDI);

        /// <summary>
        /// 批量采集并上报
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="eqmIds"></param>
        /// <param name="isReport"></param>
        /// <param name="isDatum">是否补录数据</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        List<string> BatchTagDataGatherAndReport(Context ctx, List<long> eqmIds, bool isReport, bool isDatum = false);

        /// <summary>
        /// 处理设备状态变更请求
        /// </summary>
        /// <param name="ctx">上下文信息</param>
        /// <param name="param">设备状态变更参数对象，包含设备类型、参数类型、ID及请求数据</param>
        /// <exception cref="KFDataException">当请求处理失败时抛出数据访问异常</exception>
        /// <exception cref="Exception">当处理过程中发生未知错误时抛出异常</exception>
        /// <remarks>
        /// 该方法根据参数中的请求类型执行不同的设备状态变更操作：
        /// 1. 验证设备是否处于工作流状态，若求数据的Status字段非 COLLECTING_04 或 SCRAPING_08 则仅开关工参数
        /// 2. 处理开始生产请求，执行生产开工流程
        /// 3. 处理设备空闲请求，执行空闲状态设置
        /// 4. 处理停机请求，执行停机流程
        /// 完整的执行流程：
        /// - 验证设备和操作员信息是否有效
        /// - 根据请求类型调用相应的服务方法
        /// - 记录日志并返回操作结果
        /// </remarks>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void HandlerDIChangeStatus(Context ctx, DIStatusChangeParam param);


        /// <summary>
        /// 获取设备默认opi按键配置
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="type"></param>
        /// <param name="isDI"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        List<ButtonInfo> GetDefaultHMIConfig(Context ctx, string type, bool isDI);


        /// <summary>
        /// 获取最新的最新的采集值
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="eqmId"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        List<string> GetLatestGatherValueByEqmId(Context ctx, long eqmId);

        /// <summary>
        /// The attribute is placed before the comment line and still applies to the method below
        /// it, because C# attaches it to the next declaration. The returned map pairs each value
        /// with its name, whereas GetLatestGatherValueByEqmId returns bare values.
        /// </summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        // 根据设备获取采集值及名称
        Dictionary<string, string> GetLatestGatherValueAndNameByEqmId(
             Context ctx,
             long eqmId);

        /// <summary>
        /// Sums the time the equipment spent in any of the given statuses into a single decimal.
        /// Passing several statuses adds their durations together rather than returning one figure
        /// per status.
        /// </summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        decimal GetTotalDurationByEqmStatus(Context ctx, long eqmId, List<string> eqmStatus);

        /// <summary>
        /// Returns the count as a whole number (long). The quantities elsewhere in this contract
        /// are passed as strings.
        /// </summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        long GetQualifiedCountByEqm(Context ctx, long eqmId);

        /// <summary>
        /// Returns a single decimal equipment-efficiency (OEE) figure for one piece of equipment.
        /// It sits alongside the duration and qualified-count queries above, which supply
        /// per-equipment figures for the operator panel.
        /// </summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        decimal GetOEEDataByEqmId(Context ctx, long eqmId);
    }
}
