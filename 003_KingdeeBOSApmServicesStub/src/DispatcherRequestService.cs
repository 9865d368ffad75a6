/*
 * Forwards lists of dispatcher requests, together with the current session's application context,
 * to MonitorRequestServiceHelper, either without a result or returning its boolean outcome.
 */
using Kingdee.BOS.Apm.ServiceHelper;
using Kingdee.BOS.ServiceFacade.KDServiceFx;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Apm.ServicesStub
{
    public class DispatcherRequestService : KDBaseService
    {
        /// <summary>
        /// The context given here supplies the session whose AppContext both send methods pass
        /// along.
        /// </summary>
        public DispatcherRequestService(KDServiceContext context)
          : base(context)
        {
        }

        public void SendAsync(List<IDispatcherRequest> request)
        {
            MonitorRequestServiceHelper.SendAsync(this.KDContext.Session.AppContext, request);
        }

        public bool Send(List<IDispatcherRequest> request)
        {
            return MonitorRequestServiceHelper.Send(this.KDContext.Session.AppContext, request);
        }
    }
}
