using System;

namespace Kingdee.BOS.Core.DbSchema
{
	/// <summary>
	/// 表约束定义.
	/// </summary>
	[Serializable]
	public class DbTableConstraint
	{
		/// <summary>
		/// 约束名.
		/// </summary>
		public string Name
		{
			// Plain data holder. No validation is done on any field.
			get;
			set;
		}
		/// <summary>
		/// 约束类型.
		/// </summary>
		public string Type
		{
			get;
			set;
		}
		/// <summary>
		/// 约束类型名.
		/// </summary>
		public string TypeName
		{
			get;
			set;
		}
		/// <summary>
		/// 字段名.
		/// </summary>
		public string ColName
		{
			get;
			set;
		}
		/// <summary>
		/// 描述.
		/// </summary>
		public string Description
		{
			get;
			set;
		}

	}
}
