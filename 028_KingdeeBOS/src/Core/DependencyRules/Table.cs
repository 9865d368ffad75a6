using System;
using System.Collections.ObjectModel;

namespace Kingdee.BOS.Core.DependencyRules
{
	/// <summary>
	/// 表类
	/// </summary>
	[Serializable]
	public abstract class Table<T, F, R, L>
		where T : Table<T, F, R, L>
		where F : Field<T, F, R, L>
		where R : Relation<T, F, R, L>
	{
		/// <summary>
		/// 字段集合
		/// </summary>
		public abstract ReadOnlyCollection<F> Fields { get; }

		/// <summary>
		/// 父关联
		/// </summary>
		public abstract R ParentRelation { get; }

		/// <summary>
		/// 子关联集合
		/// </summary>
		public abstract ReadOnlyCollection<R> ChildRelations { get; }

		/// <summary>
		/// Nesting level set by each subclass, read by CompareTo for ordering.
		/// </summary>
		protected abstract int Level { get; }

		/// <summary>
		/// 与其他表比较级别
		/// </summary>
		public int CompareTo(Table<T, F, R, L> other)
		{
			// Negative when this level is lower, zero when equal, positive when higher; a null
			// other throws NullReferenceException.
			return this.Level - other.Level;
		}
	}
}
