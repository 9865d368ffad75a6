/*
 * Registers ServiceGatewayProxy, by assembly-qualified type name, as the implementation of
 * IServiceGatewayProxy, and passes service lookups straight to the base factory.
 */
namespace Kingdee.BOS.ServiceFacade.PelvaRaFx
{
    public class ClientProxyFactory : AbstractClientProxyFactory
    {
        public override void RegisterService(ProxyContainer container)
        {
            container.Add(typeof(IServiceGatewayProxy), typeof(ServiceGatewayProxy).AssemblyQualifiedName);
        }

        public static new T GetService<T>(Context ctx, string publisher) where T : IAbstractProxy
        {
            var t = AbstractClientProxyFactory.GetService<T>(ctx, publisher);
            return t;
        }
    }
}
