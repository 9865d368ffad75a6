/*
 * Declares the WCF operations behind a personal work-center view: two calls return a CenterInfo
 * for a user, and the rest return counts. The counts cover messages, pass-round items, forwarded
 * and add-sign tasks, sent and deleted mail, running process instances and consignments. Most are
 * single ints, while the pass-round section also returns a dictionary keyed by long for a list of
 * user ids and lists of AssignCountInfo. Every operation takes the Context first and declares
 * ServiceFault as its fault type, so a server-side error reaches the client as a typed fault
 * rather than a return value. Some operations take an explicit userId; others receive only the
 * Context.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models.Assignment;
using Kingdee.BOS.Workflow.Models.Members;
using System.Collections.Generic;
using System.ServiceModel;

namespace Kingdee.BOS.Workflow.Contracts
{
    /// <summary>
    /// 工作流我的工作中心服务接口
    /// </summary>
    [ServiceContract]
    [RpcServiceError]
    public interface ICenterService
    {
        //获取个人工作中心显示信息
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        CenterInfo GetPersonalCenterInfo(Context ctx, long userId);

        /// <summary>
        /// Has the same parameters and CenterInfo return type as GetPersonalCenterInfo: the Context
        /// and a long userId. A caller can therefore switch between the two without changing how it
        /// reads the result or which arguments it passes.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        CenterInfo GetPersonalCenterInfoGroupByBillType(Context ctx, long userId);

        /// <summary>
        /// Returns nothing, so a caller learns of a failure only through the declared ServiceFault.
        /// It takes the same long userId as the two CenterInfo calls above, so one id can be passed
        /// to all three.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void InitPersonalSetting(Context ctx, long userId);

        #region 任务中心
        //获取企业消息数量
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        int GetCommonMessageCount(Context ctx);

        //获取工作流消息数量
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        int GetWFMessageCount(Context ctx);

        //获取日程消息数量
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        int GetSchduleMsgCount(Context ctx);

        //获取定时提醒消息数量
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        int GetWarnMergeMessage(Context ctx);
        #endregion 

        #region 流程传阅

        /// <summary>
        /// 未处理传阅数量
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        int GetUnCompletedAssignCount(Context ctx);

        /// <summary>
        /// 获取指定用户未处理传阅数量
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userIds"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        System.Collections.Generic.Dictionary<long, int> GetUserUnCompletedAssignCount(Context ctx, List<long> userIds);

        /// <summary>
        /// 未处理传阅对应的单据数量信息
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<AssignCountInfo> GetUnCompletedAssignCountInfos(Context ctx,long userId);

        /// <summary>
        /// 处理的传阅数量
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        int GetCompletedAssignCount(Context ctx);

        /// <summary>
        /// 已处理传阅对应的单据数量信息
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<AssignCountInfo> GetCompletedAssignCountInfos(Context ctx, long userId);
        #endregion

        #region 任务已办
        /// <summary>
        /// 获取转交任务数量
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        int GetMyForwardCount(Context ctx, long userId);

        /// <summary>
        /// 获取加签任务数量
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        int GetMyAddsignCount(Context ctx, long userId);
        #endregion

        #region 任务发件
        //获取工作流消息已发件数量
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        int GetCommonSendMessageCount(Context ctx);
        #endregion

        #region 删件箱

        /// <summary>
        /// 获取删件箱数量
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        int GetDelMessageCount(Context ctx);

        #endregion

        /// <summary>
        /// 获取我的流程实例数量
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        int GetProcInstRunningCount(Context ctx);

        /// <summary>我的委托数</summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        int GetMyConsignCount(Context ctx, long userId);

        /// <summary>工作流已发消息数</summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        int GetWFSendMessageCount(Context ctx);
    }
}
