/*
 * Exposes one shared factory instance per concrete factory type. The static constructor runs once
 * per closed generic type, registers TServiceFactory with ServiceProvider.Current and creates
 * Current. GetService forwards to Current, passing the context or an empty string.
 */
namespace Kingdee.BOS.DependencyInjection
{
    public abstract class AbstactServiceFatctory<TServiceFactory> where TServiceFactory : class, IServiceFactory, new()
    {
        static AbstactServiceFatctory()
        {
            ServiceFatctoryProvider.Regsiter<TServiceFactory, TServiceFactory>();
            Current = new TServiceFactory();
        }

        public static IServiceFactory Current { get; private set; }

        public static IServiceFactory GetServiceFacotry()
        {
            return Current;
        }

        public static TService GetService<TService>(Context ctx)
        {
            return Current.GetServiceInstance<TService>(ctx);
        }

        public static TService GetService<TService>()
        {
            return Current.GetServiceInstance<TService>(string.Empty);
        }
    }
}
