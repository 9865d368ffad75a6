/*
 * Pipeline module that rejects plain-HTTP calls to services marked Secured: OnProcess throws the
 * Http555 service exception when the request scheme is not https, and otherwise returns true.
 */
using System;
using System.Web;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceFacade.BrariRia;
using Kingdee.BOS.ServiceFacade.KDServiceFx;
using Kingdee.BOS.Util;
namespace Kingdee.BOS.ServiceFacade.KDServiceFx
{
    /// <summary>
    /// 安全模块
    /// </summary>
    public class SecurityModule : BaseModule
    {
        public override bool OnProcess(KDServiceContext context)
        {
            string scheme = context.WebContext.Context.Request.Url.Scheme; //Http 或 https
            // The comparison ignores case, so a scheme of "HTTPS" also passes.
            if (context.KDService.Secured && !StringUtils.EqualsIgnoreCase(scheme, Uri.UriSchemeHttps))
            {
                throw ServiceExceptions.Http555();
            }
            return true;
        }
    }
}
