/*
 * Defines a string field, stored as varchar, whose values are FormID strings chosen from
 * ListBillItem. That list feeds the value map attached when the dynamic property is registered. It
 * also feeds the lookup in GetItemName, which turns a stored id back into its name. Each
 * function-control assignment goes through the base filter, then has bulk edit removed, then
 * passes through MustIncludeFunControl before it is stored.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
	[Serializable]
	public class SourceBillTypeField : Field
	{
		/// <summary>
		/// Starts at the DefaultFunControl value. The initializer bypasses the setter, so this
		/// value is stored unfiltered.
		/// </summary>
		private int _funControl = 62543;

		public SourceBillTypeField() : this("")
		{
		}

		/// <summary>
		/// Element type, default condition and storage type are set to the values their properties
		/// declare as defaults. ConditionType "0" has no declared default.
		/// </summary>
		public SourceBillTypeField(string key) : base(key)
		{
			ElementType = 50;
			ConditionType = "0";
			DefaultCondition = "67";
			DatabaseType = (int)SqlStorageType.SqlVarchar;
		}
				
		/// <summary>
		/// 默认条件
		/// NOTE:唯一序列化对象改变序列
		/// </summary>
		[DefaultValue("67")]
		[SimpleProperty]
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
		[DefaultValue(50)]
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

		/// <summary>
		/// 物理类型
		/// IDEA:4.0 必须的申明
		/// </summary>
		[DefaultValue((SqlStorageType)SqlStorageType.SqlVarchar)]
		[SimpleProperty]
		public override int DatabaseType { get; set; }

		/// <summary>
		/// 获取属性值的属性类型
		/// </summary>
		public override Type GetPropertyType()
		{
			return typeof(string);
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
		
		protected internal override void RegisterDynamicProperty(DynamicObjectType dt)
		{
			object defaultValue = string.Empty;
			// Registers a plain string property that defaults to an empty string, with the
			// attributes from GetPropertyAttribute, and keeps the result as this field's
			// DynamicProperty.
			DynamicProperty property = dt.RegisterSimpleProperty(this.PropertyName, this.GetPropertyType(), defaultValue, false, this.GetPropertyAttribute().ToArray());
			this.DynamicProperty = property;
		}

		internal override List<Attribute> GetPropertyAttribute()
		{
			var propertyAttribute = base.GetPropertyAttribute();

			// With a null ListBillItem no value map is added, so the property carries only the
			// base attributes.
			if (ListBillItem != null)
			{
				var dataItem = ListBillItem.Select(p => new ValueMapItem() { Value = p.FormID, Name = p.Name });
				propertyAttribute.Add(new ValueMapAttribute(dataItem));
			}
			return propertyAttribute;
		}

		/// <summary>
		/// Unlike the other settings here, it has no SimpleProperty or CollectionProperty
		/// attribute. GetPropertyAttribute, GetItemName and the appearance's store all read it.
		/// </summary>
		public List<ConvertBillElement> ListBillItem { get; set; }

		/// <summary>
		/// 找到对应类型的显示值
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public string GetItemName(object value)
		{
			if (value == null || value is System.DBNull)
			{
				return "";
			}

			if (this.ListBillItem == null)
			{
				return "";
			}

			// Compares FormID with the value's text ignoring case and returns the first matching
			// Name. When no entry matches, FirstOrDefault yields null rather than the empty string
			// returned for null input.
			string returnItem = this.ListBillItem
				.Where(v1 => StringUtils.EqualsIgnoreCase(v1.FormID, value.ToString()))
				.Select(v1 => v1.Name).FirstOrDefault();
			return returnItem;
		}


		/// <summary>
		/// 功能控制
		/// NOTE:唯一序列化对象改变序列
		/// </summary>
		/// <value></value>
		/// <returns></returns>
		[SimpleProperty]
		[DefaultValue(62543)]
		public override int FunControl
		{
			get
			{
				return _funControl;
			}
			set
			{
				// Follows the same order as the status field: filter, then MustIncludeFunControl,
				// then store.
				_funControl = FilterFunControl(value);
				_funControl = MustIncludeFunControl(_funControl);
			}
		}

		protected override int DefaultFunControl
		{
			get
			{
				return 62543;
			}
		}
		/// <summary>
		/// 应该从当前功能中去掉的功能控制.(非必选功能,必须从这个方法中去掉.)
		/// 自定义的字段开放了这个方法让之重写.
		/// </summary>
		/// <returns></returns>
		protected override int FilterFunControl(int funControl)
		{
			// Applies the base filter first, then also removes bulk edit, clearing its bits only
			// when all of them are set.
			funControl = base.FilterFunControl(funControl);
			if ((funControl & FUNCONTROL_BULK_EDIT) == FUNCONTROL_BULK_EDIT)
			{
				funControl -= FUNCONTROL_BULK_EDIT;
			}
			return funControl;
		}

		/// <summary>
		/// A plain stored value with no minimum, unlike the status field's Editlen.
		/// </summary>
		[SimpleProperty]
		public virtual int Editlen { get; set; }

		/// <summary>
		/// 过滤指定源单ID
		/// </summary>
		[SimpleProperty]
        [DefaultValue(null)]
		public virtual string InvisibleFormIds { get; set; }
	}
}
