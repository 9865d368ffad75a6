/*
 * Reads, writes and clears cached reminder rule parameters for one user through the message
 * parameter service. Each call opens a service, forwards the user id and parameter name, and
 * closes the service in a finally block. Parameter values travel as strings in both directions.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts.MessageCenter;

namespace Kingdee.BOS.ServiceHelper.MessageCenter
{
    public class MessageParameterServiceHelper
    {
        #region GetParameter 获取指定的消息提醒规则参数值
        /// <summary>
        /// 获取指定的消息提醒规则参数值
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <param name="parameterName"></param>
        /// <returns></returns>
        public static string GetParameter(Context ctx, long userId, string parameterName)
        {
            IMessageParameterService service = ServiceFactory.GetService<IMessageParameterService>(ctx);
            try
            {
                // The stored value comes back as a string, and any conversion to another type is
                // left to the caller.
                return service.GetParameter(ctx, userId, parameterName);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        #region SetParameter 设置指定的消息提醒规则参数值
        /// <summary>
        /// 设置指定的消息提醒规则参数值
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <param name="parameterName"></param>
        /// <param name="parameterValue"></param>
        /// <returns></returns>
        public static ResultInfo SetParameter(Context ctx, long userId, string parameterName, string parameterValue)
        {
            IMessageParameterService service = ServiceFactory.GetService<IMessageParameterService>(ctx);
            try
            {
                // The value is passed as a string exactly as given. The ResultInfo from the
                // service is the only result the caller receives.
                return service.SetParameter(ctx, userId, parameterName, parameterValue);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        #region ClearParameterCache 清除指定用户的消息提醒设置缓存
        /// <summary>
        /// 清除指定用户的消息提醒设置缓存
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <param name="parameterName"></param>
        public static void ClearParameterCache(Context ctx, long userId, string parameterName)
        {
            IMessageParameterService service = ServiceFactory.GetService<IMessageParameterService>(ctx);
            try
            {
                // This takes the same user id and parameter name as GetParameter and SetParameter.
                // Nothing is returned, so the caller gets no result value.
                service.ClearParameterCache(ctx, userId, parameterName);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion
    }
}
