using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Messages;
using Kingdee.BOS.BusinessEntity.VelvaLia;
using System;
using Kingdee.BOS.Msg;
using System.Collections.Generic;

namespace Kingdee.BOS.ServiceHelper.Messages
{
    /// <summary>
    /// Wrapper over IXunTongService. Static and instance methods are mixed here: the
    /// SendPlainTextMessage, SendSingleMessage, ChangeMsgStatus, log and light-app methods are
    /// instance members, so callers need an XunTongServiceHelper object for them. Every method
    /// closes the service in finally.
    /// </summary>
    public class XunTongServiceHelper
    {
        /// <summary>
        /// 发送文本消息
        /// 
        ///odoType	string	是	待办类型，类型不需提前维护
        /// sourceitemid	string	否	来源ID，不同待办不能相同
        /// sourcetype	string	否	来源类型：根据类型来进行操作
        /// content	string	是	待办事项名称
        /// url	string	是	跳转到第三方外网的url
        /// mUrl	string	是	跳转到第三方的手机url
        /// pcUrl	string	是	跳转到第三方的pc内网url
        /// createtime	string	是	创建时间
        /// deadline	string	是	待办截至时间
        /// openidList	array	是	所有接收人的openid，注：转化为用户时，运营中心要求是一个租户下唯一
        /// pubAcctCode	string	是	关联公众号标识
        /// messageid	string	否	消息id，消息幂等性字段
        /// </summary>
        /// <param name="message"></param>
        public static XTSendResult SendMessage(Context ctx, XunTongMessage message)
        {
            // The service is acquired before the try block, so a failure in GetService skips the
            // close.
            IXunTongService service = ServiceFactory.GetService<IXunTongService>(ctx);
            try
            {
                // The message carries its own recipients and public account code. This overload
                // adds no appId.
                return service.SendMessage(ctx, message);
            }
            catch (Exception e)
            {
                // The catch block only rethrows. The finally block still closes the service on
                // every exit path.
                throw e;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 发送文本消息
        /// 
        /// </summary>
        /// <param name="message"></param>
        /// <param name="appId">应用ID，2018年10月后应用管理模式升级，对与从 2018年10月以后租通云通过应用中心创建的不同应用，需要填写
        /// 1）当租户内付费应用时，其值为各应用的编码，如 AcWorkflow ...;
        /// 2）当为内部应用（即字段型应用）时，值只能选择为ApCustomizationFieldFunction，ApCustomizationFieldPage</param>
        public static XTSendResult SendMessage(Context ctx, XunTongMessage message, string appId)
        {
            IXunTongService service = ServiceFactory.GetService<IXunTongService>(ctx);
            try
            {
                // appId is forwarded as given. The doc comment above describes which values the
                // receiving side expects.
                return service.SendMessage(ctx, message, appId);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 已过时，请使用SendMessage(Context ctx, XunTongMessage message)。
        /// 发送文本消息
        /// 
        /// </summary>
        /// <param name="message">消息内容</param>
        /// <param name="users">接收用户Code列表</param>
        [Obsolete("该接口废弃，请使用 XTSendResult SendMessage(Context ctx, XunTongMessage message);方法")]
        public static void SendMessage(Context ctx, XunTongMessage message, List<string> users)
        {
            IXunTongService service = ServiceFactory.GetService<IXunTongService>(ctx);
            try
            {
                // Obsolete overload. Recipients are passed as a separate list of user codes
                // instead of inside the message, and nothing is returned to the caller.
                service.SendMessage(ctx, message, users);
            }
            catch (Exception e)
            {
                throw e;
            }           
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 已过时，请使用SendMessage(Context ctx, XunTongMessage message)。
        /// 发送文本消息
        /// </summary>
        /// <param name="message">消息内容</param>
        /// <param name="users">接收用户Code列表</param>
        /// <param name="pubAcctCode">关联公众号标识</param>
        [Obsolete("该接口废弃，请使用 XTSendResult SendMessage(Context ctx, XunTongMessage message);方法")]
        public static void SendMessage(Context ctx, XunTongMessage message, List<string> users, string pubAcctCode, string pubAcctKey="")
        {
            IXunTongService service = ServiceFactory.GetService<IXunTongService>(ctx);
            try
            {
                // Obsolete overload. pubAcctKey defaults to an empty string, and a fixed false is
                // always passed as the last service argument.
                service.SendMessage(ctx, message, users, pubAcctCode, pubAcctKey, false);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 异步发送文本消息
        /// 
        /// </summary>
        /// <param name="msg">消息内容</param>
        /// <param name="appId">应用ID</param>
        public static XTSendResult AnsySendPlainTextMessage(Context ctx, XTPlainTextMessage msg, string appId)
        {
            IXunTongService service = ServiceFactory.GetService<IXunTongService>(ctx);
            try
            {
                // Asynchronous send with an appId. The returned XTSendResult is what the caller
                // keeps to trace the send.
                return service.AnsySendPlainTextMessage(ctx, msg, appId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static XTSendResult AnsySendPlainTextMessage(Context ctx, XTPlainTextMessage msg)
        {
            IXunTongService service = ServiceFactory.GetService<IXunTongService>(ctx);
            try
            {
                // Same asynchronous plain-text send without an appId argument.
                return service.AnsySendPlainTextMessage(ctx, msg);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 异步发送简单文本消息
        /// </summary>
        /// <param name="msg">消息内容</param>
        public static XTSendResult AnsySendSimpleTextMessage(Context ctx, XTPlainTextMessage msg)
        {
            IXunTongService service = ServiceFactory.GetService<IXunTongService>(ctx);
            try
            {
                // Simple-text variant. It takes the same XTPlainTextMessage type as the plain-text
                // sends but calls a different service method.
                return service.AnsySendSimpleTextMessage(ctx, msg);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 异步发送单条消息
        /// 
        /// </summary>
        /// <param name="msg">消息内容</param>
        /// <param name="appId">应用ID</param>
        public static XTSendResult AnsySendSingleMessage(Context ctx, XTSingleTextMessage msg, string appId)
        {
            IXunTongService service = ServiceFactory.GetService<IXunTongService>(ctx);
            try
            {
                // Asynchronous single-message send with an appId.
                return service.AnsySendSingleMessage(ctx, msg, appId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static XTSendResult AnsySendSingleMessage(Context ctx, XTSingleTextMessage msg)
        {
            IXunTongService service = ServiceFactory.GetService<IXunTongService>(ctx);
            try
            {
                // Same asynchronous single-message send without an appId.
                return service.AnsySendSingleMessage(ctx, msg);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 发送富文本
        /// 
        /// odoType	string	是	待办类型，类型不需提前维护
        /// sourceitemid	string	否	来源ID，不同待办不能相同
        /// sourcetype	string	否	来源类型：根据类型来进行操作
        /// url	string	是	跳转到第三方外网的url
        /// pcUrl	string	是	跳转到第三方的pc内网url
        /// pcUrlToo	string	是	电脑客户端独有地址
        /// mUrl	string	是	跳转到第三方的手机url
        /// mUrlToo	string	是	手机客户端独有地址
        /// createTime	string	是	创建时间
        /// sourceType	string	是	来源类型，一级类型：业务系统标识；二级类型：怎么种类型的待办，如 目前业务测通是 合同审批，或是审批+类型
        /// sourceItemId	string	是	来源ID，不同待办不能相同
        /// openIdList	array	是	所有接收人的openid，注：转化为用户时，运营中心要求是一个租户下唯一
        /// messageContent	string	是	待办事项名称
        /// pubAcctCode	string	是	关联公众号标识
        /// messageId	string	N	必填(若消息接口提供方要求必填，请按要求上送)
        /// expired	string	N	非必选，todo截止时间
        /// phoneNum	string	否	消息接收人手机号，如不为空，接收人为此手机对应的用户，openidList为备用字段
        /// pluginType	string	e.ap.todo.base	固定为e.ap.todo.base
        /// appCode	string	应用appId	消息接机构拿到此内容后，key字段中拼接此动态内容去获取openan.json文件，获取文件是个百灵接口，可直接使用HttpUtil工具或是该标准接口；sdk已经落地；
        /// todoType:01任务事项；02审批事项01会议事项为通用业类型不需设计维护项，可填写任意名称
        /// </summary>
        /// <param name="message"></param>
        /// <returns>返回发送结果XTSendResult 的TraceId</returns>
        public static XTSendResult AnsySendMessage(Context ctx, XunTongMessage message, string appId)
        {
            IXunTongService service = ServiceFactory.GetService<IXunTongService>(ctx);
            try
            {
                // Asynchronous rich-text send. Per the doc comment, the result carries a TraceId
                // rather than a final delivery outcome.
                return service.AnsySendMessage(ctx, message, appId);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 发送富文本
        ///  odoType	string	是	待办类型，类型不需提前维护
        /// sourceitemid	string	否	来源ID，不同待办不能相同
        /// sourcetype	string	否	来源类型：根据类型来进行操作
        /// url	string	是	跳转到第三方外网的url
        /// pcUrl	string	是	跳转到第三方的pc内网url
        /// pcUrlToo	string	是	电脑客户端独有地址
        /// mUrl	string	是	跳转到第三方的手机url
        /// mUrlToo	string	是	手机客户端独有地址
        /// createTime	string	是	创建时间
        /// sourceType	string	是	来源类型，一级类型：业务系统标识；二级类型：怎么种类型的待办，如 目前业务测通是 合同审批，或是审批+类型
        /// sourceItemId	string	是	来源ID，不同待办不能相同
        /// openIdList	array	是	所有接收人的openid，注：转化为用户时，运营中心要求是一个租户下唯一
        /// messageContent	string	是	待办事项名称
        /// pubAcctCode	string	是	关联公众号标识
        /// messageId	string	N	必填(若消息接口提供方要求必填，请按要求上送)
        /// expired	string	N	非必选，todo截止时间
        /// phoneNum	string	否	消息接收人手机号，如不为空，接收人为此手机对应的用户，openidList为备用字段
        /// pluginType	string	e.ap.todo.base	固定为e.ap.todo.base
        /// appCode	string	应用appId	消息接机构拿到此内容后，key字段中拼接此动态内容去获取openan.json文件，获取文件是个百灵接口，可直接使用HttpUtil工具或是该标准接口；sdk已经落地；
        /// todoType:01任务事项；02审批事项01会议事项为通用业类型不需设计维护项，可填写任意名称
        /// </summary>
        /// <param name="message"></param>
        /// <returns>返回发送结果XTSendResult 的TraceId</returns>
        public static XTSendResult AnsySendMessage(Context ctx, XunTongMessage message)
        {
            IXunTongService service = ServiceFactory.GetService<IXunTongService>(ctx);
            try
            {
                // Same as the overload above without an appId. Its catch and finally behave the
                // same way.
                return service.AnsySendMessage(ctx, message);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 推送侧边待办
        ///
        /// odoType	string	是	待办类型，类型不需提前维护
        /// sourceitemid	string	否	来源ID，不同待办不能相同
        /// sourcetype	string	否	来源类型：根据类型来进行操作
        /// url	string	是	跳转到第三方外网的url
        /// pcUrl	string	是	跳转到第三方的pc内网url
        /// pcUrlToo	string	是	电脑客户端独有地址
        /// mUrl	string	是	跳转到第三方的手机url
        /// mUrlToo	string	是	手机客户端独有地址
        /// createTime	string	是	创建时间
        /// openIdList	array	是	所有接收人的openid，注：转化为用户时，运营中心要求是一个租户下唯一
        /// messageContent	string	是	待办事项名称
        /// pubAcctCode	string	是	关联公众号标识
        /// messageId	string	N	必填(若消息接口提供方要求必填，请按要求上送)
        /// expired	string	N	非必选，todo截止时间
        /// phoneNum	string	否	消息接收人手机号，如不为空，接收人为此手机对应的用户，openidList为备用字段
        /// pluginType	string	e.ap.todo.base	固定为e.ap.todo.base
        /// appCode	string	应用appId	消息接机构拿到此内容后，key字段中拼接此动态内容去获取openan.json文件，获取文件是个百灵接口，可直接使用HttpUtil工具或是该标准接口；sdk已经落地；
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="message"></param>
        /// <returns>返回发送结果XTSendResult 的TraceId</returns>
        public static XTSendResult AnsyPushToDoMessage(Context ctx, XunTongMessage message)
        {
            IXunTongService service = ServiceFactory.GetService<IXunTongService>(ctx);
            try
            {
                // Pushes a side to-do item. The message fields follow the field table in the doc
                // comment.
                return service.AnsyPushToDoMessage(ctx, message);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 消息状态校验
        /// </summary>
        /// <param name="ctx">上下文信息</param>
        /// <param name="token">访问令牌</param>
        /// <param name="sourcetype">来源业务对象</param>
        /// <param name="sourceitemid">来源单据id</param>
        /// <param name="openid">openid(选填，优先)</param>
        /// <returns>校验结果：（0：已删除/已失效，待办/代阅为删除或是已办/已阅；1：正常，待办/代阅未删除</returns>
        public static ReportResult<string> CheckMsgStatus(Context ctx, string token, string sourcetype, string sourceitemid, string openid)
        {
            var service = ServiceFactory.GetService<IXunTongService>(ctx);
            try
            {
                // Per the doc comment, openid is optional and takes priority when given. A result
                // of 0 means deleted or invalid, and 1 means normal.
                return service.CheckMsgStatus(ctx, token, sourcetype, sourceitemid, openid);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 已过时，请使用XTPlainTextMessage Envelope.Content 发送文本消息
        /// </summary>
        /// <param name="message"></param>
        /// <param name="users"></param>
        /// <param name="url"></param>
        [Obsolete("该方法即将废弃，请使用SendPlainTextMessage(Context ctx, XTPlainTextMessage msg)方法")]
        public void SendPlainTextMessage(Context ctx,
                                  string message,
                                  List<string> users,
                                  string pubAcctCode,
                                  string url = "",
                                  string pubAcctKey = "")
        {
            var service = ServiceFactory.GetService<IXunTongService>(ctx);
            try
            {
                // Obsolete instance overload. url and pubAcctKey default to empty strings, and a
                // fixed false is always passed as the last argument.
                service.SendPlainTextMessage(ctx, message, users, pubAcctCode, url, pubAcctKey, false);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 已过时，请使用XTSingleTextMessage Envelope.Content 发送单条消息
        /// </summary>
        /// <param name="title"></param>
        /// <param name="message"></param>
        /// <param name="datetime"></param>
        /// <param name="users"></param>
        /// <param name="url"></param>
        /// <param name="zipHtml"></param>
        [Obsolete("该方法即将废弃，请使用SendSingleMessage(Context ctx, XTSingleTextMessage msg)方法")]
        public void SendSingleMessage(Context ctx,
                               string title,
                               string message,
                               string datetime,
                               List<string> users,
                               string pubAcctCode,
                               string url = "",
                               string zipHtml = "",
                               string pubAcctKey = "")
        {
            var service = ServiceFactory.GetService<IXunTongService>(ctx);
            try
            {
                // Obsolete instance overload. datetime is passed as a string unchanged, and a
                // fixed false is always passed as the last argument.
                service.SendSingleMessage(ctx, title, message, datetime, users, pubAcctCode, url, zipHtml, pubAcctKey, false);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 发送文本消息
        /// 
        /// odoType	string	是	待办类型，类型不需提前维护
        /// sourceitemid	string	否	来源ID，不同待办不能相同
        /// sourcetype	string	否	来源类型：根据类型来进行操作
        /// url	string	是	跳转到第三方外网的url
        /// pcUrl	string	是	跳转到第三方的pc内网url
        /// pcUrlToo	string	是	电脑客户端独有地址
        /// mUrl	string	是	跳转到第三方的手机url
        /// mUrlToo	string	是	手机客户端独有地址
        /// createTime	string	是	创建时间
        /// openIdList	array	是	所有接收人的openid，注：转化为用户时，运营中心要求是一个租户下唯一
        /// messageContent	string	是	待办事项名称
        /// pubAcctCode	string	是	关联公众号标识
        /// messageId	string	N	必填(若消息接口提供方要求必填，请按要求上送)
        /// expired	string	N	非必选，todo截止时间
        /// phoneNum	string	否	消息接收人手机号，如不为空，接收人为此手机对应的用户，openidList为备用字段
        /// pluginType	string	e.ap.todo.base	固定为e.ap.todo.base
        /// appCode	string	应用appId	消息接机构拿到此内容后，key字段中拼接此动态内容去获取openan.json文件，获取文件是个百灵接口，可直接使用HttpUtil工具或是该标准接口；sdk已经落地；
        /// todoType:01任务事项；02审批事项01会议事项为通用业类型不需设计维护项，可填写任意名称
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="msg"></param>
        /// <returns>返回发送结果XTSendResult 的TraceId</returns>
        public XTSendResult SendPlainTextMessage(Context ctx, XTPlainTextMessage msg)
        {
            var service = ServiceFactory.GetService<IXunTongService>(ctx);
            try
            {
                // Non-obsolete plain-text send. Recipients and content travel inside the
                // XTPlainTextMessage.
                return service.SendPlainTextMessage(ctx, msg);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 发送文本消息
        /// 
        /// odoType	string	是	待办类型，类型不需提前维护
        /// sourceitemid	string	否	来源ID，不同待办不能相同
        /// sourcetype	string	否	来源类型：根据类型来进行操作
        /// url	string	是	跳转到第三方外网的url
        /// pcUrl	string	是	跳转到第三方的pc内网url
        /// pcUrlToo	string	是	电脑客户端独有地址
        /// mUrl	string	是	跳转到第三方的手机url
        /// mUrlToo	string	是	手机客户端独有地址
        /// createTime	string	是	创建时间
        /// openIdList	array	是	所有接收人的openid，注：转化为用户时，运营中心要求是一个租户下唯一
        /// messageContent	string	是	待办事项名称
        /// pubAcctCode	string	是	关联公众号标识
        /// messageId	string	N	必填(若消息接口提供方要求必填，请按要求上送)
        /// expired	string	N	非必选，todo截止时间
        /// phoneNum	string	否	消息接收人手机号，如不为空，接收人为此手机对应的用户，openidList为备用字段
        /// pluginType	string	e.ap.todo.base	固定为e.ap.todo.base
        /// appCode	string	应用appId	消息接机构拿到此内容后，key字段中拼接此动态内容去获取openan.json文件，获取文件是个百灵接口，可直接使用HttpUtil工具或是该标准接口；sdk已经落地；
        /// todoType:01任务事项；02审批事项01会议事项为通用业类型不需设计维护项，可填写任意名称
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="msg"></param>
        /// <param name="appId"></param>
        /// <returns>返回发送结果XTSendResult 的TraceId</returns>
        public XTSendResult SendPlainTextMessage(Context ctx, XTPlainTextMessage msg, string appId)
        {
            var service = ServiceFactory.GetService<IXunTongService>(ctx);
            try
            {
                // Same plain-text send with an appId forwarded as given.
                return service.SendPlainTextMessage(ctx, msg, appId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 发送单条消息
        /// 
        /// odoType	string	是	待办类型，类型不需提前维护
        /// sourceitemid	string	否	来源ID，不同待办不能相同
        /// sourcetype	string	否	来源类型：根据类型来进行操作
        /// url	string	是	跳转到第三方外网的url
        /// pcUrl	string	是	跳转到第三方的pc内网url
        /// pcUrlToo	string	是	电脑客户端独有地址
        /// mUrl	string	是	跳转到第三方的手机url
        /// mUrlToo	string	是	手机客户端独有地址
        /// createTime	string	是	创建时间
        /// openIdList	array	是	所有接收人的openid，注：转化为用户时，运营中心要求是一个租户下唯一
        /// messageContent	string	是	待办事项名称
        /// pubAcctCode	string	是	关联公众号标识
        /// messageId	string	N	必填(若消息接口提供方要求必填，请按要求上送)
        /// expired	string	N	非必选，todo截止时间
        /// phoneNum	string	否	消息接收人手机号，如不为空，接收人为此手机对应的用户，openidList为备用字段
        /// pluginType	string	e.ap.todo.base	固定为e.ap.todo.base
        /// appCode	string	应用appId	消息接机构拿到此内容后，key字段中拼接此动态内容去获取openan.json文件，获取文件是个百灵接口，可直接使用HttpUtil工具或是该标准接口；sdk已经落地；
        /// todoType:01任务事项；02审批事项01会议事项为通用业类型不需设计维护项，可填写任意名称
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="msg"></param>
        /// <returns>返回发送结果XTSendResult 的TraceId</returns>
        public XTSendResult SendSingleMessage(Context ctx, XTSingleTextMessage msg)
        {
            var service = ServiceFactory.GetService<IXunTongService>(ctx);
            try
            {
                // Synchronous single-message send. The returned XTSendResult carries the TraceId.
                return service.SendSingleMessage(ctx, msg);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 发送单条消息
        /// 
        /// odoType	string	是	待办类型，类型不需提前维护
        /// sourceitemid	string	否	来源ID，不同待办不能相同
        /// sourcetype	string	否	来源类型：根据类型来进行操作
        /// url	string	是	跳转到第三方外网的url
        /// pcUrl	string	是	跳转到第三方的pc内网url
        /// pcUrlToo	string	是	电脑客户端独有地址
        /// mUrl	string	是	跳转到第三方的手机url
        /// mUrlToo	string	是	手机客户端独有地址
        /// createTime	string	是	创建时间
        /// openIdList	array	是	所有接收人的openid，注：转化为用户时，运营中心要求是一个租户下唯一
        /// messageContent	string	是	待办事项名称
        /// pubAcctCode	string	是	关联公众号标识
        /// messageId	string	N	必填(若消息接口提供方要求必填，请按要求上送)
        /// expired	string	N	非必选，todo截止时间
        /// phoneNum	string	否	消息接收人手机号，如不为空，接收人为此手机对应的用户，openidList为备用字段
        /// pluginType	string	e.ap.todo.base	固定为e.ap.todo.base
        /// appCode	string	应用appId	消息接机构拿到此内容后，key字段中拼接此动态内容去获取openan.json文件，获取文件是个百灵接口，可直接使用HttpUtil工具或是该标准接口；sdk已经落地；
        /// todoType:01任务事项；02审批事项01会议事项为通用业类型不需设计维护项，可填写任意名称
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="msg"></param>
        /// <param name="appId"></param>
        /// <returns>返回发送结果XTSendResult 的TraceId</returns>
        public XTSendResult SendSingleMessage(Context ctx, XTSingleTextMessage msg, string appId)
        {
            var service = ServiceFactory.GetService<IXunTongService>(ctx);
            try
            {
                // Same single-message send with an appId forwarded as given.
                return service.SendSingleMessage(ctx, msg, appId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 消息状态回写
        /// 
        /// sourceType	string	是	类型:来源类型，一级类型：业务系统标识；二级类型：怎么种类型的待办，如 目前业务测通是 合同审批，或是审批+类型
        /// sourceItemId	string	是	ID:来源ID，不同待办不能相同
        /// openId	string	是	用户的openid，注：转化为用户时，运营中心要求是一个租户下唯一
        /// msgType	string	是	消息类型，值为：1代办、20代阅
        /// userStatus	string	是	消息状态，值为：1待处理/未查看、2已完成、30已读、5驳回、50已查看
        /// userStatusDesc	string	否	消息状态说明/描述
        /// pubAcctCode	string	是	关联公众号标识
        /// messageId	string	N	必填(若消息接口提供方要求必填，请按要求上送)
        /// appCode	string	N	必填(若消息接口提供方要求必填，请按要求上送)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public XTSendResult ChangeMsgStatus(Context ctx, TodoStatusMessage msg)
        {
            var service = ServiceFactory.GetService<IXunTongService>(ctx);
            try
            {
                // Writes back a to-do or to-read status. msgType and userStatus use the code
                // values listed in the doc comment.
                return service.ChangeMsgStatus(ctx, msg);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 消息状态回写
        /// 
        /// sourceType	string	是	类型:来源类型，一级类型：业务系统标识；二级类型：怎么种类型的待办，如 目前业务测通是 合同审批，或是审批+类型
        /// sourceItemId	string	是	ID:来源ID，不同待办不能相同
        /// openId	string	是	用户的openid，注：转化为用户时，运营中心要求是一个租户下唯一
        /// msgType	string	是	消息类型，值为：1代办、20代阅
        /// userStatus	string	是	消息状态，值为：1待处理/未查看、2已完成、30已读、5驳回、50已查看
        /// userStatusDesc	string	否	消息状态说明/描述
        /// pubAcctCode	string	是	关联公众号标识
        /// messageId	string	N	必填(若消息接口提供方要求必填，请按要求上送)
        /// appCode	string	N	必填(若消息接口提供方要求必填，请按要求上送)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public XTSendResult ChangeMsgStatus(Context ctx, TodoStatusMessage msg, string appId)
        {
            var service = ServiceFactory.GetService<IXunTongService>(ctx);
            try
            {
                // Same status write-back with an appId forwarded as given.
                return service.ChangeMsgStatus(ctx, msg, appId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 重复发送地址
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="msg"></param>
        public XTSendResult XuntongRepeatSendMessage(Context ctx, ErrorLogMessage msg)
        {
            var service = ServiceFactory.GetService<IXunTongService>(ctx);
            try
            {
                // Resends using a stored ErrorLogMessage, typically an entry taken from
                // GetErrorLogList.
                return service.XuntongRepeatSendMessage(ctx, msg);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 获取推送消息日志
        /// </summary>
        /// <param name="ctx">上下文信息</param>
        /// <param name="logType">推送日志参数</param>
        /// <returns>消息日志信息</returns>
        public List<XTLogMessageInfo> GetXuntongErrorMsg(Context ctx, XTLogMsgParam logType)
        {
            var service = ServiceFactory.GetService<IXunTongService>(ctx);
            try
            {
                // logType carries the query parameters for the push log. The result is returned
                // without filtering.
                return service.GetXuntongErrorMsg(ctx, logType);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 获取通知发送错误重发记录
        /// </summary>
        /// <returns>错误消息列表</returns>
        public List<ErrorLogMessage> GetErrorLogList(Context ctx)
        {
            var service = ServiceFactory.GetService<IXunTongService>(ctx);
            try
            {
                // Returns the failed-send records that can be passed to XuntongRepeatSendMessage.
                return service.GetErrorLogList(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 发送轻应用卡片消息
        /// </summary>
        /// <param name="msg">消息内容</param>
        /// <returns>返回发送结果XTSendResult 的TraceId</returns>
        public XTSendResult SendLightAppMessag(Context ctx, LightAppMessage msg)
        {
            var service = ServiceFactory.GetService<IXunTongService>(ctx);
            try
            {
                // Sends a light-app card message. The method name is kept as the service declares
                // it.
                return service.SendLightAppMessag(ctx, msg);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 异步消息状态回写
        /// 备注：未对外开放，暂时无法使用，使用SendMessage或AnsyPushToDoMessage
        /// sourceType	string	是	类型:来源类型，一级类型：业务系统标识；二级类型：怎么种类型的待办，如 目前业务测通是 合同审批，或是审批+类型
        /// sourceItemId	string	是	ID:来源ID，不同待办不能相同
        /// openId	string	是	用户的openid，注：转化为用户时，运营中心要求是一个租户下唯一
        /// msgType	string	是	消息类型，值为：1代办、20代阅
        /// userStatus	string	是	消息状态，值为：1待处理/未查看、2已完成、30已读、5驳回、50已查看
        /// userStatusDesc	string	否	消息状态说明/描述
        /// pubAcctCode	string	是	关联公众号标识
        /// messageId	string	N	必填(若消息接口提供方要求必填，请按要求上送)
        /// appCode	string	N	必填(若消息接口提供方要求必填，请按要求上送)
        /// </summary>
        /// <param name="ctx">上下文信息</param>
        /// <param name="msg">异步消息状态回写信息</param>
        public XTSendResult AnsyChangeMsgStatus(Context ctx, TodoStatusMessage msg)
        {
            var service = ServiceFactory.GetService<IXunTongService>(ctx);
            try
            {
                // The doc comment says this call is not yet open for use and points to SendMessage
                // or AnsyPushToDoMessage instead.
                return service.AnsyChangeMsgStatus(ctx, msg);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
