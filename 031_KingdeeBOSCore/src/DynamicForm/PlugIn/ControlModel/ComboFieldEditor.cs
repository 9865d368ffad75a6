/*
 * Sends a combo box's option list to the form state as a JSON array of arrays, built from EnumItem
 * values and captions. SetComboItems writes it under store and flags the ComboField as having had
 * its items set. SelectedStore builds the same shape under SelectedStore and leaves that flag
 * alone. The shape of each row depends on whether the field is editable.
 */
using System.Collections.Generic;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
	public class ComboFieldEditor : FieldEditor
	{
		public void SetComboItems(List<EnumItem> items)
		{
			JSONArray jsonarray = new JSONArray();
			string b = string.Empty;
			// The appearance must be a FieldAppearance or the cast throws. A field that is not a
			// ComboField leaves isCanEdit false and takes the four-column branch.
			ComboField comboField = ((FieldAppearance)this.ControlAppearance).Field as ComboField;
			bool isCanEdit = false;
			if (comboField != null)
			{
				isCanEdit = comboField.IsCanEdit;
				comboField.IsSetComboItems = true;
			}
			// Editable fields get two-column rows of value and caption, with every item included.
			// Others get value, caption, group and visible, where the group is always empty and
			// visible is "0" for an Invalid item. For example, Value 3, Caption "Red", Invalid
			// true gives [3, "Red", "", "0"].
			if (isCanEdit)
			{
				foreach (EnumItem enumItem in items)
				{
					jsonarray.Add(this.CreateEnumItem(enumItem.Value, enumItem.Caption));
				}
			}
			else
			{
				foreach (EnumItem enumItem2 in items)
				{
					string isVisible = enumItem2.Invalid ? "0" : "1";
					jsonarray.Add(this.CreateEnumItem(enumItem2.Value, enumItem2.Caption, b, isVisible));
				}
			}
			// An empty list still sends an empty array, and a null list throws
			// NullReferenceException in the foreach.
			base.FormState.SetControlProperty(base.ControlAppearance.Key, "store", jsonarray);
		}

		private JSONArray CreateEnumItem(object value, string displayValue)
		{
			return new JSONArray
			{
				value,
				displayValue
			};
		}

		private JSONArray CreateEnumItem(object value, string displayValue, string groupId, string isVisible)
		{
			return new JSONArray
			{
				value,
				displayValue,
				groupId,
				isVisible
			};
		}

        /// <summary>
        /// 设置带选中状态的枚举值
        /// </summary>
        public void SelectedStore(List<EnumItem> items)
        {
            JSONArray jsonarray = new JSONArray();
            string b = string.Empty;
            // Same cast rule and row shapes as SetComboItems, but IsSetComboItems is not touched
            // here.
            ComboField comboField = ((FieldAppearance)this.ControlAppearance).Field as ComboField;
            bool isCanEdit = false;
            if (comboField != null)
            {
                isCanEdit = comboField.IsCanEdit;
            }
            if (isCanEdit)
            {
                foreach (EnumItem enumItem in items)
                {
                    jsonarray.Add(this.CreateEnumItem(enumItem.Value, enumItem.Caption));
                }
            }
            else
            {
                foreach (EnumItem enumItem2 in items)
                {
                    string isVisible = enumItem2.Invalid ? "0" : "1";
                    jsonarray.Add(this.CreateEnumItem(enumItem2.Value, enumItem2.Caption, b, isVisible));
                }
            }
            base.FormState.SetControlProperty(base.ControlAppearance.Key, "SelectedStore", jsonarray);
        }
    }
}
