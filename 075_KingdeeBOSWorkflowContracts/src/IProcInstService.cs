using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using Kingdee.BOS.Workflow.Engine;
using Kingdee.BOS.Workflow.Interface;
using Kingdee.BOS.Workflow.Models.ApprovalAssignment;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.Msg;
using Kingdee.BOS.Workflow.Models.NotePrint;
using Kingdee.BOS.Workflow.Runtime;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Kingdee.BOS.Workflow.Contracts
{
    /// <summary>
    /// Operations on process instances. All calls take ctx for the datacentre and user, and faults
    /// come back as ServiceFault.
    /// </summary>
    [RpcServiceError]
    [ServiceContract]
    public interface IProcInstService
    {
        /// <summary>
        /// 获取实例的运行状态信息，如果实例终止也有数据返回，实例属性会有变化。
        /// 参数：实例Id列表
        /// 返回： 一个Assign序列
        /// 抛出异常：实例不存在
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<ProcInstAssign> GetProcInstStatus(Context ctx, string[] procInstIds);

        /// <summary>
        /// The countersign (multi-approver) data of a bill's workflow: one row whose properties are
        /// the requested columns (FAPPROVER* hold user ids); null when the bill has none.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject GetWorkflowMultiApprovalData(Context ctx, string formId, string billId, List<string> fields);

        /// <summary>
        /// 改变实例状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="procInstIds"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<ProcInstAssign> ChangeProcInstStatus(Context ctx, string[] procInstIds, ProcInstanceStateType processType);


        /// <summary>
        /// 改变实例状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="procInstAssigns"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<ProcInstAssign> ChangeProcInstStatus(Context ctx, List<ProcInstAssign> procInstAssigns, ProcInstanceStateType processType, List<long> newReceiverIds);

        /// <summary>
        /// 改变实例状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="procInstAssigns"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<ProcInstAssign> ChangeProcInstStatus(Context ctx, List<ProcInstAssign> procInstAssigns, ProcInstanceStateType processType);

        /// <summary>
        /// 中止实例。如果实例终止则返回false，否则返回true
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult AbortProcInst(Context ctx, string[] procInstIds, OperateOption option = null);

        /// <summary>
        /// 将实例移到已办箱
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void MoveProcInstToCompleted(Context ctx, string procInstId, ProcessStateType status);

        /// <summary>
        /// 备份运行实例数据
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void BackUpProcInst(Context ctx);

        //业务数据中单据服务调用
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void GetFormIdAndKeyValue(Context ctx,string procInstId,out string formId,out string keyValue);

        /// <summary>
        /// Batch form of the lookup. Each returned row pairs an instance with its form ID and key
        /// value, instead of using out parameters.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetFormIdAndKeyValue(Context ctx, string[] procInstIds);

        /// <summary>
        /// 判断流程实例是否存在
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="keyvalue"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool CheckPrInstExsit(Context ctx, string formId, string keyvalue);

        /// <summary>
        /// 判断是否存在未审批的流程
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="keyValue"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool CheckUnCompletePrcInstExsit(Context ctx, string formId, string keyValue);

        /// <summary>
        /// 获取存在未审批流程的单据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="Ids"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        object[] GetUnCompletePrcInstIds(Context ctx, string formId, object[] Ids);

        /// <summary>
        /// Returns a dictionary keyed by string, unlike GetUnCompletePrcInstIds, which returns only
        /// the matching bill IDs.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<string, string> GetUnCompletedProcInstIds(Context ctx, string formId, object[] ids);

        /// <summary>
        /// Filters bill IDs down to those valid for cancelling. It uses the supplied field keys for
        /// cancel status and document status, so these keys must exist on the form's metadata.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string[] GetValidIdsForCancel(Context ctx, string formId, string[] Ids, string cancelStatusKey, string documentStatusKey);

        /// <summary>
        /// Returns the process instance ID recorded for a bill whose instance has not been created
        /// yet.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetNotCreatePrcInstId(Context ctx, string formId, string Id);

        /// <summary>
        /// Removes the mapping read by GetNotCreatePrcInstId. Call it once that mapping is no
        /// longer needed, so a stale ID is not handed out later.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void RemovePrcInstIdMap(Context ctx, string Id);

        /// <summary>
        /// Of the given bill IDs, returns those that have any process instance, whether finished or
        /// not.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        object[] GetPrcInstExsitIds(Context ctx, string formId, object[] Ids);

        /// <summary>
        /// 删除流程实例
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="Ids"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool DeletePrcInstByFormIdAndKeyValue(Context ctx, string formId, object[] Ids);

        //我的工作-任务-我的待办-退回任务弹出界面获取退回任务信息
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<RejectActModel> GetBackActInstList(Context ctx, string actInstId);

        /// <summary>
        /// 获取该单据的关联流程[wfolapViewer]
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<string> GetPrcInstIdsByBillId(Context ctx, string formId, string billId);

        /// <summary>
        /// 根据模板ID获取该流程模板下的闲置流程
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="templateId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<string> GetIdledPrcInstIdsBytempleteId(Context ctx, long templateId);

        /// <summary>
        /// 清理测试日志数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool CleanUpTestLogData(Context ctx);

        /// <summary>
        /// 清理过期日志
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool CleanUpActionLog(Context ctx, DateTime fExcutedTime);

        /// <summary>
        /// 清理孤立数据（dt_wf_act没有数据的dt_wf_log）
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool CleanUpRedundanceLog(Context ctx);

        /// <summary>
        /// 获取流程实例状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        int GetProcInstStatu(Context ctx, string fnumber);

        /// <summary>
        /// 获得自定义的条件节点
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="currentActivityInstance"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IActivityInstance GetCustomizeConditionActivity(Context ctx, IActivityInstance currentActivityInstance);

        /// <summary>
        /// 获得当前环节实例
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="processInstanceId"></param>
        /// <param name="activityInstanceId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IActivityInstance GetActivityInstance(Context ctx, string processInstanceId, string activityInstanceId);

        /// <summary>
        /// 获取与单据相关的电子签名关联数据
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<ESignatureInfo> GetPrcESignaturesByBillId(Context ctx, string formId, string billId);

        /// <summary>
        /// 获取所有满足条件的可用单据体流程电子签名关联数据(取审批通过的、意见第一个非空的)
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<ESignatureResult> GetPrcESignatureResults(Context ctx, ESignatureParam param);
        /// <summary>
        /// 中止实例。如果实例终止则返回false，否则返回true
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult AbortProcInstWithOutUnAudit(Context ctx, string[] procInstIds, OperateOption option = null);

        /// <summary>
        /// 验证审批单控件是否允许操作，返回验证结果
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId">业务标识</param>
        /// <param name="billId">单据ID</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        NotePrintEsignatureValidation GetEsignatureValidationByBillId(Context ctx, string formId, string billId);

        /// <summary>
        /// 根据流程实例ID获取流程实例编号
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="procinstId">流程实例ID</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetProcInstNumber(Context ctx, string procinstId);

        /// <summary>
        /// 获取用户电子签名图片相对地址
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userIds"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<long, string> GetESignatureImageRelativePaths(Context ctx, IList<long> userIds);

        /// <summary>
        /// 保存流程讨论消息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        OperateResult SaveWfDiscuss(Context ctx, WfDiscuss info);

        /// <summary>
        /// Saves the discussion message and links the uploaded attachments (their temporary file
        /// names) to it.
        /// </summary>
        OperateResult SaveWfDiscuss(Context ctx, WfDiscuss info, List<string> tempFiles);

        /// <summary>
        /// 讨论消息列表获取
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="procInstId"></param>
        /// <returns></returns>
        List<WfDiscuss> GetWfDiscussList(Context ctx, string procInstId);


        /// <summary>
        /// 获取讨论消息未读数量
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="procInstId"></param>
        /// <returns></returns>
        long GetDiscussUnReadCount(Context ctx, string procInstId);

        /// <summary>
        /// 设置讨论消息已读
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="procInstId"></param>
        /// <returns></returns>
        void SetDiscussUnReadDate(Context ctx, string procInstId);

        /// <summary>流程图附件</summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetFlowAttachment(Context ctx, string procInstId, bool isHistory);

        /// <summary>流程实例的反馈数</summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        long GetDiscussCount(Context ctx, string procInstId);

        /// <summary>流程实例反馈的附件</summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetDiscussAttachment(Context ctx, string procInstId);

        /// <summary>各流程实例是否已归档到历史</summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        Dictionary<string, bool> IsProcInstHis(Context ctx, string[] procInstIds);
    }
}
