/*
 * Marks a participant as a role, reporting the fixed type id "Role" and a localized display name
 * for grouping members.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.IBPM.Model.Element
{
	/// <summary>
	/// 角色成员
	/// </summary>
	[Serializable, DataEntityType]
	public class RoleMember : BaseMember 
	{
		public override string MemberTypeId()
		{
			return "Role";
		}

		public override string MemberTypeName(Context ctx)
		{
            return ResManager.LoadKDString("角色", "002534030017266", SubSystemType.IBPM);
		}
	}
}
