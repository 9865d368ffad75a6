/*
 * Abstract base class for WebApi business services. It adds nothing to KDBaseService and only
 * forwards the service context to it.
 */
using Kingdee.BOS.ServiceFacade.KDServiceFx;


namespace Kingdee.BOS.WebApi.ServicesStub
{
    /// <summary>
    /// 抽象WebApi业务服务提供。
    /// </summary>
    public abstract class AbstractWebApiBusinessService : KDBaseService
    {
        public AbstractWebApiBusinessService(KDServiceContext context) : base(context)
        {
        }
    }
}
