using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.IBPM.Model.Element
{
	/// <summary>
	/// 表达式基类：RuleExpression 的基类（可绑定、可序列化的数据实体），
	/// 条件文本由子类保存。
	/// </summary>
	[Serializable, DataEntityType]
	public abstract class Expression : BindableObject
	{
	}
}
