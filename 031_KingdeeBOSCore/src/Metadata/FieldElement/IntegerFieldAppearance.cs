/*
 * Adapts the decimal appearance to integer fields. The editor gets precision 0, integer bounds
 * taken from the field's data scope, and "G" as the display format when none is set. The bound
 * value is re-read after the base binding, so it replaces the base value except for a masked 0.
 * Scale is fixed at 0, number format info is never added, and list cells are formatted as Int64
 * values by one shared method.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
	/// <summary>
	/// 单据头整型字段元数据外观描述
	/// </summary>
	[Serializable]
	public class IntegerFieldAppearance : DecimalFieldAppearance
	{
		/// <summary>
		/// 默认显示格式
		/// </summary>
		private const string _DefaultDisplayFormat = "G";

		/// <summary>
		/// 构造
		/// </summary>
		public IntegerFieldAppearance() : this("")
		{
		}

		/// <summary>
		/// 构造
		/// </summary>
		/// <param name="key">控件key</param>
		public IntegerFieldAppearance(string key) : base(key)
		{
			// The base constructor has already set 2, so this assignment replaces it with 3.
			this.ElementType = 3;
		}

		/// <summary>
		/// 元素类型
		/// </summary>
		[DefaultValue(3)]
		[SimpleProperty]
		public override int ElementType
		{
			get { return base.ElementType; }
			set
			{
				base.ElementType = value;
			}
		}

		/// <summary>
		/// 创建编辑器控件
		/// </summary>
		/// <returns></returns>
		public override JSONObject CreateEditorControl()
		{
			IntegerField intField = this.Field as IntegerField;
			// The base editor is built first, so these integer keys overwrite its decimal
			// precision, range and format values.
			JSONObject editor = base.CreateEditorControl();
			if (intField == null)
			{
				return editor;
			}
			editor.Put(FS_PRECISION, 0);
			// The integer length is the character count of the maximum scope text; for example,
			// "2147483647" gives 10.
			editor.Put("decimalIntLength", intField.GetMaxDataScope().Length);

			int maxValue;
			if (int.TryParse(intField.GetMaxDataScope(), out maxValue))
			{
				editor.Put("maxValue", intField.GetMaxDataScope());
				editor.Put("maxScopeMark", this.Field.GetMaxDataScopeMark());
				editor.Put("decimalScale", intField.GetMaxDataScope().Length);
			}
			else
			{
				editor.Put("maxValue", DfVisible);
				editor.Put("minScopeMark", this.Field.GetMinDataScopeMark());
				editor.Put("decimalScale", DfVisible.ToString().Length);
			}

			int minValue;
			if (int.TryParse(intField.GetMinDataScope(), out minValue))
			{
				editor.Put("minValue", intField.GetMinDataScope());
			}
			else
			{
				editor.Put("minValue", int.MinValue);
			}
			if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(DisplayFormatString))
			{
				editor.Put("displayFormatString", _DefaultDisplayFormat);
			}
			else
			{
				editor.Put("displayFormatString", this.DisplayFormatString);
			}
			editor.Put("mask", this.Mask);


			if (this.ShowSpinButton)
			{
				editor.Put("showspinbutton", this.ShowSpinButton);
			}
			if ((this.Field as IntegerField).IsUseRegion)
			{
				editor["isuseregion"] = true;

			}
			else
			{
				editor["isuseregion"] = false;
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
			// The value is re-read after the base bind, replacing whatever the base set, except
			// the 0 written for masked values. Null becomes the string "0".
			object value = Field.GetFieldValue(arg.RowData);
			object baseValue;
			decimal baseNumber;
			if (value != null && bind.TryGetValue(FS_VALUE, out baseValue) && baseValue != null
				&& decimal.TryParse(baseValue.ToString(), out baseNumber) && baseNumber == 0)
			{
				// Example: a masked entry row where the base bound 0 and the stored value is 5
				// keeps the 0; if the base bound 7, the value is rewritten from the row.
				return bind;
			}
			if (value != null)
			{

				bind[FS_VALUE] = value;
			}
			else
			{
				bind[FS_VALUE] = "0";
			}
			return bind;
		}

		/// <summary>
		/// 获取精度
		/// </summary>
		/// <param name="view"></param>
		/// <param name="row"></param>
		/// <returns></returns>
		public override short GetScale(IDynamicFormView view, int row)
		{
			// Integer fields always report a scale of 0, whatever the control field is.
			return 0;
		}
		public override string FormatListCellValue(object value, IDynamicFormView view, IDataRow dr)
		{
			if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
			{
				return "";
			}
			// Convert.ToInt64 rounds fractional input to the nearest even integer, so 2.5 becomes
			// 2 and 3.5 becomes 4.
			long decvalue = Convert.ToInt64(value);
			if (!this.Field.IsZeroShow() && long.Parse(decvalue.ToString()) == 0)
			{
				return "";
			}
			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(DisplayFormatString))
			{
				return decvalue.ToString(DisplayFormatString);
			}
			// Without a format string, the original value's own text is returned, not the
			// converted long.
			return value.ToString();
		}

		public override Func<IDataRow, object, string> GetFormatListCellValueHandle(ListHeader lh, ListRow listRow, IDynamicFormView view)
		{
			return (dr, value) =>
			{
				// The header and row arguments are ignored; every cell goes through
				// FormatListCellValue.
				return this.FormatListCellValue(value, view, dr);
			};
		}

		/// <summary>
		/// 设置数量格式信息
		/// </summary>
		/// <param name="view"></param>
		/// <param name="state"></param>
		/// <param name="rowIndex"></param>
		protected override void SetNumberFormatInfo(IDynamicFormView view, JSONObject state, int rowIndex)
		{
		}
	}
}
