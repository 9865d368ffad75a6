/*
 * Resolves a service instance of type TService from a Context, a url, or both.
 */
namespace Kingdee.BOS.DependencyInjection
{
    public interface IServiceFactory
    {
        TService GetServiceInstance<TService>(Context ctx);

        TService GetServiceInstance<TService>(Context ctx, string url);

        TService GetServiceInstance<TService>(string url);
    }
}
