/*
 * Data holder for one group filter: field key, group field, id, row, node infos, and group ids
 * that start as an empty list.
 */
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Core.Permission
{
	public class GroupRuleFilterInfo
	{
		public string FieldKey { get; set; }

		public List<long> GroupIds { get; set; }

		public string Id { get; set; }

		public int Row { get; set; }

		public GroupField GroupField { get; set; }

		public List<GroupRuleFilterNodeInfo> NodeInfoList { get; set; }

		public GroupRuleFilterInfo()
		{
			GroupIds = new List<long>();
		}
	}
}
