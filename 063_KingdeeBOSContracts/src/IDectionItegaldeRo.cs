/*
 * Declares a lookup returning IDectionItemModel entries for given ids under a Context.
 */
using Kingdee.BOS.PlatformDetection.Contracts;
using System.Collections.Generic;

namespace Kingdee.BOS.Contracts
{
	public interface IDectionItegaldeRo
	{
		List<IDectionItemModel> GetDetectItems(Context ctx, string[] ids);
	}
}
