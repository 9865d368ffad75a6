/*
 * Appearance for the element type 60527 base-data field, adding a typed Field accessor; everything
 * else comes from BaseDataFieldAppearance.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
	/// <summary>
	/// 交易组合字段外观
	/// </summary>
	[Serializable]
	public class TaxCombinationFieldAppearance : BaseDataFieldAppearance
	{
		public new TaxCombinationField Field
		{
			get
			{
				// The explicit cast throws InvalidCastException when the stored field is another
				// type, while a null field passes through as null.
				return (TaxCombinationField)base.Field;
			}
			set
			{
				base.Field = value;
			}
		}

		public TaxCombinationFieldAppearance() : this("")
		{
		}

		public TaxCombinationFieldAppearance(string key) : base(key)
		{
			ElementType = 60527;
		}

		/// <summary>
		/// 元素类型
		/// NOTE:唯一序列化对象改变序列
		/// </summary>
		[SimpleProperty]
		[DefaultValue(60527)]
		public override int ElementType
		{
			get
			{
				return base.ElementType;
			}
			set
			{
				base.ElementType = value;
			}
		}
	}
}
