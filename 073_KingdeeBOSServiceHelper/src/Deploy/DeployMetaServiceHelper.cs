/*
 * Loads and saves AbstractDeployMetaInfo through an IDeployMetaService proxy obtained with
 * GetService<IDeployMetaService>. The proxy is closed in finally after each call.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Deploy;

namespace Kingdee.BOS.ServiceHelper.Deploy
{
    public class DeployMetaServiceHelper
    {
        /// <summary>
        /// modelTypeId and formId together select the record; both are forwarded unchanged.
        /// </summary>
        public static AbstractDeployMetaInfo Load(Context ctx,int modelTypeId, string formId)
        {
            IDeployMetaService service = ServiceFactory.GetService<IDeployMetaService>(ctx);
            try {
                return service.Load(ctx, modelTypeId,formId);
            }
            finally {
                ServiceFactory.CloseService(service);
            }
        }
        public static void Save(Context ctx, AbstractDeployMetaInfo deployMetaInfo)
        {
            IDeployMetaService service = ServiceFactory.GetService<IDeployMetaService>(ctx);
            try {
                service.Save(ctx, deployMetaInfo);
            }
            finally {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
