/*
 * Sends enterprise WeChat messages, and checks for a default agent, through IQYWeiXinService. Each
 * static method gets a service for the context, makes one call, and closes the service in a
 * finally block. Caught exceptions are thrown again, so failures still reach the caller, and the
 * service is closed before they do.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Messages;

namespace Kingdee.BOS.ServiceHelper.Messages
{
    /// <summary>
    /// 企业微信服务
    /// </summary>
    public class QYWeiXinServiceHelper
    {
        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="message">消息内容</param>
        /// <param name="users">用户名</param>
        /// <param name="AppID">企业Id</param>
        /// <param name="AgentID">应用Id</param>
        public static void SendMessage(Context ctx, string message, List<string> users, string AppID, int AgentID)
        {
            // The message, users, AppID and AgentID are forwarded unchanged; note that AgentID is
            // an int while AppID is a string.
            IQYWeiXinService service = ServiceFactory.GetService<IQYWeiXinService>(ctx);
            try
            {
                service.SendMessage(ctx, message, users, AppID, AgentID);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 发送带Url的无图消息
        /// </summary>
        /// <param name="title">发送消息标题</param>
        /// <param name="message">消息内容</param>
        /// <param name="url">图文链接地址</param>
        /// <param name="picurl">图片地址</param>
        /// <param name="users">用户集合</param>
        /// <param name="AppID">企业Id</param>
        /// <param name="AgentID">应用Id</param>
        public static void SendMessageNews(Context ctx, string title,string message, string url, string picurl, List<string> users, string AppID, int AgentID)
        {
            // Title, message, url, picurl and the user list go to the service in that order; this
            // helper adds no checks on any of them.
            IQYWeiXinService service = ServiceFactory.GetService<IQYWeiXinService>(ctx);
            try
            {
                service.SendMessageNews(ctx, title,message, url, picurl, users, AppID, AgentID);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 是否已经创建应用
        /// </summary>
        public static bool HasDefaultAgent(Context ctx)
        {
            // false is only a starting value. Any exception leaves the method before the return,
            // so a false result always comes from a successful service call, never from a failure.
            bool result = false;
            IQYWeiXinService service = ServiceFactory.GetService<IQYWeiXinService>(ctx);
            try
            {
                result=service.HasDefaultAgent(ctx);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            return result;
        }
    }
}
