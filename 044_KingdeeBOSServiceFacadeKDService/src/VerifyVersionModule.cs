/*
 * Pipeline check that passes only when the request's version string equals the service's Version
 * exactly, including case.
 */
using System;

namespace Kingdee.BOS.ServiceFacade.KDServiceFx
{
    public class VerifyVersionModule : BaseModule
    {
        public override bool OnProcess(KDServiceContext context)
        {
            return context.RequestExtractor.Version == context.KDService.Version;
        }
    }
}
