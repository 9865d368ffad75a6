using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.IBPM.Model.Element
{
	/// <summary>
	/// 枚举与成员关系
	/// </summary>
	public enum ParticipantType
	{
		#region 参考自UCFClient 作废的主要去掉
		/// <summary>
		/// 未知的
		/// </summary>
		UnKnow=0,
		/// <summary>
		/// 用户
		/// </summary>
		User=1,
		/// <summary>
		/// 员工
		/// </summary>
		Staff=2,
		/// <summary>
		/// 岗位
		/// </summary>
		Post=3,
		/// <summary>
		/// 多维分析-联系人
		/// </summary>
		Contact=4,
		/// <summary>
		/// 部门
		/// </summary>
		Department=5,
		/// <summary>
		/// 角色
		/// </summary>
		Role=6,
		/// <summary>
		/// 操作员
		/// </summary>
		Operator=7,
		/// <summary>
		/// 客户联系人
		/// </summary>
		CustomerContact=8,
		/// <summary>
		/// 供应商联系人
		/// </summary>
		SupplierContact=9,
		/// <summary>
		/// 组织
		/// </summary>
		Organization = 10,
        /// <summary>
        /// 员工
        /// </summary>
        Empinfo = 11,
        /// <summary>
        /// 场景-字段
        /// </summary>
        Field = 12,
		/// <summary>
		/// 自定义类型
		/// </summary>
		Custom = 99
		#endregion
	}
}
