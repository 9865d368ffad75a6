/*
 * Serves one web request. The request path gives a service name that selects a registered service
 * type, and the session cookie selects or creates a session. A fixed module pipeline then runs the
 * checks and, last, the service. The same module instances serve every request because the
 * pipeline is static. A null result after the pipeline becomes a 403 and an unknown name becomes a
 * 404. When the session token changed during the call, a new cookie is added before the result is
 * written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceFacade.KDServiceFx.BusinessOperation;
using Kingdee.BOS.ServiceFacade.KDServiceFx.Manager;

namespace Kingdee.BOS.ServiceFacade.KDServiceFx.Infrastructure
{
    /// <summary>
    /// 请求执行：按 URL 在注册表中找到服务，建立会话与服务上下文，经模块管道执行服务并写回应答
    /// </summary>
    public class RequestExcuteRuntime
    {
        /// <summary>
        /// Cookie that carries the user token between requests.
        /// </summary>
        internal const string SessionCookieName = "kdservice-sessionid";

        /// <summary>
        /// The checks in order, then the module that runs the service; a check returning false
        /// stops the pipeline before the service runs.
        /// </summary>
        private static readonly ModulePipeline pipeline = new ModulePipeline
        {
            Modules = new List<BaseModule>
            {
                new SecurityModule(),
                new VerifyUserModule(),
                new VerifyNonceModule(),
                new VerifyVersionModule(),
                new XFrameModule(),
                new ServiceExecuteModule()
            }
        };

        public static void StartRequest(RequestExtractor requestExtractor, WebContext webCtx)
        {
            string path = webCtx.Context.Request.AppRelativeCurrentExecutionFilePath;
            // An unregistered name gives null here, which is reported as a 404 ServiceException
            // naming the path.
            ServiceType svcType = ServiceTypeManager.GetServiceType(GetServiceName(path));
            if (svcType == null)
            {
                throw ServiceExceptions.Http404(String.Format(ResManager.LoadKDString("URL：{0}不正确", "002514030015520", SubSystemType.BOS), path));
            }

            HttpCookie cookie = CommUtils.GetSecCookie(webCtx, SessionCookieName);
            // A missing cookie gives an empty token. When no stored session matches the token, a
            // fresh session is built around it, so the pipeline always gets a session.
            string token = cookie == null ? string.Empty : cookie.Value;
            KDServiceSession session = SessionManager.GetByUserToken(token) ?? new KDServiceSession(token);

            KDServiceContext context = new KDServiceContext(webCtx, requestExtractor, svcType, session);
            pipeline.ExcuteRequest(context);
            // Result stays null when a check module returned false before ServiceExecuteModule
            // could run.
            if (context.Result == null)
            {
                throw ServiceExceptions.Http403(String.Format("The request to {0} did not pass the checks of the service (login, version).", svcType.ServiceName));
            }

            // A service that set a new context (a login) hands its user token to the client.
            if (session.Token != token)
            {
                webCtx.Context.Response.Cookies.Add(CommUtils.NewSecCookie(webCtx, SessionCookieName, session.Token));
            }
            webCtx.Write(context.Result);
        }

        /// <summary>
        /// "~/a/X.Y.Method.common.kdsvc" gives "X.Y.Method".
        /// </summary>
        private static string GetServiceName(string path)
        {
            // Backslashes become slashes so the name is cut at the last separator of either kind.
            // The two-part suffix is matched case-insensitively and removed whole. Any other name
            // loses only its last extension, so "~/a/X.Y.Method.kdsvc" also gives "X.Y.Method".
            string name = Path.GetFileName(path.Replace('\\', '/'));
            if (name.EndsWith(".common.kdsvc", StringComparison.OrdinalIgnoreCase))
            {
                return name.Substring(0, name.Length - ".common.kdsvc".Length);
            }
            return Path.GetFileNameWithoutExtension(name);
        }
    }

    /// <summary>
    /// 管道末端：执行服务，应答存入服务上下文
    /// </summary>
    internal class ServiceExecuteModule : BaseModule
    {
        /// <summary>
        /// Always returns true as the last pipeline step. It stores the executor's response, built
        /// with a new SerializerProxy, for StartRequest to write back.
        /// </summary>
        public override bool OnProcess(KDServiceContext context)
        {
            context.Result = new ServiceExecutor().Execute(context, context.KDService, context.RequestExtractor.Parameters, new SerializerProxy());
            return true;
        }
    }
}
