using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.IBPM.Model.Element
{
	/// <summary>
	/// 组合规则行
	/// </summary>
	[Serializable, DataEntityType]
	public class CombinationMemberRow
	{
		/// <summary>
		/// 运算符左括号
		/// </summary>
		[SimpleProperty]
		public string LeftBracket { get; set; }

		/// <summary>
		/// 参与对象标识：变量ID，角色ID，岗位ID，用户ID
		/// </summary>
		[SimpleProperty]
		public string Participant { get; set; }

		/// <summary>
		/// 参与人
		/// </summary>
		[ComplexProperty]
		public IMember Member { get; set; }

		/// <summary>
		/// 备注
		/// </summary>
		[SimpleProperty]
		public string Remark { get; set; }


		/// <summary>
		/// New rows default to And, so a row deserialized without a stored logic value still
		/// combines with And.
		/// </summary>
		private CombinationLogic _logic = CombinationLogic.And;
		/// <summary>
		/// 运算符种类
		/// </summary>
		[SimpleProperty]
		public CombinationLogic Logic
		{
			get { return _logic; }
			set { _logic = value; }
		}

		/// <summary>
		/// 运算符右括号
		/// </summary>
		[SimpleProperty]
		public string RightBracket { get; set; }

		/// <summary>
		/// 参与人维度解析返回的参与人集合，动态存储，不序列化，同时动态存储的成员主键值不进行序列化
		/// </summary>
		private List<UserMember> _wrapperResult;

		/// <summary>
		/// 参与人维度解析返回的参与人集合
		/// </summary>
		public List<UserMember> WrapperResult
		{
			get
			{
				return _wrapperResult;
			}
			set
			{
				_wrapperResult = value;
			}
		}

		/// <summary>
		/// 构造方法
		/// </summary>
		public CombinationMemberRow()
		{
			// The list starts empty rather than null, so callers can add resolved users without a
			// null check; the setter can still replace it with null.
			this._wrapperResult = new List<UserMember>();
		}
	}
}
