/*
 * Fetches the field-permission roles held by one user. A static call opens an
 * IFieldPermissionService bound to the caller's context, forwards the context and user id, and
 * closes the service in finally. The service is therefore released whether the call returns or
 * throws.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Contracts.Permission;
using System;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;

namespace Kingdee.BOS.ServiceHelper.Permission
{
    /// <summary>
    ///	权限服务帮助类
    /// </summary>
    public class FieldPermissionServiceHelper
    {
        #region  用户端
        /// <summary>
        ///		获取用户拥有的字段权限角色
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userId">用户Id</param>
        /// <returns>动态对象集合</returns>
        public static DynamicObjectCollection GetUserFiledRoles(Context ctx, long userId)
        {
            var svc = ServiceFactory.GetService<IFieldPermissionService>(ctx);
            try{
                return svc.GetUserFiledRoles(ctx, userId);
        
            }catch(Exception e){
                throw e;
            }finally{
                ServiceFactory.CloseService(svc);
            }
        }
        #endregion
    }
}
