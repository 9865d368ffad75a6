/*
 * Adds currency-aware formatting and a control-field check to a decimal field used for amounts.
 * FormatListCellValueByControlField inspects a list row for the control field's symbol columns,
 * keeps the symbol, whether to show it and its position in instance fields, and then defers to the
 * base formatter. GetFormatString reads those same fields, so the last row examined decides how
 * later values on this instance are formatted. Check runs the base checks and adds a warning when
 * the control field key names no field on the form.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.ElementMetadata;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
	/// <summary>
	/// 字段元数据-金额
	/// </summary>
	[Serializable]
	public class AmountField : DecimalField
	{
		/// <summary>
		/// Key under which amount precision is read, returned by GetPrecisionKey.
		/// </summary>
		private const string FIELDKEY_AMOUNTPRECISION = "FAmountDigits";

		/// <summary>
		/// 构造函数
		/// </summary>
		public AmountField()
			: this("")
		{
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="key"></param>
		public AmountField(string key)
			: base(key)
		{
			this.ElementType = 21;
			this.IsUseRegion = true;
		}


		/// <summary>
		/// 采用金额区域,默认为true
		/// </summary>
		[Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute()]
		[System.ComponentModel.DefaultValue(true)]
		public override bool IsUseRegion
		{
			get
			{
				return base.IsUseRegion;
			}
			set
			{
				base.IsUseRegion = value;
			}
		}

		/// <summary>
		/// 数据类型
		/// </summary>
		[Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute]
		[System.ComponentModel.DefaultValue(21)]
		public override int ElementType { get => base.ElementType; set => base.ElementType = value; }


		/// <summary>
		/// 获取精度KEY
		/// </summary>
		/// <returns></returns>
		protected override string GetPrecisionKey()
		{
			return FIELDKEY_AMOUNTPRECISION;
		}

		/// <summary>
		/// 转换成金额格式的字符串
		/// </summary>
		/// <param name="value">格式化的decimal值</param>
		/// <param name="args">格式化的参数类</param>
		/// <returns></returns>
		public override string GetFormatString(decimal value, NumberFormatArgs args)
		{
			// The region format is cloned so the pattern and symbol changes below stay local to
			// this call.
			NumberFormatInfo numberFormat = args.Region.NumberFormat.Clone() as NumberFormatInfo;
			if (this.needControlSymbol == true)
			{
				args.CurrencySymbol = this.CSymbol;
				args.IsCurrency = true;
				// Only formatorder 1 and 2 change the currency patterns; any other value keeps the
				// region's.
				if (this.formatorder == 1)
				{
					numberFormat.CurrencyNegativePattern = 2;
					numberFormat.CurrencyPositivePattern = 0;
				}
				else if (this.formatorder == 2)
				{
					numberFormat.CurrencyNegativePattern = 5;
					numberFormat.CurrencyPositivePattern =1;
				}
			}

			//尽量避免空值
			numberFormat.CurrencySymbol = string.IsNullOrEmpty(args.CurrencySymbol) ? "" : args.CurrencySymbol;
			// Digits overrides the decimal counts only within 1..99, while the format string below
			// still uses args.Digits as given.
			if (args.Digits > 0 && args.Digits <= 99)
			{
				numberFormat.CurrencyDecimalDigits = args.Digits;
				numberFormat.NumberDecimalDigits = args.Digits;
			}

			// Example: 1234.5 with Digits 2, symbol "$" and formatorder 0 gives "$1,234.50" under
			// comma grouping; formatorder 2 gives "1,234.50$".
			string formatString = "N" + args.Digits.ToString();
			string retStr = value.ToString(formatString, numberFormat);
			// The position test reads formatorder even when needControlSymbol is false, so a value
			// kept from an earlier row still moves the symbol.
			if (formatorder == 2) {
				return retStr+ numberFormat.CurrencySymbol; 
					}
			else
			{
				return numberFormat.CurrencySymbol + retStr;
			}

		}
		/// <summary>
		/// 格式化为金额类型显示字符串: PK选择栏
		/// 如果金额类型字段存在一个ControlField,特殊显示
		/// </summary>
		/// <param name="value"></param>
		/// <param name="iListModel"></param>
		/// <param name="dr"></param>
		/// <param name="createArgsFunc"></param>
		/// <param name="scale"></param>
		/// <returns></returns>
		public override string FormatListCellValueByControlField(decimal value, IDynamicFormModel iListModel, IDataRow dr, Func<int, NumberFormatArgs> createArgsFunc, out int scale)
		{
			scale = 0;
			if (this.ControlField != null)
			{
				string isShowCsymbolKey = ControlFieldKey + "_FIsShowCSymbol";
				// For a control field key FCur the row needs non-null FCur_FIsShowCSymbol, a
				// non-null FCur_Ref whose IsShowCSymbol reads true, and an FCur_FSysmbol column.
				if (dr != null && dr.ColumnContains(isShowCsymbolKey) && dr[isShowCsymbolKey] != null
					   && dr.ColumnContains(ControlFieldKey + "_Ref") && dr[ControlFieldKey + "_Ref"] != null
					   && Convert.ToBoolean((dr[ControlFieldKey + "_Ref"] as DynamicObject)["IsShowCSymbol"].ToString())
					   && dr.ColumnContains(ControlFieldKey + "_FSysmbol"))
				{
					var csymbolValue = dr[ControlFieldKey + "_FSysmbol"];
					this.CSymbol = csymbolValue == null ? "" : csymbolValue.ToString();
					this.needControlSymbol = true;
					string fKey = ControlFieldKey + "_FFormatOrder";
					// A missing, null or non-integer FFormatOrder column yields 0, the symbol in
					// front.
					if (dr.ColumnContains(fKey) && dr[fKey] != null && int.TryParse(dr[fKey].ToString(), out formatorder))
					{
					}
					else {
						 formatorder = 0;//0 为符号在前
					}
				}
				else
				{
					// A failed test clears the symbol; with no ControlField only the flag is
					// cleared, leaving CSymbol and formatorder from earlier calls.
					this.CSymbol = "";
					this.needControlSymbol = false;
				}
 
			}
			else
				this.needControlSymbol = false;

			return base.FormatListCellValueByControlField(value, iListModel, dr, createArgsFunc, out scale);
		}


		#region 元数据合法性检测
		/// <summary>
		/// 元数据合法性检测
		/// </summary>
		/// <param name="metadata">元数据</param>
		/// <param name="currentLocaleId">语言Id</param>
		/// <param name="propertys">要检测的属性定义,为null则检测全部</param>
		/// <param name="isv"></param>
		/// <returns>检测结果</returns>
		/// <remarks></remarks>
		public override PropertyCheckResult Check(AbstractBusinessMetadata metadata, int currentLocaleId, List<ElementProperty> propertys, ISV isv)
		{
			PropertyCheckResult checkResult = base.Check(metadata, currentLocaleId, propertys, isv);
			// Control-field findings are appended to the base result, so callers get both in one
			// PropertyCheckResult.
			CheckControlField(metadata, propertys, checkResult);
			return checkResult;
		}

		/// <summary>
		/// 检测金额字段的控制字段是否正确
		/// </summary>
		/// <param name="metadata"></param>
		/// <param name="propertys"></param>
		/// <param name="checkResult"></param>
		private void CheckControlField(AbstractBusinessMetadata metadata, List<ElementProperty> propertys, PropertyCheckResult checkResult)
		{
			string checkProperty = "ControlFieldKey";
			ElementProperty controlFieldProperty = null;

			//属性不存在
			if (!TryGetPropertyDefine(propertys, checkProperty, out controlFieldProperty))
			{
				// The check runs only when TryGetPropertyDefine finds the ControlFieldKey property
				// among those requested.
				return;
			}
			FormMetadata formMetadata = metadata as FormMetadata;
			if (formMetadata == null)
			{
				return;
			}
			Field field = formMetadata.BusinessInfo.GetField(this.ControlFieldKey);
			// An unresolved key adds a localized warning, not an error, naming the property and
			// this field.
			if (field == null)
			{//属性为空
				string message = string.Format(ResManager.LoadKDString("建议设置{0}", "002024030022806", SubSystemType.BOS), controlFieldProperty.Name.ToString());
				checkResult.Add(message, metadata.Id, metadata.Name.ToString(), this.Key, this.Name.ToString(), checkProperty, controlFieldProperty.Name.ToString(), PropertyCheckResultRow.CheckResultType.Warning);
			}
		}
		#endregion
	}
}
