/*
 * A pipeline module that always returns true, so later modules run.
 */
namespace Kingdee.BOS.ServiceFacade.KDServiceFx
{
    public class XFrameModule : BaseModule
    {
        public override bool OnProcess(KDServiceContext context)
        {
            return true;
        }
    }
}
