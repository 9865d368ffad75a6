/*
 * Declares a lookup of one IDectionProjectModel by project id under a Context.
 */
using Kingdee.BOS.PlatformDetection.Contracts;

namespace Kingdee.BOS.Contracts
{
	public interface IDectionProjectService
	{
		IDectionProjectModel GetDectionProject(Context ctx, string projectId);
	}
}
