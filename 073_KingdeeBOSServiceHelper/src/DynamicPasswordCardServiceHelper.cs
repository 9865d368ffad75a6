/*
 * Changes the dynamic password card bound to a user and reads a user's binding, each through an
 * IDynamicPasswordCardService proxy that is closed in finally.
 */
using Kingdee.BOS;
using Kingdee.BOS.Authentication.DC;
using Kingdee.BOS.Contracts;

namespace Kingdee.BOS.ServiceHelper
{
    public class DynamicPasswordCardServiceHelper
    {
        /// <summary>
        /// 修改用户的动态口令
        /// </summary>
        public static void UpdateUserDynamicPassword(Context ctx,int userId, int dynamicPasswordCardId)
        {
            // userId and dynamicPasswordCardId are forwarded unchanged. Any exception is rethrown
            // by the catch block, and finally then closes the proxy as the exception leaves.
            IDynamicPasswordCardService service = ServiceFactory.GetService<IDynamicPasswordCardService>(ctx);
            try {
                service.UpdateUserDynamicPassword(ctx,userId, dynamicPasswordCardId);
            }
            catch (System.Exception ex) {
                throw ex;
            }
            finally {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 根据用户ID获取其绑定的动态口令信息
        /// </summary>
        public static DynamicPasswordInfo GetDynamicPasswordInfoByUserId(Context ctx,int userId)
        {
            // Has no catch block; exceptions pass straight through, and finally still closes the
            // proxy.
            IDynamicPasswordCardService service = ServiceFactory.GetService<IDynamicPasswordCardService>(ctx);
            try {
                return service.GetDynamicPasswordInfoByUserId(ctx,userId);
            }
            finally {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
