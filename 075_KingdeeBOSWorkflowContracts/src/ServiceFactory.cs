/*
 * Resolves workflow service contracts to instances through one shared ServicesContainer, keyed by
 * each contract's assembly-qualified name and the context's server URL. Registration fills the
 * container with contract-to-implementation-name pairs once, guarded by notRegistered. The static
 * constructor triggers it, and the lookup path checks the flag again before each resolve. Each
 * public GetXxxService accessor funnels into GetService<T>(ctx), which rejects a null context,
 * passes ctx.ServerUrl down and throws KDException instead of returning null. CloseService
 * disposes a returned instance when it implements IDisposable.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using Kingdee.BOS.Workflow.Providers;
using System;
using System.ServiceModel;
using Kingdee.BOS.Workflow.WFTest;

namespace Kingdee.BOS.Workflow.Contracts
{
    /// <summary>
    /// 工作流RPC服务接口表
    /// </summary>
    public class ServiceFactory
    {
        /// <summary>
        /// Public and static, so all callers share this one container; RegisterService fills it.
        /// </summary>
        public static ServicesContainer _mapServer = new ServicesContainer();
        /// <summary>
        /// Becomes false only after the last registration in RegisterService succeeds; if an Add
        /// throws part way, it stays true.
        /// </summary>
        private static bool notRegistered = true;

        static ServiceFactory()
        {
            // Type initialization runs before any static member is used, so the first GetService
            // call normally finds the flag already cleared.
            RegisterService();
        }

        /// <summary>
        /// 通过Context上下文获取服务接口实例
        /// </summary>
        /// <typeparam name="T">服务接口类型</typeparam>
        /// <param name="ctx">上下文</param>
        /// <returns>服务接口实例</returns>
        public static T GetService<T>(Context ctx)
        {
            // Checked before ServerUrl is read, so a null context becomes a plain Exception with a
            // fixed message rather than a NullReferenceException.
            if (ctx == null) throw new Exception("{ctx == null}");
            // The server URL always comes from the context; the overload taking a URL is private,
            // so outside callers cannot choose another one.
            return GetService<T>(ctx, ctx.ServerUrl);
        }

        /// <summary>
        /// 根据WCF服务地址获取WCF服务实例
        /// </summary>
        /// <typeparam name="T">WCF服务数据类型</typeparam>
        /// <param name="ctx">上下文</param>
        /// <param name="url">WCF服务地址</param>
        /// <returns>WCF服务实例</returns>
        private static T GetService<T>(Context ctx, string url)
        {
            // ctx is only validated here; only url travels on to the lookup.
            if (ctx == null) throw new Exception("{ctx == null}");
            return GetService<T>(url);
        }

        private static T GetService<T>(string url)
        {
            // Re-runs registration while the flag is still set; RegisterService tests the flag
            // itself, so entries are not added a second time once it has succeeded.
            if (notRegistered) RegisterService();
            // The lookup key is T's assembly-qualified name, which includes assembly name,
            // version, culture and public key token, paired with the URL taken from the context.
            T instance = _mapServer.GetService<T>(typeof(T).AssemblyQualifiedName, url);

            // A null result is never handed back; it surfaces as KDException, so callers of the
            // accessors need no null check.
            if (instance == null) throw new KDException("???", "instance==null");
            return instance;
        }

        public static void CloseService(object service)
        {
            // Null or non-disposable services are ignored; disposable ones are disposed at once,
            // so the instance must not be used afterwards.
            IDisposable id = service as IDisposable;
            if (null != id)
            {
                id.Dispose();
            }
        }

        /// <summary>
        /// 注册工作流相关服务接口及其实现类
        /// 服务接口和实现类应位于不同程序集中，同一个程序只能注册一个实例服务，即后面会覆盖前面
        /// </summary>
        private static void RegisterService()
        {
            // This guard makes repeated calls do nothing once every contract has been added.
            if (notRegistered)
            {
                //////工作流模型服务
                _mapServer.Add(typeof(IWorkflowModelService), "Kingdee.BOS.Workflow.App.Core.WorkflowModelService,Kingdee.BOS.Workflow.App.Core");
                //////流程办理人服务
                _mapServer.Add(typeof(IAssignmentService), "Kingdee.BOS.Workflow.App.Core.AssignmentService,Kingdee.BOS.Workflow.App.Core");
                //////与ERP对接执行操作服务
                _mapServer.Add(typeof(IBOSWorkflowService), "Kingdee.BOS.Workflow.App.Core.BOSWorkflowService,Kingdee.BOS.Workflow.App.Core");
                //////服务过程信息服务
                _mapServer.Add(typeof(IMessageService), "Kingdee.BOS.Workflow.App.Core.MessageService,Kingdee.BOS.Workflow.App.Core");
                //////流程实例服务
                _mapServer.Add(typeof(IProcInstService), "Kingdee.BOS.Workflow.App.Core.ProcInstService,Kingdee.BOS.Workflow.App.Core");
                //////流程模板服务
                _mapServer.Add(typeof(IWorkflowTemplateService), "Kingdee.BOS.Workflow.App.Core.WorkflowTemplateService,Kingdee.BOS.Workflow.App.Core");
                //////工作流图形化设计服务
                _mapServer.Add(typeof(IWorkflowChartService), "Kingdee.BOS.Workflow.App.Core.WorkflowChartService,Kingdee.BOS.Workflow.App.Core");
                //////工作流成员服务
                _mapServer.Add(typeof(IMemberService), "Kingdee.BOS.Workflow.App.Core.MemberService,Kingdee.BOS.Workflow.App.Core");
                ////// 工作流成员
                _mapServer.Add(typeof(IWorkflowParticipantService), "Kingdee.BOS.Workflow.App.Core.WorkflowParticipantService,Kingdee.BOS.Workflow.App.Core");
                //////工作中心相关服务
                _mapServer.Add(typeof(ICenterService), "Kingdee.BOS.Workflow.App.Core.CenterService,Kingdee.BOS.Workflow.App.Core");
                ////// 工作流调用操作服务
                _mapServer.Add(typeof(IWFInvokeOperationService), "Kingdee.BOS.Workflow.App.Core.WFInvokeOperationService,Kingdee.BOS.Workflow.App.Core");
                ////// 调用工作流服务
                _mapServer.Add(typeof(IInvokeWorkflowService), "Kingdee.BOS.Workflow.App.Core.WFService.InvokeWorkflowService,Kingdee.BOS.Workflow.App.Core");
                ////// 审批办办理服务
                _mapServer.Add(typeof(IApprovalAssignmentService), "Kingdee.BOS.Workflow.App.Core.ApprovalAssignmentService,Kingdee.BOS.Workflow.App.Core");

                ////// 工作流服务-用于移动端审批应用
                _mapServer.Add(typeof(IWorkFlowMobileService), "Kingdee.BOS.Workflow.App.Core.WorkFlowMobileService,Kingdee.BOS.Workflow.App.Core");
                ////// WF测试
                _mapServer.Add(typeof(IWorkflowTestDataService), "Kingdee.BOS.Workflow.App.Core.WFTest.WorkflowTestDataService,Kingdee.BOS.Workflow.App.Core");

                //////提交业务服务
                _mapServer.Add(typeof(IWorkflowSubmitService), "Kingdee.BOS.Workflow.App.Core.WorkflowSubmitService,Kingdee.BOS.Workflow.App.Core");
                //////错误队列和待办查看分离.格式:key:server:id
                _mapServer.Add(typeof(IExceptionQueue), "Kingdee.BOS.Workflow.App.Core.QueueService.ExceptionQueueService,Kingdee.BOS.Workflow.App.Core");
                // 传阅服务
                _mapServer.Add(typeof(IPassRound), "Kingdee.BOS.Workflow.App.Core.PassRoundService,Kingdee.BOS.Workflow.App.Core");
                // 委派授权
                _mapServer.Add(typeof(IEntrustPermitService), "Kingdee.BOS.Workflow.App.Core.Entrust.EntrustPermitService,Kingdee.BOS.Workflow.App.Core");
                // 委派流程
                _mapServer.Add(typeof(IConsignService), "Kingdee.BOS.Workflow.App.Core.ConsignService,Kingdee.BOS.Workflow.App.Core");
                // 共享的中心服务
                _mapServer.Add(typeof(IShareCenterService), "Kingdee.BOS.Workflow.App.Core.ShareCenterService,Kingdee.BOS.Workflow.App.Core");
                // 工作流日历
                _mapServer.Add(typeof(ICalendarService), "Kingdee.BOS.Workflow.App.Core.CalendarService,Kingdee.BOS.Workflow.App.Core");
                // Two calendar contracts sit side by side, ICalendarService and
                // IWorkflowCalendarService, each registered to its own implementation class and
                // each with its own accessor below.
                _mapServer.Add(typeof(IWorkflowCalendarService), "Kingdee.BOS.Workflow.App.Core.WorkflowCalendarService,Kingdee.BOS.Workflow.App.Core");
                // 工作流快照数据管理服务
                _mapServer.Add(typeof(IWorkflowDataService), "Kingdee.BOS.Workflow.App.Core.WorkflowDataService,Kingdee.BOS.Workflow.App.Core");
                // 消息中心服务
                _mapServer.Add(typeof(IInfoCenterService), "Kingdee.BOS.Workflow.App.Core.InfoCenterService,Kingdee.BOS.Workflow.App.Core");
                // Cleared last, so the flag reports registration as done only after all 25 entries
                // were added.
                notRegistered = false;
            }
        }

        /// <summary>
        /// 获取委派授权服务
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static IEntrustPermitService GetEntrustPermitService(Context ctx)
        {
            // The accessors below are thin wrappers over GetService<T>(ctx).
            // IInvokeWorkflowService, IApprovalAssignmentService and IWorkflowTestDataService are
            // registered but have no accessor, so they are fetched through GetService<T> directly.
            // This one resolves the contract registered to Entrust.EntrustPermitService.
            return GetService<IEntrustPermitService>(ctx);
        }

        /// <summary>
        /// 获取‘工作流模型’服务
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static IWorkflowModelService GetWorkflowModelService(Context ctx)
        {
            // Registered to WorkflowModelService; like every accessor, a null ctx throws before
            // any lookup.
            return GetService<IWorkflowModelService>(ctx);
        }

        /// <summary>
        /// 获取‘工作流办理人’服务
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static IAssignmentService GetAssignmentService(Context ctx)
        {
            // Registered to AssignmentService, not to WorkflowParticipantService, which the
            // participant accessor below returns.
            return GetService<IAssignmentService>(ctx);
        }

        /// <summary>
        /// 获取‘与BOS平台对接’服务
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static IBOSWorkflowService GetBOSWorkflowService(Context ctx)
        {
            // Registered to BOSWorkflowService in the App.Core assembly.
            return GetService<IBOSWorkflowService>(ctx);
        }

        /// <summary>
        /// 获取工作流‘消息日志’服务
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static IMessageService GetMessageService(Context ctx)
        {
            // Registered to MessageService; the returned instance can be passed to CloseService
            // when done.
            return GetService<IMessageService>(ctx);
        }
 
        /// <summary>
        /// 获取‘流程实例’服务
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static IProcInstService GetProcInstService(Context ctx)
        {
            // Registered to ProcInstService; a null container result raises KDException rather
            // than returning null.
            return GetService<IProcInstService>(ctx);
        }

        /// <summary>
        /// 获取‘工作流模板’服务
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static IWorkflowTemplateService GetWorkflowTemplateService(Context ctx)
        {
            // Registered to WorkflowTemplateService and resolved against the context's server URL.
            return GetService<IWorkflowTemplateService>(ctx);
        }

        /// <summary>
        /// 获取‘工作流图形化设计’服务
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static IWorkflowChartService GetWorkflowChartService(Context ctx)
        {
            // Registered to WorkflowChartService.
            return GetService<IWorkflowChartService>(ctx);
        }

        /// <summary>
        /// 获取‘工作流成员’服务
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static IMemberService GetMemberService(Context ctx)
        {
            // Registered to MemberService, a different class from the participant service
            // registered next to it.
            return GetService<IMemberService>(ctx);
        }

        /// <summary>
        /// 获取工作流‘工作流办理人’服务
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static IWorkflowParticipantService GetWorkflowParticipantService(Context ctx)
        {
            // Registered to WorkflowParticipantService.
            return GetService<IWorkflowParticipantService>(ctx);
        }

        /// <summary>
        /// 获取工作流‘工作中心’服务
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static ICenterService GetCenterService(Context ctx)
        {
            // Registered to CenterService; IShareCenterService has its own separate accessor.
            return GetService<ICenterService>(ctx);
        }

        /// <summary>
        /// 获取‘工作流操作’服务
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static IWFInvokeOperationService GetWFInvokeOperationService(Context ctx)
        {
            // Registered to WFInvokeOperationService, not to the WFService.InvokeWorkflowService
            // class registered for IInvokeWorkflowService.
            return GetService<IWFInvokeOperationService>(ctx);
        }

        /// <summary>
        /// 获取工作流服务-用于移动端
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static IWorkFlowMobileService GetWorkFlowMobileService(Context ctx)
        {
            // Registered to WorkFlowMobileService.
            return GetService<IWorkFlowMobileService>(ctx);
        }

        /// <summary>
        /// 获取工作流数据服务
        /// </summary>
        public static IWorkflowDataService GetWorkflowDataService(Context ctx)
        {
            // Registered to WorkflowDataService.
            return GetService<IWorkflowDataService>(ctx);
        }

        /// <summary>
        /// 获取提交业务服务
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static IWorkflowSubmitService GetWorkflowSubmitService(Context ctx)
        {
            // Registered to WorkflowSubmitService.
            return GetService<IWorkflowSubmitService>(ctx);
        }

        /// <summary>
        /// 错误队列
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static IExceptionQueue GetExceptionQueueService(Context ctx)
        {
            // Registered to QueueService.ExceptionQueueService.
            return GetService<IExceptionQueue>(ctx);
        }

        /// <summary>
        /// 传阅服务
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static IPassRound GetPassRoundService(Context ctx)
        {
            // Registered to PassRoundService.
            return GetService<IPassRound>(ctx);
        }

        /// <summary>
        /// 获取工作流日历服务
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static IWorkflowCalendarService GetWorkflowCalendarService(Context ctx)
        {
            // Registered to WorkflowCalendarService, not the CalendarService returned by
            // GetCalendarService.
            return GetService<IWorkflowCalendarService>(ctx);
        }

        /// <summary>
        /// 委派流程服务
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static IConsignService GetConsignService(Context ctx)
        {
            // Registered to ConsignService, separate from the EntrustPermitService accessor at the
            // top.
            return GetService<IConsignService>(ctx);
        }

        /// <summary>
        /// 共享的中心服务
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static IShareCenterService GetShareCenterService(Context ctx)
        {
            // Registered to ShareCenterService.
            return GetService<IShareCenterService>(ctx);
        }

        /// <summary>
        /// 工作流日历
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static ICalendarService GetCalendarService(Context ctx)
        {
            // Registered to CalendarService.
            return GetService<ICalendarService>(ctx);
        }

        /// <summary>
        /// 消息中心服务
        /// </summary>
        public static IInfoCenterService GetInfCenterService(Context ctx)
        {
            // Registered to InfoCenterService, the last contract added during registration.
            return GetService<IInfoCenterService>(ctx);
        }
    }
}
