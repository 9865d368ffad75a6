/*
 * Defines quantity field metadata on top of decimal fields, along with a disassembly variant,
 * their appearances, and a mobile field with an overridable setter. Constructors set flags and
 * element types to match their DefaultValue attributes, because those attributes do not set a
 * value by themselves. Designer checks warn when the control field or base-quantity field key does
 * not resolve in the form. A property-changing check stops two quantity fields from binding the
 * same write-back base-quantity field. The appearances turn the flags into editor JSON, and the
 * disassembly appearance is visible and editable only in the DISASSEMBLY status.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    [Serializable]
	public class QtyField : DecimalField
	{
		public QtyField() : this("") { }
		/// <summary>
		/// The element type and the three true flags match the DefaultValue attributes declared
		/// below, so a new field equals one loaded with those defaults omitted.
		/// </summary>
		public QtyField(string key) : base(key)
		{
			ElementType = 22;
			IsUseRegion = true;
			ReCalcateByUnit = true;
			IsControlPrecision = true;
		}

		/// <summary>
		/// Precision key returned by GetPrecisionKey in place of the base decimal field's key.
		/// </summary>
		private const string FIELDKEY_PRECISION = "FPrecision";

		/// <summary>
		/// 是否使用区间
		/// </summary>
		[SimpleProperty]
		[DefaultValue(true)]
		public override bool IsUseRegion { get => base.IsUseRegion; set => base.IsUseRegion = value; }

		/// <summary>
		/// 是否控制小数位数
		/// </summary>
		[SimpleProperty]
		[DefaultValue(true)]
		public bool IsControlPrecision { get; set; }

		/// <summary>
		/// 元素类型
		/// </summary>
		[SimpleProperty]
		[DefaultValue(22)]
		public override int ElementType
		{
			// Re-declared only so the SimpleProperty and DefaultValue attributes apply; reads and
			// writes go straight to the base.
			get => base.ElementType;
			set => base.ElementType = value;
		}

		/// <summary>
		/// 基本单位数量字段
		/// </summary>
		[SimpleProperty]
		public string BaseQtyFieldKey { get; set; }

		/// <summary>
		/// 舍入类型
		/// </summary>
		[SimpleProperty]
		[DefaultValue(0)]
		public int RoundType { get; set; }

		/// <summary>
		/// 根据目标单位重算基本单位
		/// </summary>
		[SimpleProperty]
		[DefaultValue(true)]
		public bool ReCalcateByUnit { get; set; }

		protected override string GetPrecisionKey()
		{
			return FIELDKEY_PRECISION;
		}

        /// <summary>
        /// Adds the control-field and base-quantity-field warnings to the inherited result. Each
        /// check is skipped unless the metadata is a FormMetadata and the property list defines
        /// that property.
        /// </summary>
        public override PropertyCheckResult Check(AbstractBusinessMetadata metadata, int currentLocaleId, List<ElementProperty> propertys, ISV isv)
        {
            PropertyCheckResult result = base.Check(metadata, currentLocaleId, propertys, isv);

			// 反控字段
			CheckControlField(metadata, propertys, result);

			// 基本单位数量字段
			CheckBaseQtyField(metadata, propertys, result);

			return result;
		}

		/// <summary>
		/// Warns with the "suggest setting" message when ControlFieldKey names no field of the
		/// form; it is a warning, not an error, so saving is not blocked by it.
		/// </summary>
		private void CheckControlField(AbstractBusinessMetadata metadata, List<ElementProperty> propertys, PropertyCheckResult checkResult)
		{
			var propertyName = "ControlFieldKey";
			ElementProperty property = null;
			if (!TryGetPropertyDefine(propertys, propertyName, out property))
			{
				return;
			}

			FormMetadata forMd = metadata as FormMetadata;
			if (forMd == null)
			{
				return;
			}

			var field = forMd.BusinessInfo.GetField(this.ControlFieldKey);
			if (field == null)
			{
				string msg = string.Format(ResManager.LoadKDString("建议设置{0}", "002024030022806", SubSystemType.BOS), property.Name.ToString());
				checkResult.Add(msg, metadata.Id, metadata.Name.ToString(), this.Key, this.Name.ToString(),
					propertyName, property.Name.ToString(), PropertyCheckResultRow.CheckResultType.Warning);
			}
		}

		/// <summary>
		/// Same check for BaseQtyFieldKey: a key that does not resolve to a form field gives a
		/// warning.
		/// </summary>
		private void CheckBaseQtyField(AbstractBusinessMetadata metadata, List<ElementProperty> propertys, PropertyCheckResult checkResult)
		{
			var propertyName = "BaseQtyFieldKey";
			ElementProperty property = null;
			if (!TryGetPropertyDefine(propertys, propertyName, out property))
			{
				return;
			}

			FormMetadata forMd = metadata as FormMetadata;
			if (forMd == null)
			{
				return;
			}

			var field = forMd.BusinessInfo.GetField(this.BaseQtyFieldKey);
			if (field == null)
			{
				string msg = string.Format(ResManager.LoadKDString("建议设置{0}", "002024030022806", SubSystemType.BOS), property.Name.ToString());
				checkResult.Add(msg, metadata.Id, metadata.Name.ToString(), this.Key, this.Name.ToString(),
					propertyName, property.Name.ToString(), PropertyCheckResultRow.CheckResultType.Warning);
			}
		}

		/// <summary>
		/// Reacts only when BaseQtyFieldKey changes to a non-blank value on a FormMetadata. If the
		/// new key is not a write-back field key of the form's link entities (ignoring case), the
		/// change passes. If it is, any other quantity field (a different Key) already bound to
		/// that key makes it an error listing them as Name[Key]. For example, if FQty2 already uses
		/// write-back key FBaseQty, setting this field to "fbaseqty" fails.
		/// </summary>
		public override PropertyCheckResult PropertyChangingCheck(AbstractBusinessMetadata info, Kingdee.BOS.Core.Designer.PropertyChangingEventArgs e)
		{
			PropertyCheckResult propertyCheckResult = base.PropertyChangingCheck(info, e);
			if (StringUtils.EqualsIgnoreCase(e.PropertyName, "BaseQtyFieldKey")	// 基本单位数量字段
				&& !ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.Value)
				&& info is FormMetadata)
			{
				FormMetadata bizFormMetaData = (FormMetadata)info;
				List<string> writeBackFieldKeys = new List<string>();
				LinkTableSet linkSet = bizFormMetaData.BusinessInfo.GetForm().LinkSet;
				if (linkSet != null && linkSet.LinkEntitys != null)
				{
					// With no link set the list stays empty, so any value passes the check below.
					writeBackFieldKeys = linkSet.LinkEntitys.SelectMany(a => a.WriteBackFieldKeys).ToList();
				}
				if (!writeBackFieldKeys.Contains(ObjectUtils.GetString(e.Value), StringComparer.OrdinalIgnoreCase))	// 没在联查里
				{
					return propertyCheckResult;
				}
				IEnumerable<QtyField> qList = bizFormMetaData.BusinessInfo.GetFieldList().OfType<QtyField>();
				// Excluding this field's own Key lets it be re-set to the key it already holds
				// without reporting itself.
				List<QtyField> controlList = qList.Where(a => !StringUtils.EqualsIgnoreCase(a.Key, this.Key) && StringUtils.EqualsIgnoreCase(a.BaseQtyFieldKey, ObjectUtils.GetString(e.Value))).ToList();
				if (controlList.Count > 0)
				{
					string msg = string.Format(ResManager.LoadKDString("该基本单位数量字段是控制字段，且已被以下字段({0})绑定，不能重重复绑定", "002024000009128", SubSystemType.BOS), String.Join(",", controlList.Select(a => (string)a.Name + "[" + a.Key + "]").ToArray()));
					propertyCheckResult.AddErrorMsg(msg);
				}
			}
			return propertyCheckResult;
		}
	}

	[Serializable]
	public class DisassemblyQtyField : QtyField
	{
		/// <summary>
		/// Replaces the element type that the QtyField constructor set with 41, matching this
		/// class's DefaultValue.
		/// </summary>
		public DisassemblyQtyField(string key) : base(key)
		{
			ElementType = 41;
		}

		public DisassemblyQtyField() : this("") { }


		
		/// <summary>
		/// 元素类型
		/// </summary>
		[SimpleProperty]
		[DefaultValue(41)]
		public override int ElementType
		{
			get => base.ElementType;
			set => base.ElementType = value;
		}
		/// <summary>
		/// 拆单控制字段（一个公式操作符）
		/// </summary>
		[SimpleProperty]
		public string DisassemblyControlFieldAction { get; set; }
		/// <summary>
		/// 拆开规则
		/// </summary>
		[CollectionProperty]
		public List<FormBusinessService> DisassemblyConvertRulesActions { get; set; }
		/// <summary>
		/// 合并规则
		/// </summary>
		[CollectionProperty]
		public List<FormBusinessService> MergeConvertRulesActions { get; set; }


		/// <summary>
		/// Sorts each non-empty rule list in place by ascending Seq before the base EndInit runs.
		/// List.Sort is not stable, so rules that share a Seq have no guaranteed relative order.
		/// </summary>
		public override void EndInit()
		{
			if (DisassemblyConvertRulesActions != null && DisassemblyConvertRulesActions.Count > 0)
			{
				this.DisassemblyConvertRulesActions.Sort((x, y) => x.Seq - y.Seq);
			}
			if (MergeConvertRulesActions != null && MergeConvertRulesActions.Count > 0)
			{
				this.MergeConvertRulesActions.Sort((x, y) => x.Seq - y.Seq);
			}
			base.EndInit();
		}
	}

	[Serializable]
	public class QtyFieldAppearance : DecimalFieldAppearance
	{
		public QtyFieldAppearance() : this("") { }
		public QtyFieldAppearance(string key) : base(key)
		{
			ElementType = 22;
		}

		/// <summary>
		/// 元素类型
		/// </summary>
		[SimpleProperty]
		[DefaultValue(22)]
		public override int ElementType
		{
			get => base.ElementType;
			set => base.ElementType = value;
		}

		/// <summary>
		/// When ControlFieldKey resolves to a base-data field, that field's controller first
		/// rewrites the raw value through FormatChildValueArgs, and the result is then formatted as
		/// a decimal. Any other control field, or none, formats the value directly.
		/// </summary>
		public override string FormatDisplayValue(BusinessInfo info, DynamicObject dataObject, string value, short iDecimal)
		{
			Field field = info.GetField(this.Field.ControlFieldKey);
			if (field is BaseDataField)
			{
				BaseDataField baseField = field as BaseDataField;
				var e = new Core.BasedataController.Args.FormatChildValueArgs(info, dataObject, this.Field, value);
				baseField.Controller.FormatChildDisplayValue(e);
				return base.FormatDisplayValue(info, dataObject, e.Value.ToString(), iDecimal);
			}

			return base.FormatDisplayValue(info, dataObject, value, iDecimal);
		}

		/// <summary>
		/// Writes the precision into the state only when the field controls precision and the scale
		/// is zero or more; otherwise nothing is written, because the base method is not called.
		/// </summary>
		protected override void SetFieldPrecision(JSONObject state, short scale)
		{
			var qf = this.Field as QtyField;
			if (qf.IsControlPrecision && scale >= 0)
			{
				state.Put(FS_PRECISION, scale);
			}
		}

		/// <summary>
		/// Writes both flags explicitly as true or false, so the client always receives isuseregion
		/// and isControlPrecision with the decimal editor settings.
		/// </summary>
		public override JSONObject CreateEditorControl()
		{
			JSONObject dcf = base.CreateEditorControl();
			var qf = this.Field as QtyField;
			if (qf.IsUseRegion)
			{
				dcf["isuseregion"] = true;
			}
			else
			{
				dcf["isuseregion"] = false;
			}
			if (qf.IsControlPrecision)
			{
				dcf["isControlPrecision"] = true;
			}
			else
			{
				dcf["isControlPrecision"] = false;
			}
			return dcf;
		}
	}
	[Serializable]
	public class DisassemblyQtyFieldAppearance : QtyFieldAppearance
	{
		public DisassemblyQtyFieldAppearance() : this("") { }
		public DisassemblyQtyFieldAppearance(string key) : base(key)
		{
			ElementType = 41;
		}

		/// <summary>
		/// 元素类型
		/// </summary>
		[SimpleProperty]
		[DefaultValue(41)]
		public override int ElementType
		{
			get => base.ElementType;
			set => base.ElementType = value;
		}
		/// <summary>
		/// 拆分单据列表特有可见外观
		/// </summary>
		public override bool IsVisible(OperationStatus operationStatus)
		{
			// Any status other than DISASSEMBLY hides the field.
			if (operationStatus.Equals(OperationStatus.DISASSEMBLY))
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// 拆分单据列表特有可见外观
		/// </summary>
		public override bool IsLocked(OperationStatus operationStatus)
		{
			// The inverse of IsVisible: the field is editable only in the DISASSEMBLY status and
			// locked in all others.
			if (operationStatus.Equals(OperationStatus.DISASSEMBLY))
			{
				return false;
			}
			return true;
		}



		/// <summary>
		/// After the base editor is built, fixed values overwrite its scale, precision and
		/// integer-length settings, so they replace whatever the quantity appearance produced.
		/// </summary>
		public override JSONObject CreateEditorControl()
		{
			JSONObject dcf = base.CreateEditorControl();
			dcf.Put("decimalScale", 23);
			dcf.Put(FS_PRECISION, 10);
			dcf.Put("decimalIntLength", 11);
			return dcf;
		}
    }

	/// <summary>
	/// 移动端单独控件
	/// </summary>
	[Serializable]
	public class MobileField : Field
	{
		/// <summary>
		/// SetFieldValue is routed through the virtual SetMobileFieldValue, whose default just
		/// calls the base Field setter. Derived mobile fields can change how values are stored by
		/// overriding that hook while callers still use SetFieldValue.
		/// </summary>
		public MobileField() : this("") { }
		public MobileField(string key) : base(key) { }

		/// <summary>
		/// 设置字段的值
		/// </summary>
		/// <param name="activeRow">活动行</param>
		internal override void SetFieldValue(IDynamicFormModel model, DynamicObject activeRow, object value)
		{
			SetMobileFieldValue(model, activeRow, value);
		}

		/// <summary>
		/// 设置字段的值
		/// </summary>
		/// <param name="activeRow">活动行</param>
		protected virtual void SetMobileFieldValue(IDynamicFormModel model, DynamicObject activeRow, object value)
		{
			base.SetFieldValue(model, activeRow, value);
		}
	}
}
