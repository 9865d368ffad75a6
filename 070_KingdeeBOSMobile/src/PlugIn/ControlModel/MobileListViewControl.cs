/*
 * Entry grid for the mobile list page whose methods each write a named custom property value: data
 * reset, check-box display, select-all, operated row and cell formats. Setting selected rows also
 * records them in form state, with the focus field, under this control's key. Formats take two
 * routes that both write "format": a single cell property, or a list of format conditions turned
 * into a JSON array.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Objects;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.JSON;

using Kingdee.BOS.Mobile.Metadata;

namespace Kingdee.BOS.Mobile.PlugIn.ControlModel
{
	/// <summary>
	/// 移动平台端列表界面使用的分录控件
	/// </summary>
	public class MobileListViewControl : EntryGrid
	{
		/// <summary>
		/// 重置列表数据
		/// </summary>
		public void SetData()
		{
			// An empty string under "Data" is the reset signal; it carries no row or column scope.
			SetCustomPropertyValue("Data", "");
		}
		/// <summary>
		/// 设置是否显示选择框
		/// </summary>
		/// <param name="blnShow">true-显示 false-不显示</param>
		public void IsShowCheckBox(bool blnShow)
		{
			SetCustomPropertyValue("MobileListIsShowCheckBox", blnShow);
		}
		/// <summary>
		/// 设置全选标识
		/// </summary>
		/// <param name="blnChecked">true-全选 false-全不选</param>
		public void setAllChecked(bool blnChecked)
		{
			SetCustomPropertyValue("MobileListAllChecked", blnChecked);
		}
		/// <summary>
		/// 设置选中行
		/// </summary>
		/// <param name="rowIndexs">行标信息</param>
		public void SetSelectRows(int[] rowIndexs)
		{
			// Marks the rows on the grid first, then records them in form state, which the comment
			// below ties to raising the select-row event.
			SelectRows(rowIndexs);

			//能触发选择行事件
			Dictionary<string, object> dicSelectedRows = new Dictionary<string, object>();
			dicSelectedRows["fieldKey"] = GetFocusField();
			// Indexes are comma-joined, for example {0, 2, 5} gives "0,2,5", and an empty array
			// gives an empty string.
			dicSelectedRows["selRows"] = string.Join<int>(",", rowIndexs);
			// Stored under the control's appearance key, so the entry belongs to this list
			// control.
			FormState.AddSelectedRows(this.ControlAppearance.Key, dicSelectedRows);
		}
		/// <summary>
		/// 设置操作行
		/// </summary>
		/// <param name="position">操作行标识</param>
		public void setSelection(int position)
		{
			SetCustomPropertyValue("selection", position);
		}
		
		/// <summary>
		/// 设置某个单元格控件属性
		/// </summary>
		/// <param name="controlName">控件名称</param>
		/// <param name="propertyName">控件属性名</param>
		/// <param name="propertyValue">控件属性值</param>
		/// <param name="row">行 </param>
		public void SetCustomPropertyValue(string controlName, string propertyName, Object propertyValue, int row)
		{
			// Builds a one-element array; for row 3, column "FName", property "Visible" and value
			// true it gives [{row:3, col:"FName", value:{Visible:true}}].
			JSONArray array = new JSONArray() ;
			JSONObject cad = new JSONObject();
			cad.Put("row", row);
			cad.Put("col", controlName);
			
			JSONObject value = new JSONObject();
			value.Put(propertyName, propertyValue);
			
			cad.Put("value", value);
			array.Add(cad);
				
			// Uses the same "format" property name and entry shape as setFormat.
			SetCustomPropertyValue("format", array);
		}
		/// <summary>
		/// 移动表单格式设置
		/// </summary>
		/// <param name="ListCondition">格式配置条件集合</param>
		public void setFormat(List<MobileFormatCondition> ListCondition)
		{
			// A null list writes nothing, while an empty list still writes an empty array.
			if (ListCondition != null)
			{
				SetCustomPropertyValue("format", GetFormatArray(ListCondition));
			}
		}
		/// <summary>
		/// 解析移动表单格式化条件组建JSON对象数组
		/// </summary>
		/// <param name="ListCondition">格式配置条件集合</param>
		/// <returns>JSON对象格式化集合</returns>
		private JSONArray GetFormatArray(List<MobileFormatCondition> ListCondition)
		{
			JSONArray setFormat = new JSONArray();
			JSONObject setFormatItem;
			foreach (MobileFormatCondition item in ListCondition)
			{
				setFormatItem = new JSONObject();
				setFormatItem.Put("row", item.Row);
				// "col" is written only when ApplayRow is false and the key is non-empty;
				// otherwise the entry carries only row and value.
				if (item.ApplayRow == false && !ObjectUtils.IsNullOrEmpty(item.Key))
				{
					setFormatItem.Put("col", item.Key);
				}
				setFormatItem.Put("value", item.GetListViewFieldState());
				setFormat.Add(setFormatItem);
			}
			return setFormat;
		}
	}
}
