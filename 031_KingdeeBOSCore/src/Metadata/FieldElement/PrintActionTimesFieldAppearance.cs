/*
 * Describes a header integer field that counts print actions, keeping the integer editor and list
 * formatting and changing only the element type and text edit style.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
	/// <summary>
	/// 单据头整形打印次数字段元数据外观描述
	/// </summary>
	[Serializable]
	public class PrintActionTimesFieldAppearance : IntegerFieldAppearance
	{
		/// <summary>
		/// 构造
		/// </summary>
		public PrintActionTimesFieldAppearance() : this("")
		{
		}

		/// <summary>
		/// 构造
		/// </summary>
		/// <param name="key">控件key</param>
		public PrintActionTimesFieldAppearance(string key) : base(key)
		{
			// Runs after the base constructors have set 2 and then 3, and matches this class's
			// DefaultValue(85738).
			this.ElementType = 85738;
			this.TextEditStyle = 1;
		}


		/// <summary>
		/// 元素类型
		/// </summary>
		[DefaultValue(85738)]
		[SimpleProperty]
		public override int ElementType
		{
			get { return base.ElementType; }
			set
			{
				base.ElementType = value;
			}
		}
	}
}
