/*
 * Extends Expression with serialized strings for the compiled script, a filter mark and a
 * condition expression, plus a list of custom condition rows.
 */
using Kingdee.BOS.Condition;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Scripting;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.IBPM.Model.Element
{
	/// <summary>
	/// 规则表达式
	/// </summary>
	[Serializable, DataEntityType]
	public class RuleExpression : Expression
	{
		/// <summary>
		/// 编译后的脚本
		/// </summary>
		[SimpleProperty]
		public string CompiledExpression
		{
			get;
			set;
		}

		/// <summary>
		/// ISRC过滤标识
		/// </summary>
		[SimpleProperty]
		public string FilterExpression
		{
			get;
			set;
		}

		/// <summary>
		/// 条件表达式
		/// </summary>
		[SimpleProperty]
		public string ConditionExpression
		{
			get;
			set;
		}

		/// <summary>
		/// 自定义条件集合
		/// </summary>
		[CollectionProperty]
		public List<CustomizeConditionRow> CustomizeConditionRows
		{
			// Has no initializer, so the list is null until it is assigned or deserialized.
			get;
			set;
		}
	}
}
