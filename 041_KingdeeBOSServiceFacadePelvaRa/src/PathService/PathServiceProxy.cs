/*
 * Exposes four remote queries to a path service for the assembly paths and host names of the app
 * server and web server, each sending no arguments and returning the service's string unchanged.
 */
using Kingdee.BOS.ServiceFacade.PelvaRaFx;

namespace Kingdee.BOS.ServiceFacade.PelvaRa.PathService
{
    /// <summary>
    /// WebService 调用 PathService
    /// </summary>
    public class PathServiceProxy: BaseServiceProxy
    {
        /// <summary>
        /// Names the remote service that all four calls address.
        /// </summary>
        protected override string ServiceName
        {
            get { return "Kingdee.BOS.ServiceFacade.ServicesStub.PathService.PathService"; }
        }

        public string GetAppServerAssemblyPath()
        {
          return  base.ExecuteService<string>("GetAppServerAssemblyPath");
        }


        public string GetWebServerAssemblyPath()
        {
            return base.ExecuteService<string>("GetWebServerAssemblyPath");
        }

        public string GetWebServerHostName()
        {
            return base.ExecuteService<string>("GetWebServerHostName");
        }

        public string GetAppServerHostName()
        {
            return base.ExecuteService<string>("GetAppServerHostName");
        }
    }
}
