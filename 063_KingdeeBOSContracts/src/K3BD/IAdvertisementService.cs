/*
 * Declares a single call that fetches AdvData for the given context.
 */
using Kingdee.BOS.BusinessEntity.K3BD.Advertisements;

namespace Kingdee.BOS.Contracts.K3BD
{
    public interface IAdvertisementService
    {
        AdvData AcquireAdvertisement(Context ctx);
    }
}
