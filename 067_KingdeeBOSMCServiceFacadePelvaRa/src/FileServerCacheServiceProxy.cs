/*
 * Proxy for a file-server cache service that reads or bumps a version number for a configuration
 * key.
 */
using Kingdee.BOS.ServiceFacade.PelvaRa;

namespace Kingdee.BOS.MC.ServiceFacade.PelvaRa
{
	/// <summary>
	/// Derives from BaseServiceProxy rather than RouterServiceProxy, returns its name straight from
	/// the getter, and sends ctx explicitly as the first remote argument.
	/// </summary>
	public class FileServerCacheServiceProxy : BaseServiceProxy
	{
		protected override string ServiceName
		{
			get
			{
				return "Kingdee.BOS.MC.ServiceFacade.ServicesStub.FileServerCacheService";
			}
		}
		public int GetFileServerConfigVersion(Context ctx,string key)
		{
			return base.ExecuteService<int>("GetFileServerConfigVersion", ctx,key);
		}
		public int UpdateFileServerConfigVersion(Context ctx, string key)
		{
			return base.ExecuteService<int>("UpdateFileServerConfigVersion", ctx,key);
		}
	}
}
