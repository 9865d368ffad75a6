/*
 * Client proxy for the remote service gateway. Each method sends its arguments by position to the
 * gateway method of the same name and returns the typed reply synchronously.
 */
using Kingdee.BOS.ServiceFacade.BrariRia;
using Kingdee.BOS.Util;
using Kingdee.BOS.ServiceFacade.PelvaRa;
using Kingdee.BOS.Log;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;

namespace Kingdee.BOS.ServiceFacade.PelvaRaFx
{
    public class ServiceGatewayProxy : BaseServiceProxy
    {

        //远程服务名
        private string _ServiceName = "Kingdee.BOS.ServiceFacade.ServicesStub.ServiceGateway";

        protected override string ServiceName { get { return _ServiceName; } }

        public ServiceRouteItem GetRouteItem(string key, string publisher)
        {
            return this.ExecuteService<ServiceRouteItem>("GetRouteItem", key,publisher);
        }

        public string GetServiceUri(Context ctx, string key, string publisher)
        {
            return this.ExecuteService<string>("GetServiceUri", ctx, key, publisher);
        }

        public ResultInfo<string> AgentInvoke(string service, string method, string publiser, params object[] args)
        {
            // The args array travels as a single argument, after service, method and publisher.
            return this.ExecuteService<ResultInfo<string>>("AgentInvoke", service, method, publiser, args);
        }
    }
}
