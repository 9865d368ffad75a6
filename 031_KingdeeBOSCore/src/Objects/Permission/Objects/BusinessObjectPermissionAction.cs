/*
 * Plain data holder pairing an object id and permission item id with an action setting, its
 * business object, an org id and a control value.
 */
using Kingdee.BOS.Core.Permission;

namespace Kingdee.BOS.Core.Objects.Permission.Objects
{
	public class BusinessObjectPermissionAction
	{
		public string ObjectId { get; set; }

		public string PerItemId { get; set; }

		public PermissionActionType Setting { get; set; }

		public BusinessObject BusinessObject { get; set; }

		public int PermissionControl { get; set; }

		public int OrgId { get; set; }

		public BusinessObjectPermissionAction()
		{
			PermissionControl = 0;
		}
	}
}
