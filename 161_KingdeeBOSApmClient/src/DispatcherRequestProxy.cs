// Kingdee.BOS.Apm.Client (part 161): the APM client that 013's ServiceContainer creates by name
// ("Kingdee.BOS.Apm.Client.DispatcherRequestProxy,Kingdee.BOS.Apm.Client") to send the trace batches its queue
// dispatchers gather. It is one of 042's client proxies: it posts to 003's DispatcherRequestService through the service
// facade (<service>.<method>.common.kdsvc, arguments in ap0...) at the site named by the setting KDServiceSite, with the
// process's session cookies; when the client program has set its context (ClientSession.CurrentContext), that
// context's user token goes as the session cookie kdservice-sessionid (chosen here: no file says how this client signs in).
using System.Collections.Generic;
using Kingdee.BOS.ServiceFacade.PelvaRa;

namespace Kingdee.BOS.Apm.Client
{
    public class DispatcherRequestProxy : BaseServiceProxy, IDispatcherRequestService
    {
        private const string SessionCookieName = "kdservice-sessionid";

        protected override string ServiceName
        {
            get
            {
                return "Kingdee.BOS.Apm.ServicesStub.DispatcherRequestService";
            }
        }

        /// <summary>
        /// Sends the batch and waits for the service.
        /// </summary>
        public void Send(List<IDispatcherRequest> requests)
        {
            this.ExecuteService<bool>("Send", requests);
        }

        /// <summary>
        /// Sends the batch without waiting for the service.
        /// </summary>
        public void SendAsync(List<IDispatcherRequest> requests)
        {
            this.ExecuteServiceAsync<object>("SendAsync", null, requests);
        }

        protected override void OnAfterCreateRequest(KDBaseRequest req)
        {
            base.OnAfterCreateRequest(req);
            Context ctx = ClientSession.CurrentContext;
            if (ctx != null && !string.IsNullOrEmpty(ctx.UserToken))
            {
                req.Cookies[SessionCookieName] = ctx.UserToken;
            }
        }
    }
}
