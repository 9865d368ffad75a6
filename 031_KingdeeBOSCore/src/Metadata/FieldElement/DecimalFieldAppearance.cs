/*
 * Builds the client-side description of a decimal field and formats its values for lists.
 * CreateEditorControl turns the field's precision, range, format and region settings into the
 * editor's JSON. GetBindValue produces the bound value and, when masking applies, a masked value
 * and display model. GetBindStateCore first lets a base-data control field's controller refresh
 * this field, then writes scale and region number format into the state. List cells are formatted
 * at real precision, with DisplayFormatString, or with the control field's precision.
 * GetFormatListCellValueHandle makes that choice once per column and returns a delegate for each
 * cell.
 */
using Kingdee.BOS.Core.Cvp.Mk;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.ComponentModel;
using System.Globalization;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
	/// <summary>
	/// 小数控件外观描述类
	/// </summary>
	[Serializable]
	public class DecimalFieldAppearance : FieldAppearance
	{

		/// <summary>
		/// 构造
		/// </summary>
		public DecimalFieldAppearance() : this("")
		{
		}

		/// <summary>
		/// 构造
		/// </summary>
		/// <param name="key">控件key</param>
		public DecimalFieldAppearance(string key) : base(key)
		{
			// 编辑器默认右对齐
			this.DefaultTextAlign = TEXTALIGN_RIGHT;
			// Matches the DefaultValue(2) declared on ElementType; subclasses overwrite it after
			// this constructor has run.
			this.ElementType = 2;
		}

		/// <summary>
		/// 元素类型
		/// </summary>
		[SimpleProperty]
		[DefaultValue(2)]
		public override int ElementType
		{
			get { return base.ElementType; }
			set
			{
				base.ElementType = value;
			}
		}

		/// <summary>
		/// 空白水印
		/// </summary>
		[SimpleProperty]
		public LocaleValue EmptyText { get; set; }

		/// <summary>
		/// 样式：关联EXT的“Style”键，详见官方文档
		/// </summary>
		[SimpleProperty]
		public string StyleKey { get; set; }
        
        /// <summary>
        /// 设置鼠标样式
        /// </summary>
        [SimpleProperty]
        public int CursorStyle { get; set; }

		/// <summary>
		/// 字段定义
		/// </summary>
		public new DecimalField Field
		{
			// A null base field passes through as null, but a base field that is not a
			// DecimalField makes this cast throw InvalidCastException.
			get { return (DecimalField)base.Field; }
			set { base.Field = value; }
		}

		/// <summary>
		/// 创建过滤编辑器控件
		/// </summary>
		/// <returns></returns>
		public override JSONObject CreateFilterEditorControl()
		{
			JSONObject jfield = base.CreateFilterEditorControl();
			// The filter editor always hides zero and shows real precision, whatever the field's
			// own settings are.
			jfield.Put("isZeroShow", false);
			jfield.Put("dsplayByReallyPrecision", true);
			return jfield;
		}

		/// <summary>
		/// 获取编辑器类型
		/// </summary>
		/// <returns></returns>
		public override string GetEditorXType()
		{
			return "numberfield";
		}

		public override string GetCompareType()
		{
			return "2";
		}

		/// <summary>
		/// 创建编辑器控件
		/// </summary>
		/// <returns></returns>
		public override JSONObject CreateEditorControl()
		{
			JSONObject editor = base.CreateEditorControl();
			// Sets xtype to numberfield whatever the base editor put there.
			editor.Put("xtype", "numberfield");

			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(EmptyText))
			{
				editor.Put(KeyConst.EMPTYTIP, EmptyText.ToString());
			}
			editor.Put("numtype", "D");
			// The precision, range, format and style keys are written only when a field is
			// attached; otherwise the editor holds only the base keys plus xtype, the empty tip
			// and numtype.
			if (Field != null)
			{
				editor.Put("decimalScale", Field.FieldPrecision);
				editor.Put(FS_PRECISION, Field.FieldScale);
				// Integer digits are total precision minus scale; for example, FieldPrecision 23
				// and FieldScale 10 give a decimalIntLength of 13.
				editor.Put("decimalIntLength", Field.FieldPrecision - Field.FieldScale);
				editor.Put("isZeroShow", Field.IsZeroShow());
				// These two flags are written only when true, so a false setting leaves the key
				// out of the editor.
				if (Field.DisplayByReallyPrecision)
				{
					editor.Put("dsplayByReallyPrecision", Field.DisplayByReallyPrecision);
				}

				if (Field.ReallyPrecisionTakeFormat)
				{
					editor.Put("reallyPrecisionTakeFormat", Field.ReallyPrecisionTakeFormat);
				}
				double maxValue;
				// A bound is sent only when the scope text parses as a double, and the original
				// string is sent rather than the parsed number; empty or non-numeric scopes leave
				// that side unbounded.
				if (double.TryParse(Field.GetMaxDataScope(), out maxValue))
				{
					editor.Put("maxValue", Field.GetMaxDataScope());
					editor.Put("maxScopeMark", Field.GetMaxDataScopeMark());
				}

				double minValue;
				if (double.TryParse(Field.GetMinDataScope(), out minValue))
				{
					editor.Put("minValue", Field.GetMinDataScope());
					editor.Put("minScopeMark", Field.GetMinDataScopeMark());
				}
				editor.Put("displayFormatString", this.DisplayFormatString);
				editor.Put("mask", this.Mask);

				if (this.ShowSpinButton)
				{
					editor.Put("showspinbutton", this.ShowSpinButton);
				}
				// NeedUpdateScale is false here when the field has no entity, or when it shares a
				// non-header entity with its control field; only then does the editor get the
				// control field key as precisionField.
				if (!NeedUpdateScale()
					&& Field != null && Field.ControlField != null)
				{
					editor.Put("precisionField", this.Field.ControlField.Key);
				}
				// isuseregion is always written, true or false, unlike the optional flags above.
				if (Field.IsUseRegion)
				{
					editor["isuseregion"] = true;

				}
				else
				{
					editor["isuseregion"] = false;
				}
				if (!string.IsNullOrWhiteSpace(this.StyleKey))
				{
					editor.Put("stylekey", this.StyleKey);
				}
				
                // A CursorStyle of 0 counts as unset and is not sent.
                if (this.CursorStyle != 0)
                {
                    editor.Put("cursorStyle", this.CursorStyle);
                }
			}
			
			return editor;
		}

		/// <summary>
		/// 获取绑定值
		/// </summary>
		/// <param name="arg"></param>
		/// <returns></returns>
		public override JSONObject GetBindValue(ControlBindValueArgs arg)
		{
			JSONObject bind = base.GetBindValue(arg);
			// A missing field definition is a metadata error and throws, so every later step can
			// dereference Field.
			if (Field == null)
			{
				throw new KDException(FormErrorCode.FieldMeteDataError, string.Format(ResManager.LoadKDString("字段名为{0}的字段元数据异常，请检查元数据!", "00215199030034635", Kingdee.BOS.Resource.SubSystemType.FORM), Key));
			}
			else
			{
				object value = Field.GetFieldValue(arg.RowData);
				// The masked path runs only when the view is not already showing masked data and
				// GetIsNeedMk approves the current value.
				if (!arg.ShowMskData && GetIsNeedMk(value))
				{
					string noZeroValue = FieldFormatterUtil.GetNoZeroString(value.GetString());
					object cvpMk = null;
					//保留小数位数需要为 0 且零值不显示时，cvpmk 赋值为空，对应输入值为空时，cvpmk 不显示项
					if ("0".Equals(noZeroValue) && !Field.IsZeroShow())
					{
						cvpMk = "";
					}
					else
					{
						cvpMk = arg.View.GetMkValue(noZeroValue, Field.Key, CvpMkShowType.IsMkForm);
					}

					bind[FS_ISMK] = true;
					// For fields outside header entities, the real number is replaced by 0, so
					// only the mask value carries the data; header fields keep the value set by
					// the base.
					if (!(Field.Entity is HeadEntity || Field.Entity is SubHeadEntity))
					{
						bind[FS_VALUE] = 0;
					}

					bind[FS_MKVAL] = cvpMk;
					var mkscheme = Field.CvpMkScheme;
					bind[FS_MKMODEL] = IsSameMkType("1") ? (int)CvpMkShowModel.ShowMkWithoutValue : (int)CvpMkShowModel.ShowValueWithMk;
				}
				else
				{
					// Outside the masked path, mask type "1" zeroes the value while masked data is
					// shown and masking is not ignored; otherwise the raw value is bound, with
					// null as 0.
					if (arg.ShowMskData && !arg.IgnoreMsking && IsSameMkType("1"))
					{
						bind[FS_VALUE] = 0;
					}
					else
					{
						if (value != null)
						{

							bind[FS_VALUE] = value;
						}
						else
						{
							bind[FS_VALUE] = 0;
						}
					}
				}
			}
			// Showing masked data overrides any mask model chosen above.
			if (arg.ShowMskData)
			{
				bind[FS_MKMODEL] = (int)CvpMkShowModel.ShowMkWithValue;
			}
			return bind;
		}

		/// <summary>
		/// 获取精度
		/// </summary>
		/// <param name="view"></param>
		/// <param name="row"></param>
		/// <returns></returns>
		public virtual short GetScale(IDynamicFormView view, int row)
		{
			// When the control field is a base-data field, its controller computes the scale
			// through GetScaleArgs; otherwise the scale comes from the row's DecimalFieldEditor.
			var baseDataField = this.Field.ControlField as BaseDataField;
			if (baseDataField != null)
			{
				BasedataController.Args.GetScaleArgs e = new BasedataController.Args.GetScaleArgs(view, baseDataField, this.Field, row);
				baseDataField.Controller.GetScale(e);
				return e.Scale;
			}
			else
			{
				var fieldModel = view.GetFieldEditor<DecimalFieldEditor>(this.Key, row);
				return fieldModel.Scale;
			}
			
		}

		internal virtual JSONObject GetNumberFormatInfoJSONObject(IDynamicFormView view, int row)
		{
			JSONObject numberFormat = new JSONObject();
			// Wraps SetNumberFormatInfo for a specific row and returns the format in a fresh
			// object.
			SetNumberFormatInfo(view, numberFormat, row);
			return numberFormat;
		}

		/// <summary>
		/// 获取绑定状态
		/// </summary>
		/// <param name="view"></param>
		/// <returns></returns>
		public override JSONObject GetBindStateCore(IDynamicFormView view)
		{
			if (Field == null)
			{
				throw new KDException(FormErrorCode.FieldMeteDataError, string.Format(ResManager.LoadKDString("字段名为{0}的字段元数据异常，请检查元数据!", "00215199030034635", Kingdee.BOS.Resource.SubSystemType.FORM), Key));
			}
			
			// The control field's controller refreshes this field's view before the base state and
			// scale are read, so the scale read below is already updated.
			if (this.Field.ControlField != null && NeedUpdateScale())
			{
				FieldAppearance fieldAppearance = view.LayoutInfo.GetFieldAppearance(this.Field.ControlFieldKey);
				// -1 means no particular row; a real row index is looked up only when the field
				// sits in a sub-entry.
				int entryCurrentRow = -1;
				// 当前字段处在子单据体中
				if (this.Field.Entity is SubEntryEntity)
				{
					// 控制字段必须存在
					if (fieldAppearance == null)
					{
						// 元数据异常
						throw new KDException(FormErrorCode.FieldMeteDataError, string.Format(ResManager.LoadKDString("字段名为{0}的字段对应的控制字段{1}异常，请检查元数据!", "00215199000010950", Kingdee.BOS.Resource.SubSystemType.FORM), Field.Key, Field.ControlFieldKey));
					}
					// Uses the current row of the entity that holds the control field, not the
					// entity of this field.
					entryCurrentRow = view.Model.GetEntryCurrentRowIndex(fieldAppearance.Field.Entity.Key);
				}
				// The cast below throws InvalidCastException if the control field is not a
				// BaseDataField.
				BasedataController.Args.UpdateViewArgs args = new BasedataController.Args.UpdateViewArgs(view, fieldAppearance, entryCurrentRow, null);
				args.UpdateField = this.Field;
				((BaseDataField)this.Field.ControlField).Controller.UpdateView(args);
			}

			JSONObject bindState = base.GetBindStateCore(view);
			//小数点个数
			short scale = view.StyleManager.GetScale(this);
			// A negative scale from the style manager is ignored, which leaves whatever precision
			// the base state already holds.
			SetFieldPrecision(bindState, scale);
			// Number format info is added only for fields that are not in an EntryEntity.
			if (!(this.Field.Entity is EntryEntity))
			{
				SetNumberFormatInfo(view, bindState, -1);
			}
			return bindState;
		}

		/// <summary>
		/// 设置数量格式信息
		/// </summary>
		/// <param name="view"></param>
		/// <param name="state"></param>
		/// <param name="rowIndex"></param>
		protected virtual void SetNumberFormatInfo(IDynamicFormView view, JSONObject state, int rowIndex)
		{
			// Without a region nothing is written, and the client gets no separator or sign
			// settings.
			if (view.Context.Region != null)
			{
				NumberFormatInfo numberInfo = view.Context.Region.NumberFormat;
				JSONObject formatInfo = new JSONObject();
				// 小数点分隔符
				formatInfo.Put("NDSeparator", numberInfo.NumberDecimalSeparator);
				// 千位分隔符
				formatInfo.Put("NGSeparator", numberInfo.NumberGroupSeparator);
				formatInfo.Put("NNPattern", numberInfo.NumberNegativePattern);
				formatInfo.Put("NSign", numberInfo.NegativeSign);

				// The format is stored as a JSON string, not as a nested object.
				state.Put(FS_NUMFMTINFO, formatInfo.ToJSONString());
			}
		}

		/// <summary>
		/// 设置字段精度
		/// </summary>
		/// <param name="state"></param>
		/// <param name="scale"></param>
		protected virtual void SetFieldPrecision(JSONObject state, short scale)
		{
			if (scale >= 0)
			{
				state.Put(FS_PRECISION, scale);
			}
		}

		/// <summary>
		/// 获取单元格绑定状态的模糊值
		/// </summary>
		/// <param name="view"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		protected override object GetCellBindStateMkValue(IDynamicFormView view, object value)
		{
			object mkValue = null;
			string noZeroValue = FieldFormatterUtil.GetNoZeroString(value.GetString());
			// Uses the same zero rule as GetBindValue: a hidden zero gets an empty mask value.
			if ("0".Equals(noZeroValue) && !Field.IsZeroShow())
			{
				mkValue = "";
			}
			else
			{
				mkValue = view.GetMkValue(noZeroValue, Field.Key, CvpMkShowType.IsMkForm);
			}

			return mkValue;
		}


		public virtual string FormatDisplayValue(BusinessInfo info, DynamicObject dataObject, string value, short iDecimal)
		{
			string cellValue = value;
			// The value is reformatted only when it is non-blank and its digit count after '.'
			// differs from iDecimal; for example, "1,234.5" with iDecimal 2 becomes "1234.50" once
			// the commas are removed.
			if (value.Trim().Length != 0 && value.Length - value.IndexOf(".") - 1 != iDecimal)
			{
				value = value.Replace(",", "");
				// Decimal.Parse throws FormatException if the text, with commas removed, is not a
				// number.
				decimal svalue = Decimal.Parse(value);
				if (iDecimal == -1)
				{
					// With iDecimal -1 the value keeps up to ten decimals and drops trailing
					// zeros, so 1.50 becomes "1.5".
					cellValue = GetReallyPrecisionString(svalue.ToString("#0.##########"));
				}
				else
				{
					cellValue = string.Format("{0:F" + iDecimal + "}", svalue);
				}
			}
			return cellValue;
		}

		/// <summary>
		/// 格式化单元格显示值
		/// </summary>
		/// <param name="value">值</param>
		/// <param name="view">视图</param>
		/// <param name="dr">行数据</param>
		/// <returns>显示值</returns>
		public override string FormatListCellValue(object value, IDynamicFormView view, IDataRow dr)
		{
			// Null, empty or whitespace values show as an empty string.
			if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
			{
				return "";
			}
			decimal decValue = Convert.ToDecimal(value);
            bool isQtyValuePrecision = true;
            
            // Only a QtyField can turn precision control off; every other field is treated as
            // precision-controlled.
            if (this.Field is QtyField)
            {
                isQtyValuePrecision = ((QtyField)this.Field).IsControlPrecision;
            }

			if (!isQtyValuePrecision)
			{
				// Real precision: 2.500 is shown as "2.5".
				return GetReallyPrecisionString(decValue.ToString("#0.##########"));
			}
			else
			{
				// DisplayFormatString is used only when region formatting is off; otherwise the
				// control field's precision and the region's number format decide the result.
				if (!this.Field.IsUseRegion && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.DisplayFormatString))
				{
					return decValue.ToString(this.DisplayFormatString);
				}
				else
				{
					CultureInfo region = view.Context.Region;
					int scale;
					string ret = this.Field.FormatListCellValueByControlField(decValue, view.Model, dr,
						digits => new NumberFormatArgs(region, digits), out scale);

					return ret;
				}
			}
		}

		/// <summary>
		/// 获取单元格显示值的格式化方法
		/// </summary>
		/// <param name="lh">列信息</param>
		/// <param name="listRow">行信息</param>
		/// <param name="view">视图</param>
		/// <returns>格式化方法</returns>
		public override Func<IDataRow, object, string> GetFormatListCellValueHandle(ListHeader lh, ListRow listRow, IDynamicFormView view)
		{

            // Makes the same three-way choice as FormatListCellValue, but only once per column,
            // and the returned delegates also blank out zeros when the field hides zero.
            bool isQtyValuePrecision = true;
            if (this.Field is QtyField)
            {
                isQtyValuePrecision = ((QtyField)this.Field).IsControlPrecision;
            }

			if (!isQtyValuePrecision)
			{
				return (dr, value) =>
				{
					if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
					{
						return string.Empty;
					}
					decimal decValue = Convert.ToDecimal(value);
					if (!this.Field.IsZeroShow() && decValue == 0)
					{
						return string.Empty;
					}
					string retValue = GetReallyPrecisionString(decValue.ToString("#0.##########"));
                    int scale =0 ;
                    // Counts the digits after '.' in the real-precision text so that region
                    // formatting keeps exactly that many; for example, 3.140 becomes "3.14" and a
                    // scale of 2, while a value with no '.' gets a scale of 0.
                    if (retValue.IndexOf('.') > 0)
                    {
                        scale = retValue.Length - (retValue.IndexOf('.') + 1);
                    }
                    retValue = FieldFormatterUtil.GetDecimalFormatString(decValue, new NumberFormatArgs(view.Context.Region, scale));
					return retValue;
				};
			}
			else
			{
				if (!this.Field.IsUseRegion && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.DisplayFormatString))
				{
					return (dr, value) =>
					{
						if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
						{
							return string.Empty;
						}
						decimal decValue = Convert.ToDecimal(value);
						if (!this.Field.IsZeroShow() && decValue == 0)
						{
							return string.Empty;
						}

						string ret = decValue.ToString(this.DisplayFormatString);
						// In list views, the list's zero display parameter adds a GetNoZeroString
						// pass over the formatted text.
						if (view is IListView && ParameterUtils.ZeroDisp((IListView)view))
						{
							ret = FieldFormatterUtil.GetNoZeroString(ret);
						}
						return ret;
					};
				}
				else
				{

					// The region is read once, when the handle is built, not once per cell.
					CultureInfo region = view.Context.Region;
					Func<IDataRow, decimal, string> getRetValueHandle =
						this.Field.GetFormatListCellValueByControlFieldHandle1(view, lh, listRow, view.Model,
						digits => new NumberFormatArgs(region, digits));

					return GetFuncValue(view, getRetValueHandle);
				}
			}
		}

		private Func<IDataRow, object, string> GetFuncValue(IDynamicFormView view, Func<IDataRow, decimal, string> getRetValueHandle)
		{
			// Formats each cell through the control-field handle, then applies GetNoZeroString in
			// list views when HideTailZero is set, when ZeroDisp applies, or when the field
			// displays real precision.
			return (dr, value) =>
			{
				if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
				{
					return "";
				}
				decimal decValue = Convert.ToDecimal(value);
				string ret = getRetValueHandle(dr, decValue).ToString();

				if (view is IListView)
				{
					if (GetNumberListHideTailZ((IListView)view) || ParameterUtils.ZeroDisp((IListView)view) || Field.DisplayByReallyPrecision)
					{
						ret = FieldFormatterUtil.GetNoZeroString(ret);
					}
				}
				return ret;
			};
		}
		/// <summary>
		/// 返回真实精度字符串
		/// </summary>
		/// <param name="strvalue"></param>
		/// <returns></returns>
		protected string GetReallyPrecisionString(string strvalue)
		{
			// An empty string is shown as "0".
			if (strvalue.Length == 0)
			{
				return "0";
			}
			return strvalue;
		}

		internal bool NeedUpdateScale()
		{
			Entity fe = this.Field.Entity;
			if (fe == null)
			{
				return false;
			}
			if (this.Field.ControlField == null)
			{
				return false;
			}
			Entity ctrole = this.Field.ControlField.Entity;

			//不是同一个Entity或者都在HeadEntity或SubHeadEntity
			return !fe.Equals(ctrole) || (IsHeadEntity(fe) && IsHeadEntity(ctrole));
		}

		private static bool IsHeadEntity(Entity fieldEntity)
		{
			return fieldEntity is SubHeadEntity || fieldEntity is HeadEntity;
		}

		//当前字段是否启用隐藏小数末尾0
		private bool GetNumberListHideTailZ(IListView view)
		{
			// Only a non-null HideTailZero open parameter that converts to true enables hiding; a
			// missing parameter means false.
			if (view.OpenParameter.GetCustomParameter(strHideTailZero) != null && Convert.ToBoolean(view.OpenParameter.GetCustomParameter(strHideTailZero)))
			{
				return true;
			}
			return false;
		}

		public static bool GetNumberListHideTailZ(Context ctx)
		{
			return false;
		}

		//隐藏小数末尾0
		private static string strHideTailZero = "HideTailZero";
	}
}
