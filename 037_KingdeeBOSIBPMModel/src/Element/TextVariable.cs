/*
 * A workflow variable holding text; its value type and localized type name are fixed here.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.IBPM.Model.Element
{
	/// <summary>
	/// 文本变量
	/// </summary>
	[Serializable, DataEntityType]
	public class TextVariable : Variable
	{
		public TextVariable()
		{
		}

		/// <summary>
		/// 变量类型
		/// </summary>
		public override Type VariableType
		{
			get
			{
				// Reports string as the variable's value type, whatever value is later held.
				return typeof(string);
			}
		}

		/// <summary>
		/// 变量类型
		/// </summary>
		public override string TypeName
		{
			get
			{
				return ResManager.LoadKDString("文本", "002534030023915", SubSystemType.IBPM);
			}
		}
	}
}
