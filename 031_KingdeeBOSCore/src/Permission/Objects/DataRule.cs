/*
 * DataRuleGroupParameter carries a group field key with group ids, starting empty, and IsChild
 * true by default; FunPermissionDataRule pairs a rule id with a main and a detail DataRule.
 */
using System.Collections.Generic;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Permission.Objects
{
	public class DataRuleGroupParameter
	{
		public List<long> GroupIds { get; set; }

		public bool IsChild { get; set; }

		public string GroupFiledKey { get; set; }

		public DataRuleGroupParameter(string groupFieldkey)
		{
			IsChild = true;
			GroupFiledKey = groupFieldkey;
			GroupIds = new List<long>();
		}
	}
	public class FunPermissionDataRule
	{
		public string RuleId { get; set; }

		public DataRule DataRule { get; set; }

		public DataRule DetailDataRule { get; set; }
	}
}
