/*
 * Renders a source bill type field as a read-only kdcombo whose store lists each ListBillItem
 * entry as a FormID/name pair. The editor adds a blank first entry when the field is not
 * must-input, but the filter editor never does. Bound values are sent as the raw stored id, with
 * null replaced by an empty string. List cells map ids back to names either through the field's
 * GetItemName or through a handler built once from the list.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.ComponentModel;
using System.Linq;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
	/// <summary>
	/// 单据类型
	/// </summary>
	[Serializable]
	public class SourceBillTypeFieldAppearance : FieldAppearance
	{
		public SourceBillTypeFieldAppearance() : this("")
		{
		}

		public SourceBillTypeFieldAppearance(string key)
			: base(key)
		{
			ElementType = 50;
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
		/// 生成编辑控件
		/// </summary>
		public override JSONObject CreateEditorControl()
		{
			var ctlRet = base.CreateEditorControl();

			var field = this.Field as SourceBillTypeField;
			this.CreateComboEditor(ctlRet, field);

			// A field that is not must-input gets a blank ("", "") first entry so a user can clear
			// the choice. A must-input field lists only real entries.
			var store = this.GetStore(!field.IsMustInput());
			ctlRet.Put("store", store);
			return ctlRet;
		}

		public override string GetEditorXType()
		{
			return "kdcombo";
		}

		/// <summary>
		/// Sets the same non-editable combo options as the status field editor, so only store
		/// entries can be chosen.
		/// </summary>
		private void CreateComboEditor(JSONObject ctlRet,SourceBillTypeField field)
		{
			ctlRet.Put("lazyRender", true);
			ctlRet.Put("triggerAction", "all");
			ctlRet.Put("typeAhead", true);
			ctlRet.Put("xtype", "kdcombo");
			if (ctlRet.ContainsKey("editable"))
			{
				ctlRet["editable"] = false;
			}
			else
			{
				ctlRet.Put("editable", false);
			}
		}

		/// <summary>
		/// Returns an empty array when the field or its list is missing, without the blank entry
		/// even if allowNull is true.
		/// </summary>
		private JSONArray GetStore(bool allowNull)
		{
			var field = this.Field as SourceBillTypeField;
			var store = new JSONArray();

			if (field != null && field.ListBillItem != null)
			{
				if (allowNull)
				{
					store.Add(CreateEnumItem("", ""));
				}

				foreach (var item in field.ListBillItem)
				{
					store.Add(CreateEnumItem(item.FormID, item.Name));
				}
			}
			return store;
		}
		/// <summary>
		/// 生成过滤控件
		/// </summary>
		/// <returns></returns>
		public override JSONObject CreateFilterEditorControl()
		{
            // Built from the base editor like CreateEditorControl, but allowNull is false, so the
            // filter store never carries the blank entry.
            var ctlRet = base.CreateEditorControl();

			var field = this.Field as SourceBillTypeField;
			this.CreateComboEditor(ctlRet, field);

			var store = this.GetStore(false);
			ctlRet.Put("store", store);
			return ctlRet;
		}

		/// <summary>
		/// 创建枚举项
		/// </summary>
		/// <param name="value"></param>
		/// <param name="displayValue"></param>
		/// <returns></returns>
		protected JSONArray CreateEnumItem(object value, string displayValue)
		{
			// A two-element array of value, then display text; every store entry here takes this
			// shape.
			JSONArray item = new JSONArray();
			item.Add(value);
			item.Add(displayValue);
			return item;
		}

		/// <summary>
		/// 创建枚举项
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		protected JSONArray CreateEnumValue(object value)
		{
			JSONArray item = new JSONArray();
			item.Add(value);

			return item;
		}

		/// <summary>
		/// 返回绑定值
        /// </summary>
		public override JSONObject GetBindValue(ControlBindValueArgs arg)
		{
            var jBind = base.GetBindValue(arg);
            var o = this.Field.GetFieldValue(arg.RowData);
			// A null field value is sent as an empty string, so the client always gets a value
			// under FS_VALUE.
			if (o != null)
			{
                jBind[FS_VALUE] = o;
            }
            else
            {
                jBind[FS_VALUE] = "";
            }

            return jBind;
		}

		/// <summary>
		/// 格式化列表单元格数据
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public override string FormatListCellValue(object value, IDynamicFormView view, IDataRow dr)
		{
			// Goes through GetItemName, so matching ignores case and an unmatched id yields null.
			return (this.Field as SourceBillTypeField).GetItemName(value);
		}

		public override Func<IDataRow, object, string> GetFormatListCellValueHandle(ListHeader lh, ListRow listRow, IDynamicFormView view)
		{
			var element = this.Field as SourceBillTypeField;
			// A null or empty list gives a handler that always returns an empty string.
			if (element.ListBillItem == null || element.ListBillItem.Count == 0)
				return (IDataRow dr, object value) => string.Empty;

			// The empty-list check runs once, when the handler is built. A handler created while
			// the list was empty does not see entries added later.
			return (IDataRow dr, object value) =>
			{
				if (value == null) return "";

				// Uses object Equals on FormID, which is case-sensitive and fails for non-string
				// values. For example, an id stored as "ab" against FormID "AB" shows its name
				// through FormatListCellValue but an empty string here.
				var convertBillElement = element.ListBillItem.FirstOrDefault(item => item.FormID.Equals(value));
				if (convertBillElement == null) return string.Empty;

				return convertBillElement.Name;
			};
		}
	}
}
