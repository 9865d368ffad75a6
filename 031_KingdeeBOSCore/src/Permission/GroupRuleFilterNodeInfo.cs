/*
 * Plain data holder for one group node's id, name and number.
 */
namespace Kingdee.BOS.Core.Permission
{
	public class GroupRuleFilterNodeInfo
	{
		public long Id { get; set; }

		public string Name { get; set; }

		public string Number { get; set; }
	}
}
