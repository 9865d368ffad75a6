using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.DependencyRules
{
	/// <summary>
	/// 关联类
	/// </summary>
	[Serializable]
	public abstract class Relation<T, F, R, L>
		where T : Table<T, F, R, L>
		where F : Field<T, F, R, L>
		where R : Relation<T, F, R, L>
	{
		/// <summary>
		/// 父表
		/// </summary>
		public abstract T ParentTable { get; }

		/// <summary>
		/// 子表
		/// </summary>
		public abstract T ChildTable { get; }

		/// <summary>
		/// 元素集合
		/// </summary>
		public abstract System.Collections.Generic.IEnumerable<Object> GetItems(Object dataEntity);

		/// <summary>
		/// 本表记录对应的父表记录
		/// </summary>
		public abstract Object GetParent(Object dataEntity);
	}
}
