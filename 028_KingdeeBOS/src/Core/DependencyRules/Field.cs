using System;

namespace Kingdee.BOS.Core.DependencyRules
{
	/// <summary>
	/// 字段类
	/// </summary>
	[Serializable]
	public abstract class Field<T, F, R, L> 
		where T : Table<T, F, R, L> 
		where F : Field<T, F, R, L> 
		where R : Relation<T, F, R, L>
	{
		/// <summary>
		/// 字段所在的表
		/// </summary>
		public abstract T Table { get; }
	}
}
