using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Msg;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Interface;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.Models.ApprovalAssignment;
using Kingdee.BOS.Workflow.Models.Assignment;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.ServiceArgs;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Kingdee.BOS.Workflow.Contracts
{
    /// <summary>
    /// 提供了在数据库级别对审批任务进行操作相关的方法
    /// </summary>
    [ServiceContract]
    [RpcServiceError]
    public interface IAssignmentService
    {
        /// <summary>
        /// 审批结果办理面打开审批指派单（指派单打开之前，先在数据库中锁定当前指派单）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="receiverId">接收人Id</param>
        /// <param name="assignId">任务ID</param>
        /// <param name="needLock">是否需要锁单</param>
        /// <returns>接收项ID</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string OpenApprovalItem(Context ctx, long receiverId, string assignId, bool needLock);

        /// <summary>
        /// The receivers added to the assignment by add-sign.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<long> GetAddSignedReceiverIdByAssignId(Context ctx, string assignId);

        /// <summary>
        /// 审批结果办理面选择多个指派单批量打开审批指派单（指派单打开之前，先在数据库中锁定当前指派单）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="receiverId">接收人Id</param>
        /// <param name="assignIds">指派单唯一标识Id集合（需要防单据打开权限）</param>
        /// <param name="needLock">是否需要锁单</param>
        /// <returns>返回可处理的指派单唯一标识Id集合,不可处理的指派单如果ApprovalItem为null</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<string> OpenApprovalItems(Context ctx, long receiverId,
            IEnumerable<string> assignIds, bool needLock);

        /// <summary>
        /// 在账号下的待办工作中根据assignId查找同时接收该任务且符合批量处理权限的所有指派单
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="receiverId">接收人Id</param>
        /// <param name="assignId">指派单唯一标识Id</param>
        /// <returns>在账号下的待办工作中 同时接收该任务且符合批量处理权限的所有指派单id列表</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<string> FindBatchAssignIds(Context ctx, long receiverId, string assignId);

        /// <summary>
        /// 根据指派单id判断这个指派单是否可以批量处理（是否在同一单据相同活动）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="assginList">统一批量打开的指派单</param>
        /// <returns>返回的是第一个任务所在的活动可以批量审批的指派单</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<string> GetBatchDealAssigns(Context ctx, IList<string> assginList);

        /// <summary>
        /// 根据指派单查找是否存在一个同时接收该指派单且符合批量处理权限的指派单列表。
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="receiverId">接收人Id</param>
        /// <param name="assignIds">指派单唯一标识Id集合</param>
        /// <returns>返回的是第一个任务所在的活动批量打开排序后的所有可以批量审批的指派单</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        GetBatchAssignIdsResult GetBatchAssignIds(Context ctx, long receiverId, IEnumerable<string> assignIds);

        /// <summary>
        /// 设置审批任务阅读状态
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="status">阅读状态</param>
        /// <param name="receiverId">接收人Id</param>
        /// <param name="assignIds">统一批量打开的指派单唯一标识Id集合</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SetApprovalItemReadStatus(Context ctx, ReadStatus status, long receiverId, params string[] assignIds);

        /// <summary>
        /// 提交审批结果
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="assignContext">审批结果</param>
        /// <returns>单据操作结果</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult SubmitApprovalItem(Context ctx, AssignmentContext assignContext);

        /// <summary>
        /// 批量提交审批
        /// </summary>
        /// <param name="ctx">当前操作用户</param>
        /// <param name="assignContext">审批结果数组</param>
        /// <returns>返回操作结果的结合</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<IOperationResult> SubmitApprovalItems(Context ctx, AssignmentContext assignContext);

        /// <summary>
        /// 通过接收项ID获取接收项实体
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="receiverItemId">接收项ID</param>
        /// <returns>指派单对应的接收项实例，如果该指派单没有接收记录，那么返回null</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ApprovalItem GetApprovalItemById(Context ctx, string receiverItemId);

        /// <summary>
        /// 通过任务ID获取接收项实体
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userId">接收人ID</param>
        /// <param name="assignIds">任务ID集合</param>
        /// <returns>批量指派单对应的接收项实例集合</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<ApprovalItem> GetApprovalItemByAssignIds(Context ctx, long userId, IEnumerable<string> assignIds);

        /// <summary>
        /// 通过任务ID获取接收项实体
        /// </summary>
        /// <param name="ctx">ctx</param>
        /// <param name="actInstIds">活动Ids</param>
        /// <returns>ApprovalItemCollection</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<ApprovalItem> GetApprovalItemByActInstIds(Context ctx, IEnumerable<string> actInstIds);

        /// <summary>
        /// 通过审批任务Id获取已完成的指派任务实体
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="assignId">指派单Id</param>
        /// <returns>指派单</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ApprovalAssign GetApprovalAssignByAssignId(Context ctx, string assignId);

        /// <summary>
        /// 转签操作
        /// </summary>
        /// <param name="ctx">ctx</param>
        /// <param name="assignIds">业务任务Ids</param>
        /// <param name="currReceiverId">当前审批人ID</param>
        /// <param name="newReceiverId">新的审批人ID</param>
        /// <returns>操作结果</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        OperateResultCollection ForwardAssignment(Context ctx, IList<string> assignIds,
            long currReceiverId, long newReceiverId);

        /// <summary>
        /// 转签操作
        /// </summary>
        /// <param name="ctx">ctx</param>
        /// <param name="assignIds">业务任务Ids</param>
        /// <param name="currReceiverId">当前审批人ID</param>
        /// <param name="newReceiverId">新的审批人ID</param>
        /// <param name="disposition">审批意见</param>
        /// <returns>操作结果</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        OperateResultCollection ForwardAssignment(Context ctx, IList<string> assignIds,
             long currReceiverId, long newReceiverId, string disposition);

        /// <summary>
        /// 转签操作
        /// </summary>
        /// <param name="ctx">ctx</param>
        /// <param name="assignIds">业务任务Ids</param>
        /// <param name="newReceiverId">新的审批人ID</param>
        /// <param name="disposition">审批意见</param>
        /// <returns>操作结果</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        OperateResultCollection ForwardAssignment(Context ctx, IList<string> assignIds,
             long currReceiverId, long newReceiverId, string disposition, OperateOption option);

        /// <summary>
        /// 解锁
        /// </summary>
        /// <param name="ctx">ctx</param>
        /// <param name="userId">用户Id</param>
        /// <param name="assignmentItems">业务任务Ids</param>
        /// <returns>操作结果集合</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        OperateResultCollection UnlockAssignment(Context ctx, long userId, IList<string> assignmentItems);

        /// <summary>
        /// 根据任务Id集合查询被锁定任务内容
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="assignIds">任务ID集合</param>
        /// <returns>被锁定任务内容集合</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<LockedAssign> UnlockAssignmentsByAdmin(Context ctx, IEnumerable<string> assignIds);

        /// <summary>
        /// 通过assignId获取单据ID和主键值
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="assignId">指派单ID</param>
        /// <param name="formId">业务对象标识</param>
        /// <param name="keyValue">单据主键值</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void GetFormIdAndKeyValue(Context ctx, string assignId, out string formId, out string keyValue);

        /// <summary>
        /// 根据指派单唯一标识Id查找对应的流程版本模板Id和流程实例Id
        /// </summary>
        /// <param name="ctx">ctx</param>
        /// <param name="assignId">指派单Id</param>
        /// <param name="versionId">流程模板Id</param>
        /// <param name="procInstId">流程实例Id</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void GetProcInstIdAndVersionId(Context ctx, string assignId, out string versionId, out string procInstId);

        /// <summary>
        /// 是否允许锁单
        /// </summary>
        /// <param name="ctx">ctx</param>
        /// <param name="assignId">任务Id</param>
        /// <returns>是否可锁单的标识</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool IsAllowLock(Context ctx, string assignId);

        /// <summary>
        /// 转签校验
        /// </summary>
        /// <param name="ctx">ctx</param>
        /// <param name="userId">用户Id</param>
        /// <param name="assignIds">审批结果Ids</param>
        /// <returns>操作结果</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        OperateResultCollection IsAllowForward(Context ctx, long userId, IList<string> assignIds);

        /// <summary>
        /// 规则可以配参，查找流程实例的业务单据Id
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="assignIds">领取项ID集合</param>
        /// <returns>流程实例的业务单据Id</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<Tuple<string, string>> GetBillPKValueByAssignIds(Context ctx, IEnumerable<string> assignIds);

        /// <summary>
        /// 是否允许办理校验
        /// </summary>
        /// <param name="ctx">ctx</param>
        /// <param name="userId">用户Id</param>
        /// <param name="assignId">任务Id</param>
        /// <param name="isAllowBatch">是否批量处理模式</param>
        /// <returns>操作结果</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        OperateResult IsAllowProecss(Context ctx, long userId, string assignId, bool isAllowBatch);

        /// <summary>
        /// 是否允许办理校验
        /// </summary>
        /// <param name="ctx">ctx</param>
        /// <param name="userId">用户Id</param>
        /// <param name="assignId">任务Id</param>
        /// <param name="isAllowBatch">是否批量处理模式</param>
        /// <param name="actionType">审批类型</param>
        /// <returns>操作结果</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        OperateResult IsAllowProecss(Context ctx, long userId, string assignId, bool isAllowBatch, AssignResultApprovalType actionType);

        /// <summary>
        /// 批量处理控制权限
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userId">用户Id</param>
        /// <param name="assignIds">任务Id集合</param>
        /// <returns>根据处理结果返回ApprovalAssignId 或者 ApprovalItemId</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        OperateResultCollection IsAllowProecssBatch(Context ctx, long userId, IEnumerable<string> assignIds);

        /// <summary>
        /// 批量处理控制权限
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userId">用户Id</param>
        /// <param name="assignIds">任务Id集合</param>
        /// <param name="actionType">审批类型</param>
        /// <returns>根据处理结果返回ApprovalAssignId 或者 ApprovalItemId</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        OperateResultCollection IsAllowProecssBatch(Context ctx, long userId, IEnumerable<string> assignIds, AssignResultApprovalType actionType);

        /// <summary>
        /// 通过assignId获取流程相关参数
        /// </summary>
        /// <param name="ctx">ctx</param>
        /// <param name="assignId">任务Id</param>
        /// <param name="tmpDetailId">流程相关定义</param>
        /// <param name="versionId">流程模板Id</param>
        /// <param name="activityId">流程模板中活动Id</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void GetActCfgByAssignId(Context ctx, string assignId, out long tmpDetailId, out string versionId, out int activityId);

        /// <summary>
        /// 通过业务对象和表单ID获取审批任务ID
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">业务对象标识</param>
        /// <param name="ids">单据主键值数组</param>
        /// <returns>键值对集合，Key=PkValue，Value=AssignId</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<string, string> GetApprovalAssignIDByKeyValues(Context ctx, string formId, object[] ids);

        /// <summary>
        /// 获取流程活动动作实例对应的待办任务Id
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">业务对象标识</param>
        /// <param name="billPkId">单据主键值</param>
        /// <param name="activityId">流程图活动Id</param>
        /// <returns>AssignId</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetAssignIdByKeyValues(Context ctx, string formId, object billPkId, int activityId);

        /// <summary>
        /// 获取未完成或挂起的流程实例
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">业务对象</param>
        /// <param name="keyValue">单据主键值</param>
        /// <returns>流程实例Id</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetProcInstByKeyValue(Context ctx, string formId, string keyValue);

        /// <summary>
        /// 通过审批指派单Id获取审批结果办理面接收项Id
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="recieverItemID">当前接收项顺序号</param>
        /// <param name="assignId">指派单Id</param>
        /// <returns>当前处理人</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        long GetReceiverByRecieverItemID(Context ctx, string recieverItemID, string assignId);

        /// <summary>
        /// 通过审批指派单Id获取接收项顺序号
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="assignId">指派单Id</param>
        /// <returns>接收项顺序号</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetReceiverItemIDByAssignID(Context ctx, string assignId);

        /// <summary>
        /// 获取通过指派单办理的处理人
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="approvalItemId">审批任务Id</param>
        /// <returns>处理人</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        long GetCompletedReceiverByApprovalItemId(Context ctx, string approvalItemId);

        /// <summary>
        /// 获取满足自动执行条件的处理人
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="approvalItemId">审批任务Id</param>
        /// <returns>审批任务Id若在已完成、已作废或转签列表，返回null，否则返回具有自动处理规则的处理人Id</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        long GetCompletedReceiverForAutoExcute(Context ctx, string approvalItemId);

        /// <summary>
        /// 获取是否满足自动执行条件
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="actinstIds">当前流程实例进过的活动实例Id数组</param>
        /// <param name="receiverId">接收任务的处理人Id</param>
        /// <returns>是否自动执行</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool IsAutoExcuteByBackActinstId(Context ctx, List<string> actinstIds, long receiverId);

        /// <summary>
        /// 获取上一步操作从哪
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="procInstId">流程实例ID</param>
        /// <returns>上一步操作从哪</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetLastRejectActInstId(Context ctx, string procInstId);

        /// <summary>
        ///  获取上一步操作审批类型
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="procInstId">流程实例ID</param>
        /// <param name="userId">当前操作人</param>
        /// <returns>上一步操作审批类型</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        AssignResultApprovalType GetLastApprovalType(Context ctx, string procInstId, long userId);

        /// <summary>
        /// 获取上一个完成的指派单
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="assignId">任务ID</param>
        /// <returns>审批任务Id</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetFinishApprovalItemIdByAssignId(Context ctx, string assignId);

        /// <summary>
        /// 获取活动实例
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="assignId">任务Id</param>
        /// <returns>当前活动实例</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetActInstIdByAssignId(Context ctx, string assignId);

        /// <summary>
        /// 使用活动领取待办信息获取流程模板中的活动连线活动
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="assignI">任务ID</param>
        /// <param name="CanReject">找到的Actitity是否可拒绝（如果当前活动为领导审批等具有“允许拒绝”属性则为true）</param>
        /// <returns>从流程模板中找到的活动活动</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Activity GetActDefineByAssignId(Context ctx, string assignI, out bool CanReject);

        /// <summary>
        /// 根据流程实例ID加载业务任务的活动名称
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="procInstId">流程实例ID</param>
        /// <returns>活动名称</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetActNameByProcinstId(Context ctx, string procInstId);

        /// <summary>
        /// 根据指派单id获取流程类型
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="assignId">待办任务assignId</param>
        /// <returns>返回流程类型</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ProcessType GetProcessTypeByAssginId(Context ctx, string assignId);

        /// <summary>
        /// 根据任务arssignId获取任务所在流程实例流程模板实体
        /// </summary>
        /// <param name="ctx">ctx 上下文环境</param>
        /// <param name="assignId">assignId 待办任务assignId</param>
        /// <returns>流程模板实体</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Process GetProcessByAssginId(Context ctx, string assignId);

        /// <summary>
        /// 根据assignId获取流程实例
        /// </summary>
        /// <param name="ctx">ctx 上下文环境</param>
        /// <param name="assignId">assignId 待办任务assignId</param>
        /// <param name="status">状态</param>
        /// <returns>流程实例Id</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetPrcInstByAssignId(Context ctx, string assignId, ApprovalItemStatus status);

        /// <summary>
        /// 根据流程实例查询未经办接收数据
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="procInstId">流程ID集合</param>
        /// <returns>ApprovalItemCollection</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetUnhandledReceiversByProcInst(Context ctx, IEnumerable<string> procInstId);

        /// <summary>
        /// 设置待办任务的催办状态
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="assignId">任务Id</param>
        /// <param name="receiverIds">接收人Id集合</param>
        /// <param name="isReminder">是否催办，默认为true</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SetReminderStatus(Context ctx, string assignId, IEnumerable<long> receiverIds, bool isReminder = true);

        /// <summary>
        /// 根据取消指派单列表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="cancelAssigns">工作列表，类型为GetCancelAssignsArgs</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void GetCancelAssigns(Context ctx, GetCancelAssignsArgs cancelAssigns);

        /// <summary>
        /// 获取首页待办工作信息
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <returns>待办任务信息</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IndexAssign[] GetIndexAssign(Context ctx);

        /// <summary>
        /// 获取上限值的首页待办工作
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="top">前top个待办工作</param>
        /// <returns>待办任务信息</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IndexAssign[] GetIndexAssignTop(Context ctx, int top);

        /// <summary>
        /// 获得待办工作总数
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <returns>待办任务总数</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        int GetIndexAssignCount(Context ctx);

        /// <summary>
        /// 获取首页已办工作信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>待办任务信息</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IndexAssign[] GetIndexFinishedAssign(Context ctx);

        /// <summary>
        /// 根据消息id获取任务id
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="messageId">消息id</param>
        /// <returns>任务id</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetAssignIdByMessageId(Context ctx, string messageId);

        /// <summary>
        /// 获取单据关联的工作流图形布局标识
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="formId">业务对象标识</param>
        /// <param name="pkId">主键ID</param>
        /// <returns>流程图保存在BOS存储中的layoutId</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetWorkflowLayoutId(Context ctx, string formId, string pkId);

        /// <summary>
        /// 判断某个指派单是否可以加签，返回操作结果列表
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="currentUserId">当前加签操作的用户Id</param>
        /// <param name="assignId">指派单Id</param>
        /// <param name="addReceiverList">加签人列表</param>
        /// <returns>结果对象集合，集合中的每一个都是指派单加签的检查结果</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        OperateResultCollection CheckCannotAddsign(Context ctx, long currentUserId, string assignId, List<long> addReceiverList = null);

        /// <summary>
        /// 添加加签工作
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="assignId">待办任务ID</param>
        /// <param name="addReceiverList">加签人列表</param>
        /// <param name="addsignType">加签类型</param>
        /// <param name="strDisposition">加签原因</param>
        /// <returns>返回操作结果集合</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        OperateResultCollection AddsignAssignment(Context ctx, string assignId, List<long> addReceiverList, AddsignType addsignType, string strDisposition);

        /// <summary>
        /// 根据流程模板Id和单号获取对应任务Id
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="procDefId">流程模板Id</param>
        /// <param name="billNumber">单号</param>
        /// <returns>待办任务ID</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetAssignIdByBill(Context ctx, string procDefId, string billNumber);

        /// <summary>
        /// 检查当前接收人是否为加签人
        /// </summary>
        /// <returns>如果是加签人，返回true</returns>
        /// <param name="assignId">待办任务id</param>
        /// <param name="receiverId">接收人ID</param>
        bool CheckReceiverIsAddsign(Context ctx, string assignId, long receiverId);

        /// <summary>
        /// 将手动流程变动模型根据审批任务ID转换为对象运行实例模型
        /// </summary>
        /// <param name="context">上下文信息</param>
        /// <param name="billBusinessInfo">当前动态表单的元数据信息</param>
        /// <param name="approvalAssignId">审批任务ID</param>
        /// <returns>ObjectActivityInstance</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ObjectActivityInstance ConvertActivityModel(Context context, BusinessInfo billBusinessInfo, string approvalAssignId);

        /// <summary>
        /// 将手动流程变动模型根据审批任务ID转换为对象运行实例模型
        /// </summary>
        /// <param name="context">上下文信息</param>
        /// <param name="billBusinessInfo">当前动态表单的元数据信息</param>
        /// <param name="approvalAssignId">审批任务ID</param>
        /// <param name="currentApprovalItem">当前待办任务</param>
        /// <returns>ObjectActivityInstance</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ObjectActivityInstance ConvertActivityModel(Context context, BusinessInfo billBusinessInfo, string approvalAssignId, ApprovalItem currentApprovalItem);

        /// <summary>
        /// 获取流程的可跳转目标节点
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="procInstId">流程实例ID</param>
        /// <returns>JumpInfoModel</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        JumpInfoModel GetJumpTargetActivities(Context ctx, string procInstId);

        /// <summary>
        /// 批量获取流程的可跳转目标节点
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="procInstId">流程实例id，逗号分割</param>
        /// <returns>JumpInfoModel</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        JumpInfoModel[] GetJumpInfos(Context ctx, string procInstId);

        /// <summary>
        /// 启用邮件审批
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="validityDays">有效天数</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void EnableMailApproval(Context ctx, double validityDays);

        /// <summary>
        /// 禁用邮件审批
        /// </summary>
        /// <param name="ctx">上下文</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void DisableMailApproval(Context ctx);

        /// <summary>
        /// 创建流程邮件审批链接
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userId">任务所收人ID</param>
        /// <param name="assignId">任务ID</param>
        /// <returns>移动审批链接</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string CreateApprovalUrl(Context ctx, string userId, string assignId);

        /// <summary>
        /// 创建流程邮件审批链接
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userId">任务所收人ID</param>
        /// <param name="assignId">任务ID</param>
        /// <param name="processType">流程类型</param>
        /// <returns>移动审批链接</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string CreateApprovalUrl(Context ctx, string userId, string assignId, ProcessType processType);

        /// <summary>
        /// 创建流程邮件审批链接
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userId">任务所收人ID</param>
        /// <param name="assignId">任务ID</param>
        /// <param name="processType">流程类型</param>
        /// <param name="LocaleId">语言ID</param>
        /// <returns>移动审批链接</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string CreateApprovalUrl(Context ctx, string userId, string assignId, ProcessType? processType, int LocaleId);

        /// <summary>
        /// 快捷审批
        /// </summary>
        /// <param name="ctx">上下文</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<IOperationResult> QuickAudit(Context ctx, long userId, string[] ids, AssignResultApprovalType approvalType = AssignResultApprovalType.Normal);

        /// <summary>
        /// 写入移交日志
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="procInstIds">流程实例id集合</param>
        /// <param name="receiverIds">当前处理人id集合</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteAssignmentForwardLog(Context ctx, IEnumerable<string> procInstIds, List<long> receiverIds);

        /// <summary>
        /// 根据业务对象及其主键值获取流程任务，并进行快捷审批
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userId">当前审批人id</param>
        /// <param name="formId">业务对象id</param>
        /// <param name="pkValues">业务对象单据pkid</param>
        /// <param name="approvalType">审批类型</param>
        /// <returns>快捷审批结果</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<IOperationResult> QuickAuditByFormId(Context ctx, long userId, string formId, string[] pkValues,
            AssignResultApprovalType approvalType);

        /// <summary>
        /// 根据待办工作的已完成工作项ID获取处理人
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="approvalItemId">审批任务ID</param>
        /// <returns>处理人Ids</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<long> GetCompletedReceiversByApprovalItemId(Context ctx, string approvalItemId);

        /// <summary>
        /// 获取是否满足自动执行条件
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="actinstIds">当前流程实例进过的活动实例Id数组</param>
        /// <param name="receiverIds">接收任务的处理人Ids</param>
        /// <param name="assignHandler">自动执行的处理人</param>
        /// <returns>是否自动执行</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool IsAutoExcuteByBackActinstId(Context ctx, List<string> actinstIds, List<long> receiverIds, out List<long> assignHandler);

        /// <summary>
        /// 工作流审批
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="obj">工作流审批参数</param>
        /// <returns>工作流审批结果</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<IOperationResult> WorkflowAudit(Context ctx, JSONObject obj);

        /// <summary>
        /// 工作流加签
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="obj">工作流加签参数</param>
        /// <returns>工作流加签结果</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<IOperationResult> WorkflowAddSign(Context ctx, JSONObject obj);

        /// <summary>
        /// 获取是否存在共享流程
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">表单Id</param>
        /// <param name="keyValue">K3单据的值</param>
        /// <returns>boolean</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool IsExistsAscProcInst(Context ctx, string formId, string keyValue);

        /// <summary>
        /// 获取工作流预测结果
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="procInstId">流程实例ID</param>
        /// <returns>工作流预测结果</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        WorkflowPredictionResult GetWorkflowPrediction(Context ctx, string procInstId);

        /// <summary>
        /// The prediction with options (e.g. ShowAllBranch: every branch, not only the one taken).
        /// </summary>
        [OperationContract(Name = "GetWorkflowPredictionWithOption")]
        [FaultContract(typeof(ServiceFault))]
        WorkflowPredictionResult GetWorkflowPrediction(Context ctx, string procInstId, Kingdee.BOS.Workflow.Assignment.WorkflowPrediction.WorkflowPredictionOption option);

        /// <summary>
        /// 发起审批预测
        /// </summary>
        /// <param name="ctx">上下文</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void StartWorkflowPrediction(Context ctx);

        /// <summary>加签接收人检查：提交前要提示的信息（空：无）</summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        string CheckAddsignReceiveInfo(Context ctx, string assignId, long userId);

        /// <summary>提交前校验必录项（null：通过）</summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult SubmitValidateMustInput(Context ctx, Kingdee.BOS.Workflow.Models.ApprovalAssignment.AssignmentContext assignContext);

        /// <summary>用户是否为该任务的委托人</summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        bool IsConsignorByAssignId(Context ctx, long userId, string assignId);

        /// <summary>邮件审批是否需要登录认证</summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        bool GetMailIsLoginAthen(Context ctx);

        /// <summary>委托人审批时强制转交受托任务（有结果时不再处理当前待办）</summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        List<IOperationResult> ForceForwardAssignmentWhenConsignorApproval(Context ctx, long userId, List<Kingdee.BOS.Workflow.Assignment.ApprovalItem> approvalItems);
    }
}
