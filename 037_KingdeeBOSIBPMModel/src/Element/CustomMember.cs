using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.IBPM.Model.Element
{
	/// <summary>
	/// 自定义的成员
	/// </summary>
	[Serializable, DataEntityType]
	public class CustomMember : BaseMember
	{
		/// <summary>
		/// 自定义参与人类型Id
		/// 例如岗位自定义参与人，查询列表特定的项目
		/// </summary>
		[SimpleProperty]
		public string CustomMemberTypeId { get; set; }

		/// <summary>
		/// 扩展属性
		/// </summary>
		[SimpleProperty]
		public string ExtProperty { get; set; }

		/// <summary>
		/// 获取成员类型Id，用于成员分类
		/// </summary>
		/// <returns></returns>
		public override string MemberTypeId()
		{
			// The type id comes from the stored CustomMemberTypeId, so custom members are grouped
			// by that value rather than by a fixed string; a null id gives a null type.
			return this.CustomMemberTypeId;
		}

		/// <summary>
		/// 获取成员类型名称
		/// </summary>
		/// <returns></returns>
		public override string MemberTypeName(Context ctx)
		{
            // The name is the same localized text for every custom type and does not use ctx.
            return ResManager.LoadKDString("自定义参与人", "0025673000005837", SubSystemType.BOS);
		}
	}
}
