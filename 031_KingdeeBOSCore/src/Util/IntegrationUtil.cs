/*
 * Builds column names from an entity key: for key "X", the target name is "FTargetPKId_X".
 */
using Kingdee.BOS.Core.Metadata.EntityElement;

namespace Kingdee.BOS.Core.Util
{
	public static class IntegrationUtil
	{
		public static string GetSrcFieldName(string prefix, Entity entry)
		{
			return prefix + entry.Key;
		}

		public static string GetTargetFieldName(Entity entry)
		{
			return "FTargetPKId_" + entry.Key;
		}
	}
}
