/*
 * Exposes static entry points for linking platform users to XunTong accounts (OpenIDs, bound phone
 * numbers, UserMapInfo records), importing users, reading departments, flags and configuration,
 * and logging import history. Every method follows one pattern: it obtains an IUserXunTongService
 * for the given Context from ServiceFactory, forwards its arguments unchanged, and hands back
 * whatever the service returns. The service is closed in a finally block, so it is released
 * whether the call returns or throws, and any exception still reaches the caller. The class has no
 * fields, and each call acquires and closes its own service, so callers need no setup or call
 * order.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.BusinessEntity.VelvaLia;
using Kingdee.BOS.BusinessEntity.UserManager;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// 云之家用户同步Helper
    /// </summary>
    public class UserXunTongServiceHelper
    {
        /// <summary>
        /// 批量根据云之家用户ID获取用户ID
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="openIds">openid</param>
        /// <returns></returns>
        public static List<Int32> GetXunTongUser(Context ctx, List<string> openIds)
        {
            // The service is requested before the try, so if GetService itself throws, the finally
            // never runs; CloseService is paired only with a service that was actually obtained.
            IUserXunTongService service = ServiceFactory.GetService<IUserXunTongService>(ctx);

            try
            {
                // The list is returned straight from the service, but the finally still runs
                // first, so CloseService completes before the caller receives the result.
                return service.GetXunTongUser(ctx, openIds);
            }
            finally
            {
                ServiceFactory.CloseService(service); // finally确保service方法被调用
            }

        }

        /// <summary>
        /// 获取用户对应云之家Id
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userID">用户ID</param> 
        /// <returns></returns>
        public static String GetXunTongOpenID(Context ctx, int userID)
        {
            // This is the single-user form of the OpenID lookup: the int ID goes to the service as
            // given, and the string it yields is returned directly.
            IUserXunTongService service = ServiceFactory.GetService<IUserXunTongService>(ctx);

            try
            {
                return service.GetXunTongOpenID(ctx, userID);
            }
            finally
            {
                ServiceFactory.CloseService(service); // finally确保service方法被调用
            }
        }

        /// <summary>
        /// 批量获取用户对应云之家Id
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userIds">用户ID</param> 
        /// <returns></returns>
        public static List<String> GetXunTongOpenIds(Context ctx, List<string> userIds)
        {
            // The user IDs arrive as strings, while GetXunTongUser returns Int32 IDs, so a caller
            // chaining the two must convert between them.
            IUserXunTongService service = ServiceFactory.GetService<IUserXunTongService>(ctx);

            try
            {
                return service.GetXunTongOpenIds(ctx, userIds);
            }
            finally
            {
                ServiceFactory.CloseService(service); // finally确保service方法被调用
            }
        }


        /// <summary>
        /// 根据电话号码获取用户OpenId
        /// </summary>
        /// <param name="ctx"></param>
        ///<param name="phone">账号绑定手机号</param> 
        /// <returns></returns>
        public static string GetOpenId(Context ctx, string phone)
        {
            // The lookup is keyed by the phone number bound to the account, and this helper
            // forwards that string without trimming or validating it.
            IUserXunTongService service = ServiceFactory.GetService<IUserXunTongService>(ctx);

            try
            {
                return service.GetOpenId(ctx, phone);
            }
            finally
            {
                ServiceFactory.CloseService(service); // finally确保service方法被调用
            }
        }

        /// <summary>
        /// 更新云之家账户号码对应的云之家OpenID
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="openIDAndPhoneList"> <电话，云之家OpenID></param> 
        public static void UpdateXunTongUserMap(Context ctx, Dictionary<string, String> openIDAndPhoneList)
        {
            // This overload takes a Dictionary, whose key is the phone and whose value is the
            // OpenID according to the parameter documentation; the dictionary reaches the service
            // exactly as passed.
            IUserXunTongService service = ServiceFactory.GetService<IUserXunTongService>(ctx);

            try
            {
                service.UpdateXunTongUserMap(ctx, openIDAndPhoneList);
            }
            finally
            {
                ServiceFactory.CloseService(service); // finally确保service方法被调用
            }
        }

        /// <summary>
        /// 更新云之家账户号码对应的个人手机号
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="UserMapInfoList">UserMapInfo列表</param> 
        public static void UpdateXunTongUserMap(Context ctx, List<UserMapInfo> UserMapInfoList)
        {
            // This overload takes UserMapInfo records, and C# chooses between the two
            // UpdateXunTongUserMap methods by the static type of the second argument, so a bare
            // null literal there will not compile without a cast.
            IUserXunTongService service = ServiceFactory.GetService<IUserXunTongService>(ctx);

            try
            {
                service.UpdateXunTongUserMap(ctx, UserMapInfoList);
            }
            finally
            {
                ServiceFactory.CloseService(service); // finally确保service方法被调用
            }
        }


        /// <summary>
        /// 删除云之家账户号码对应的用户映射
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="UserMapInfoList">UserMapInfo列表</param> 
        public static void DeleteXunTongUserMap(Context ctx, List<UserMapInfo> UserMapInfoList)
        {
            // Only the mappings in the supplied list are passed for deletion; the parameterless
            // overload below gives the service no list at all.
            IUserXunTongService service = ServiceFactory.GetService<IUserXunTongService>(ctx);

            try
            {
                service.DeleteXunTongUserMap(ctx, UserMapInfoList);
            }
            finally
            {
                ServiceFactory.CloseService(service); // finally确保service方法被调用
            }
        }

        /// <summary>
        /// 删除已经解绑用户电话号码对应的用户映射
        /// </summary>
        public static void DeleteXunTongUserMap(Context ctx)
        {
            // No filter is passed, so which mappings are removed is decided entirely by the
            // service for this Context.
            IUserXunTongService service = ServiceFactory.GetService<IUserXunTongService>(ctx);

            try
            {
                service.DeleteXunTongUserMap(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service); // finally确保service方法被调用
            }
        }

        /// <summary>
        /// 获取云之家账户号码对应的云之家OpenID
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userids">userID列表</param> 
        [Obsolete("接口UserId类型不正确，需要使用Long型 使用接口GetUserMapByLongUserId")]
        public static List<UserMapInfo> GetUserMapByUserId(Context ctx, List<Int32> userids)
        {
            // The Obsolete attribute has no error flag, so callers still compile but get a warning
            // that points them to GetUserMapByLongUserId; the two helpers forward to separate
            // service methods.
            IUserXunTongService service = ServiceFactory.GetService<IUserXunTongService>(ctx);

            try
            {
                return service.GetUserMapByUserId(ctx, userids);
            }
            finally
            {
                ServiceFactory.CloseService(service); // finally确保service方法被调用
            }
        }
        /// <summary>
        /// 获取云之家账户号码对应的云之家OpenID
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userids">userID列表</param> 
        /// <returns></returns>
        public static List<UserMapInfo> GetUserMapByLongUserId(Context ctx, List<long> userids)
        {
            // This performs the same lookup keyed by long IDs. A caller moving off the obsolete
            // method can widen each Int32 without loss; for example, 1001 becomes 1001L.
            IUserXunTongService service = ServiceFactory.GetService<IUserXunTongService>(ctx);
            try
            {
                return service.GetUserMapByLongUserId(ctx, userids);
            }
            finally
            {
                ServiceFactory.CloseService(service); // finally确保service方法被调用
            }
        }

        /// <summary>
        /// 云之家导入人员后，添加导入历史日志
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userIds">导入成功的用户列表</param>
        public static void AddImportHistory(Context ctx, List<Int32> userIds)
        {
            // The ID list is forwarded as given, and this helper applies no filtering.
            IUserXunTongService service = ServiceFactory.GetService<IUserXunTongService>(ctx);

            try
            {
                service.AddImportHistory(ctx, userIds);
            }
            finally
            {
                ServiceFactory.CloseService(service); // finally确保service方法被调用
            }
        }

        
        /// <summary>
        /// 根据部门查询下级人员（滚动加载）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="deptID"></param>
        /// <param name="currentCount">当前查询已经查询了的行数</param>
        /// <param name="queryCount">要查询多少行</param>
        /// <returns></returns>
        public static DynamicObjectCollection GetMoreXTUserByDeptId(Context ctx, string deptID, int currentCount, int queryCount)
        {
            // Paging is offset-based: currentCount is the number of rows the caller already holds,
            // and queryCount is the size of the next batch. For example, after showing 40 rows, a
            // request for 20 more passes 40 and 20. Both values reach the service unchanged.
            IUserXunTongService service = ServiceFactory.GetService<IUserXunTongService>(ctx);

            try
            {
                return service.GetMoreXTUserByDeptId(ctx, deptID, currentCount, queryCount);
            }
            finally
            {
                ServiceFactory.CloseService(service); // finally确保service方法被调用
            }
        }

        /// <summary>
        /// 取得需要同步审批模板的部门列表（部门，人员）
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static DynamicObjectCollection GetXTDeptList(Context ctx)
        {
            // This takes only the Context, so the choice of departments comes from the service,
            // not from the caller.
            IUserXunTongService service = ServiceFactory.GetService<IUserXunTongService>(ctx);

            try
            {
                // The DynamicObjectCollection produced by the service is returned to the caller
                // without being reshaped here.
                return service.GetXTDeptList(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service); // finally确保service方法被调用
            }
        }

        
        /// <summary>
        /// 根据ids查询云之家用户
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userids"></param>
        /// <returns></returns>
        public static DynamicObjectCollection GetXTUserListByUserIDs(Context ctx, List<Int32> userids)
        {
            // This query is keyed by Int32 user IDs, like GetXunTongUser's results, so those
            // results can be passed straight in.
            IUserXunTongService service = ServiceFactory.GetService<IUserXunTongService>(ctx);
            try
            {
                return service.GetXTUserListByUserIDs(ctx, userids);
            }
            finally
            {
                ServiceFactory.CloseService(service); // finally确保service方法被调用
            }
        }


        /// <summary>
        /// 给人员发送会议邀请通知
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="deptIds"></param>
        /// <param name="userids"></param>
        /// <param name="meetingSender"></param>
        /// <param name="meetingMsg"></param>
        /// <returns></returns>
        public bool SendMeetingToXTUser(Context ctx, string deptIds, string userids, string meetingSender, string meetingMsg)
        {
            // deptIds and userids are single strings, not lists, and this helper does not split
            // them. The bool the service returns is passed back directly.
            IUserXunTongService service = ServiceFactory.GetService<IUserXunTongService>(ctx);
            try
            {
                return service.SendMeetingToXTUser(ctx, deptIds, userids, meetingSender, meetingMsg);
            }
            finally
            {
                ServiceFactory.CloseService(service); // finally确保service方法被调用
            }
        }

        public static bool IsSyncUserAmount(Context ctx)
        {
            // This flag and the one below each acquire and close their own service, so a caller
            // that reads both causes two separate GetService and CloseService pairs.
            IUserXunTongService service = ServiceFactory.GetService<IUserXunTongService>(ctx);
            try
            {
                return service.IsSyncUserAmount(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service); // finally确保service方法被调用
            }
        }

        public static bool IsAddNewRegUser(Context ctx)
        {
            IUserXunTongService service = ServiceFactory.GetService<IUserXunTongService>(ctx);
            try
            {
                return service.IsAddNewRegUser(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service); // finally确保service方法被调用
            }
        }

        /// <summary>
        /// The VelvaLiaUserConfig comes from the service for this Context and is returned without
        /// changes.
        /// </summary>
        public static VelvaLiaUserConfig GetXunTongUserConfig(Context ctx)
        {
            IUserXunTongService service = ServiceFactory.GetService<IUserXunTongService>(ctx);
            try
            {
                return service.GetXunTongUserConfig(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service); // finally确保service方法被调用
            }
        }

        /// <summary>
        /// The result is a UserOptionConfig from the UserManager namespace, forwarded from the
        /// service as received.
        /// </summary>
        public static UserOptionConfig GetUserOperationConfig(Context ctx)
        {
            IUserXunTongService service = ServiceFactory.GetService<IUserXunTongService>(ctx);
            try
            {
                return service.GetUserOperationConfig(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service); // finally确保service方法被调用
            }
        }

        /// <summary>
        /// IsNew defaults to false, so ImportUsers(ctx, ids) forwards false. C# compiles an
        /// optional value into each call site, so a changed default reaches a caller only when that
        /// caller is recompiled.
        /// </summary>
        public static XunTongUserResult ImportUsers(Context ctx, long[] userIds, bool IsNew = false)
        {
            IUserXunTongService service = ServiceFactory.GetService<IUserXunTongService>(ctx);
            try
            {
                return service.ImportUsers(ctx, userIds, IsNew);
            }
            finally
            {
                ServiceFactory.CloseService(service); // finally确保service方法被调用
            }
        }

        /// <summary>
        /// History rows are fetched by string log IDs. Like every method here, CloseService runs in
        /// the finally, even though this one carries no inline note.
        /// </summary>
        public static DynamicObjectCollection GetVelvaLiaHistoryDatasByIds(Context ctx, List<string> logIds)
        {
            IUserXunTongService service = ServiceFactory.GetService<IUserXunTongService>(ctx);
            try
            {
                return service.GetVelvaLiaHistoryDatasByIds(ctx, logIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
