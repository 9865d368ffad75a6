using System;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Core.Permission.Objects
{
	/// <summary>
	/// 组织架构树查询参数（初始为完全模式）
	/// </summary>
	public class GroupTreeQueryParameter : GroupTreeParameter
	{
		/// <summary>
		/// 组织架构树查询参数（初始为完全模式）
		/// </summary>
		/// <param name="businessInfo">当前对象的元数据</param>
		public GroupTreeQueryParameter(BusinessInfo businessInfo) 
			: base(businessInfo)
		{
		}
		
		/// <summary>
		/// 组织架构树查询参数（初始为完全模式，指定分组字段）
		/// </summary>
		/// <param name="businessInfo">当前对象的元数据</param>
		/// <param name="groupField">字段列表的分组字段（必须属于当前对象）</param>
		public GroupTreeQueryParameter(BusinessInfo businessInfo, GroupField groupField) 
			: base(businessInfo, groupField)
		{
		}

		/// <summary>
		/// 组织架构树查询参数（初始为完全模式，指定分组字段，指定父节点）
		/// </summary>
		/// <param name="businessInfo">当前对象的元数据</param>
		/// <param name="groupField">字段列表的分组字段（必须属于当前对象）</param>
		/// <param name="parentGroupId">父节点Id</param>
		public GroupTreeQueryParameter(BusinessInfo businessInfo, GroupField groupField, long parentGroupId) 
			: base(businessInfo, groupField, parentGroupId)
		{
		}

		/// <summary>
		/// 组织架构树查询参数（初始为完全模式，指定分组字段）
		/// </summary>
		/// <param name="businessInfo">当前对象的元数据</param>
		/// <param name="groupFieldkey">字段列表的分组字段标识（必须属于当前对象）</param>
		public GroupTreeQueryParameter(BusinessInfo businessInfo, string groupFieldkey) 
			: base(businessInfo, groupFieldkey)
		{
		}

		/// <summary>
		/// 组织架构树查询参数（初始为完全模式，指定分组字段，指定父节点）
		/// </summary>
		/// <param name="businessInfo">当前对象的元数据</param>
		/// <param name="groupFieldkey">字段列表的分组字段标识（必须属于当前对象）</param>
		/// <param name="parentGroupId">父节点Id</param>
		public GroupTreeQueryParameter(BusinessInfo businessInfo, string groupFieldkey, long parentGroupId) 
			: base(businessInfo, groupFieldkey, parentGroupId)
		{
		}

		/// <summary>
		/// 指定查询Tag
		/// </summary>
		public string Tag { get; set; }

		/// <summary>
		/// 组织架构ID
		/// </summary>
		public Int64 GroupId { get; set; }

		/// <summary>
		/// 组织架构名称
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// 组织架构代码
		/// </summary>
		public string Number { get; set; }

		/// <summary>
		/// 组织架构名称或代码
		/// </summary>
		public string NameOrNumber { get; set; }
	}
}
