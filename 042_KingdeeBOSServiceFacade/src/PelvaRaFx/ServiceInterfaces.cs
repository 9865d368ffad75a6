/*
 * Defines the contract for routable proxies (host, service name, routing mode, local and forwarded
 * invocation) and the gateway proxy, which adds route lookup.
 */
using Kingdee.BOS.ServiceFacade.BrariRia;

namespace Kingdee.BOS.ServiceFacade.PelvaRaFx
{
    /// <summary>
    /// Values for IAbstractProxy.Mode.
    /// </summary>
    public enum RouterMode
    {
        None,
        Router,
        Agent
    }

    public interface IAbstractProxy
    {
        string HostURL { get; set; }

        string ServiceName { get; set; }

        RouterMode Mode { get; set; }

        ResultInfo<string> Invoke(string method, params object[] args);

        ResultInfo<string> AgentInvoke(string service, string method, string publiser, params object[] args);

    }


    public interface IServiceGatewayProxy : IAbstractProxy
    {
        ServiceRouteItem GetRouteItem(string key, string publisher);

        string GetServiceUri(Context ctx, string key, string publisher);

        ResultInfo<string> AgentInvoke(string service, string method, string publiser, params object[] args);
    }
}
