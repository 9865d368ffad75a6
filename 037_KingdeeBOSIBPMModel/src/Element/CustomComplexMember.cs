using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.IBPM.Model.Element
{
	/// <summary>
	/// 自定义的成员
	/// </summary>
	[Serializable, DataEntityType]
	public class CustomComplexMember : VariableMember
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
			// The type id is the stored custom id and not "Variable", so these members are grouped
			// as custom while still being resolved like variables.
			return this.CustomMemberTypeId;
		}

		/// <summary>
		/// 获取成员类型名称
		/// </summary>
		/// <returns></returns>
		public override string MemberTypeName(Context ctx)
		{
            // The localized name is shared with CustomMember and does not use ctx.
            return ResManager.LoadKDString("自定义参与人", "0025673000005837", SubSystemType.BOS);
		}
	}
}
