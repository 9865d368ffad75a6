using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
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
using Kingdee.BOS.Workflow.Models.ServiceArgs;
using Kingdee.BOS.Workflow.Models.Template;
using Kingdee.BOS.WorkflowMember;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Kingdee.BOS.Workflow.Contracts
{
    /// <summary>
    /// 使用BOS平台的工作流服务接口
    /// </summary>
    [ServiceContract]
    [RpcServiceError]
    public interface IBOSWorkflowService
    {
        /// <summary>
        /// 单据的批量提交审批
        /// 注：提交审批的逻辑类似WF的资料提交审核功能，会启动流程
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="businessInfo">业务对象的元数据定义</param>
        /// <param name="originatorPostId">单据创建时使用的岗位ID</param>
        /// <param name="Ids">单据主键值数组</param>
        /// <param name="prcList">待选择审批模板的实例</param>
        /// <param name="option">执行参数</param>
        /// <returns>代表单据执行结果的实例</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult ListSubmit(Context ctx, BusinessInfo businessInfo, int? originatorPostId, object[] Ids,
            List<FindPrcResult> prcList, OperateOption option);

        /// <summary>
        /// 单据的提交审批
        /// 注：提交审批的逻辑类似WF的资料提交审核功能，会启动流程
        /// </summary>
        /// <param name="obj">动态对象实例</param>
        /// <param name="ctx">上下文</param>
        /// <param name="PrcTemplate">本次提交审批使用的审批模板实例</param>
        /// <param name="originatorPostId">单据创建时使用的岗位ID</param>
        /// <param name="businessInfo">业务对象的元数据定义</param>
        /// <param name="option">执行参数</param>
        /// <returns>代表本次提交操作结果的实例</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult BillSubmit(DynamicObject obj, Context ctx, TemplateVer PrcTemplate, int? originatorPostId,
            BusinessInfo businessInfo, OperateOption option);

        /// <summary>
        /// 获取当前活动节点的流向活动
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="actInstId">当前活动实例</param>
        /// <param name="variables">流程发起时传递的网关路径参数（如果使用了网关分支路径）</param>
        /// <returns>代表活动数据的实例集合</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ICollection<Activity> GetNextState(Context ctx, string actInstId,
            IDictionary<string, object> variables);

        /// <summary>
        /// 获取当前活动节点的流向活动及该活动的办理人
        /// </summary>
        /// <param name="ctx">ctx</param>
        /// <param name="paramObj">参数对象</param>
        /// <returns>GetNextStateResult</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        GetNextStateResult GetNextState(Context ctx, GetNextStateArgs paramObj);

        /// <summary>
        /// 从处于空闲状态的活动跳转至指定活动
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="idleActivetyInstanceId">处于空闲状态的活动实例</param>
        /// <param name="targetKey">目标活动Id</param>
        /// <param name="variables">流程发起时传递的网关路径参数（如果使用了网关分支路径）</param>
        /// <param name="nextHandler">下个流程处理人指定.1.值类型int ,活动的Key值2 ,值类型 IList<UserMember> 多个处理用户</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void JumpFromIdleInst(Context ctx, string idleActivetyInstanceId, int targetKey,
            IDictionary<string, object> variables = null, Dictionary<int, IList<UserMember>> nextHandler = null);

        /// <summary>
        /// 支持根据Key标识跳转的一个接口，高级用法，使用跳转对象bookmark属性指定
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="idleActivetyInstanceId">处于空闲状态的活动实例</param>
        /// <param name="targetKey">目标活动Id</param>
        /// <param name="bookmark">跳转对象实例</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void JumpFromIdleInst(Context ctx, string idleActivetyInstanceId, int targetKey,
            Bookmark bookmark);

        /// <summary>
        /// 办理人测试
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="paramObj">办理人测试对象实例</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void StartMemberTest(Context ctx, WorkFlowTestArgs paramObj);

        /// <summary>
        /// 启动流程前测试流程方案
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="paramObj">测试流程方案参数</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void StartWFTest(Context ctx, WorkFlowTestArgs paramObj);

        /// <summary>
        /// 获取当前活动办理人
        /// </summary>
        /// <param name="ctx">ctx</param>
        /// <param name="activity">审批流节点</param>
        /// <param name="activityInstanceId">活动实例ID</param>
        /// <param name="targetStateKey">目标节点Key</param>
        /// <param name="postId">过滤任务处理人岗位（向上汇报的组织隔离实现参数）</param>
        /// <param name="variables">满足自动流转条件的参数变量字典</param>
        /// <param name="nextHandler">
        /// 下个流程处理人指定
        /// 1.值类型int ,活动的Key值
        /// 2 ,值类型 IList<UserMember> 多个处理用户
        /// </param>
        /// <returns>ActualParticipants</returns>
        [OperationContract]
        [Obsolete("该函数已弃用。因为无法传参数CustomerVariables。")]
        [FaultContract(typeof(ServiceFault))]
        List<ActualParticipants> GetPreNextHandler(Context ctx, Activity activity, string activityInstanceId,
            int targetStateKey, int postId, IDictionary<string, object> variables = null,
            Dictionary<int, IList<UserMember>> nextHandler = null);

        /// <summary>
        /// 获取当前活动办理人
        /// </summary>
        /// <param name="ctx">ctx</param>
        /// <param name="args">参数</param>
        /// <returns>ActualParticipants</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<ActualParticipants> GetPreNextHandler(Context ctx, GetPreNextHandlerArgs args);

        /// <summary>
        /// 提供多人审批并未生成任务的流程单据 反审核功能
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="formId">业务对象ID</param>
        /// <param name="pkIds">主键集合</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void UnAuditMultiApproval(Context ctx, string formId, List<object> pkIds);

        /// <summary>
        /// 第三方系统提供一个流程跳转接口
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="procInstId">需要跳转的流程实例id(数组长度须与其他参数长度一致)</param>
        ///  <param name="sourceInstId">需要跳转的当前流程：数组长度须与其他参数长度一致</param>
        /// <param name="targetActivityId">流程实例对应的活动id</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void JumpToNextActivity(Context ctx, string[] procInstId, List<string> sourceInstId, int targetActivityId);

        /// <summary>
        /// 修改多人审批并未生成任务的流程共享中心库中状态
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="procInstId">流程实例</param>
        ///  <param name="procInstState">流程实例状态</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void UpdateMultiApprovalASCProcInstState(Context ctx, string procInstId, Models.EnumStatus.ShareCenter.ASCProcInstState procInstState);

        /// <summary>
        /// 提供一个采用跳转对象形式的接口，触发流程实例继续流转进入下一个环节。
        /// 该函数的使用场景是支持触发处于挂起、暂停或等待状态的流程实例继续流转
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="bookmark">跳转对象</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WakeUpProcInst(Context ctx, Bookmark bookmark);

        /// <summary>
        /// 检查某个活动实例ID是否存在
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="actInstId">流程活动实例Id</param>
        /// <returns>如果存在则返回true</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool CheckActInstExists(Context ctx, string actInstId);

        /// <summary>流程实例的全部参与人</summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        DynamicObject[] GetAllReceivers(Context ctx, string procInstId);

        /// <summary>历史流程实例的全部参与人</summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        DynamicObject[] GetAllReceiversHis(Context ctx, string procInstId);
    }
}
