/*
 * Checks app start-up through a JSON-format service, and the result comes back through a callback.
 */
using Kingdee.BOS.Authentication;
using Kingdee.BOS.ServiceFacade.PelvaRaFx;
using System;
using Kingdee.BOS;

namespace Kingdee.BOS.ServiceFacade.PelvaRa
{
	public class StartAppServiceProxy : BaseServiceProxy
	{
		public StartAppServiceProxy()
		{
			base.Format = MessageFormats.Json;
			// PelvaRa.HttpCompressed is read once, at construction, and later changes to it do not
			// reach this instance.
			base.Compressed = PelvaRa.HttpCompressed;
		}

		protected override string ServiceName
		{
			get
			{
				return "Kingdee.BOS.ServiceFacade.ServicesStub.StartAppVerifySerivce";
			}
		}

		public void Verify(string ipmac, Action<AsyncResult<StartAppResult>> callback)
		{
			base.ExecuteServiceAsync<StartAppResult>("Verify", callback, new object[]
			{
				ipmac
			});
		}
	}
}
