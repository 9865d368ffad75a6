/*
 * Proxy for the user management service that lists online users. Each method sends its arguments
 * by name through the routing proxy base and returns the typed list or dictionary as received. It
 * implements IUserMangerServiceProxy, so callers can depend on the interface rather than this
 * class. The service name is one static string shared by the ServiceName property and the
 * OnSetServiceName hook.
 */
using Kingdee.BOS.ProductModel;
using Kingdee.BOS.ServiceFacade.PelvaRaFx;
using System.Collections.Generic;
using Kingdee.BOS.MC.ServiceFacade.PelvaRa.Interface;
using Kingdee.BOS.BusinessEntity.ManageCenter;

namespace Kingdee.BOS.MC.ServiceFacade.PelvaRa
{
    /// <summary>
    /// 
    /// <remarks>
    /// description: 
    /// 用户管理的服务调用代理
    /// </remarks>
    /// </summary>
    public class UserMangerServiceProxy : RouterServiceProxy, IUserMangerServiceProxy
    {
        /// <summary>
        /// Single source for the stub name, read by both the property and the hook below so the two
        /// cannot drift apart.
        /// </summary>
        private static string _ServiceName = "Kingdee.BOS.MC.ServiceFacade.ServicesStub.UserMangerService";

        protected override string ServiceName
        {
            get { return _ServiceName; }
        }

        /// <summary>
        /// Sets the base's serviceName field from the static name, which is already initialized
        /// before any instance exists.
        /// </summary>
        protected override void OnSetServiceName()
        {
            serviceName = _ServiceName;
        }

        /// <summary>
        /// 获取在线用户列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="treaneId"></param>
        /// <returns></returns>
        public List<LoggedOnUserInfo> GetOnlineUsers(Context ctx, string treaneId = null)
        {
            return ExecuteService<List<LoggedOnUserInfo>>("GetOnlineUsers", ctx);
        }
        /// <summary>
        /// 获取在线用户列表根据id
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userIds"></param>
        /// <returns></returns>
        public Dictionary<long, List<LoggedOnUserInfo>> GetOnlineUsersByIds(Context ctx, List<long> userIds)
        {
            // The result groups entries by user id, since one user can have several
            // LoggedOnUserInfo records.
            return ExecuteService<Dictionary<long, List<LoggedOnUserInfo>>>("GetOnlineUsersByIds", ctx, userIds);
        }
        
        /// <summary>
        /// 用于老的查询登陆用户的接口
        /// </summary>
        /// <param name="mgtCtx"></param>
        /// <returns></returns>
        public List<LoggedOnUserInfo> GetAllOnlineUsers(Context mgtCtx)
        {
            return ExecuteService<List<LoggedOnUserInfo>>("GetAllOnlineUsers", mgtCtx);
        }
        /// <summary>
        /// 根据条件查询在线用户
        /// </summary>
        /// <param name="queryPara"></param>
        /// <returns></returns>
        public List<LoggedOnUserInfo> GetLoggedOnUsersByQueryPara(LoggedOnUserQueryPara queryPara)
        {
            // Takes no context; all filtering criteria travel inside queryPara.
            return ExecuteService<List<LoggedOnUserInfo>>("GetLoggedOnUsersByQueryPara", queryPara);
        }

        /// <summary>
        /// 返回好友在线信息，key为userId, value为LoggedOnUserInfo列表
        /// </summary>
        /// <param name="queryPara"></param>
        /// <returns></returns>
        public Dictionary<long, List<LoggedOnUserInfo>> GetLoggedOnUserListByQueryPara(LoggedOnUserQueryPara queryPara)
        {
            // Returns the same shape as GetOnlineUsersByIds, but selected by query parameters and
            // with no context argument.
            return ExecuteService<Dictionary<long, List<LoggedOnUserInfo>>>("GetLoggedOnUserListByQueryPara", queryPara);
        }
    }
}
