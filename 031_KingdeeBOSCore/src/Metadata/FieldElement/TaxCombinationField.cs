/*
 * Declares a base-data field set up in its constructor with element type 60527, condition type "0"
 * and default condition "67". The overriding properties only add SimpleProperty attributes and
 * declared defaults and pass straight through to the base.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
	/// <summary>
	/// 交易组合字段（基础资料下拉字段）
	/// </summary>
	[Serializable]
	public class TaxCombinationField : BaseDataField
	{
		public TaxCombinationField() : this("")
		{
		}

		public TaxCombinationField(string key) : base(key)
		{
			// ConditionType has no declared default, so only this constructor fixes its starting
			// value.
			ElementType = 60527;
			ConditionType = "0";
			DefaultCondition = "67";
		}


		/// <summary>
		/// 条件类型
		/// NOTE:唯一序列化对象改变序列
		/// </summary>
		[SimpleProperty]
		public override string ConditionType
		{
			get
			{
				return base.ConditionType;
			}
			set
			{
				base.ConditionType = value;
			}
		}


		/// <summary>
		/// 默认条件
		/// NOTE:唯一序列化对象改变序列
		/// </summary>
		[SimpleProperty]
		[DefaultValue("67")]
		public override string DefaultCondition
		{
			get
			{
				return base.DefaultCondition;
			}
			set
			{
				base.DefaultCondition = value;
			}
		}

		/// <summary>
		/// 元素类型
		/// NOTE:唯一序列化对象改变序列
		/// </summary>
		[DefaultValue(60527)]
		[SimpleProperty]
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
