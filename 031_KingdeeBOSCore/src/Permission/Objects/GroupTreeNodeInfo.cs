/*
 * Data holder for one group tree node: ids, number, name, description, rule and child flags, and
 * full parent paths.
 */
namespace Kingdee.BOS.Core.Permission.Objects
{
	public class GroupTreeNodeInfo
	{
		public long Id { get; set; }

		public long ParentId { get; set; }

		public string Number { get; set; }

		public string Description { get; set; }

		public string Name { get; set; }

		public bool IsRuleValid { get; set; }

		public bool HasChild { get; set; }

		public string FullParentPath { get; set; }

		public string FullParentNamePath { get; set; }
	}
}
