/*
 * Maps workflow repository contract types to implementation type names and hands out remote
 * objects for them. The static constructor fills the map once. GetService reads the name for T and
 * has a RemoteCommunication built on the context's server URL create the object. CloseService
 * disposes a result that implements IDisposable.
 */
using Kingdee.BOS.Rpc;
using Kingdee.BOS.Contracts.Workflow;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Workflow.Contracts.Repositories
{
    /// <summary>
    /// 工作流RPC服务接口表
    /// </summary>
    public class RepositoryFactory
    {
        /// <summary>
        /// Keyed by contract type; each value is an implementation name in "type,assembly" form.
        /// </summary>
        public static Dictionary<Type, string> _mapServer = new Dictionary<Type, string>();

        static RepositoryFactory()
        {
            RegisterService();
        }

        public static T GetService<T>(Context ctx)
        {
            // An unregistered T throws KeyNotFoundException here; a registered T with a null ctx
            // throws NullReferenceException on the next line when ServerUrl is read.
            string typename = _mapServer[typeof(T)];
            RemoteCommunication rc = new RemoteCommunication(ctx.ServerUrl);
            return rc.CreateObject<T>(typename);
        }

        public static void CloseService(object service)
        {
            // Only disposable objects are released; null or non-disposable arguments are ignored.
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
        public static void RegisterService()
        {
            //////用户管理相关服务
            _mapServer.Add(typeof(IUserRepository), "Kingdee.BOS.Workflow.App.Core.Repositories.UserRepository,Kingdee.BOS.Workflow.App.Core");
            // Dictionary.Add rejects a key that is already present, so calling the public
            // RegisterService again after the static constructor throws ArgumentException instead
            // of replacing entries.
            _mapServer.Add(typeof(IMessageRepository), "Kingdee.BOS.Workflow.App.Core.Repositories.MessageRepository,Kingdee.BOS.Workflow.App.Core");
            _mapServer.Add(typeof(IMicroBlogRepository), "Kingdee.BOS.Workflow.App.Core.Repositories.MicroBlogRepository,Kingdee.BOS.Workflow.App.Core");
            // 流程办理人
            _mapServer.Add(typeof(IAssignmentRepository), "Kingdee.BOS.Workflow.App.Core.Repositories.AssignmentRepository,Kingdee.BOS.Workflow.App.Core");
            // 迅桐
            _mapServer.Add(typeof(IXunTongRepository), "Kingdee.BOS.Workflow.App.Core.Repositories.XunTongRepository,Kingdee.BOS.Workflow.App.Core");
            // 企业微信
            _mapServer.Add(typeof(IQYWeixinRepository), "Kingdee.BOS.Workflow.App.Core.Repositories.QYWeixinRepository,Kingdee.BOS.Workflow.App.Core");
            // 手机消息
            _mapServer.Add(typeof(IMobileMessageRepository), "Kingdee.BOS.Workflow.App.Core.Repositories.MobileMessageRepository,Kingdee.BOS.Workflow.App.Core");
            _mapServer.Add(typeof(IWx3rdRepository), "Kingdee.BOS.Workflow.App.Core.Repositories.Wx3rdRepository,Kingdee.BOS.Workflow.App.Core");
        }
    }
}
