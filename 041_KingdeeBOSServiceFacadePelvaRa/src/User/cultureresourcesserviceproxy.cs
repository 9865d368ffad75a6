/*
 * Requests culture resources as a JSONObject, and the result arrives through the callback as an
 * AsyncResult.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.ServiceFacade.PelvaRaFx;
using System;
using Kingdee.BOS;

namespace Kingdee.BOS.ServiceFacade.PelvaRa.User
{
	public class CultureResourcesServiceProxy : BaseServiceProxy
	{
		protected override string ServiceName
		{
			get
			{
				return "Kingdee.BOS.ServiceFacade.ServicesStub.User.CultureResourcesService";
			}
		}

		public void LoadCultureResources(Action<AsyncResult<JSONObject>> callback, int lcid = 2052)
		{
			// lcid is the only argument sent; it is 2052 when the caller omits it.
			base.ExecuteServiceAsync<JSONObject>("LoadCultureResources", callback, new object[]
			{
				lcid
			});
		}
	}
}
