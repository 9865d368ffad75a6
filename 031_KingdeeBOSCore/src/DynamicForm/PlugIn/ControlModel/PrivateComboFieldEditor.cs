/*
 * Fills a combo editor's item list, and its multi-selection, on the client. Each PrivateEnumItem
 * becomes a two-element JSON array of value then caption, and the whole list is sent under the
 * control's key.
 */
using Kingdee.BOS.Core.Const;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
    /// <summary>
    /// 下拉列表类型特殊文本定制。
    /// </summary>
    public class PrivateComboFieldEditor : FieldEditor
    {
        /// <summary>
        /// 设置下拉列表项数据。
        /// </summary>
        /// <param name="items">下拉列表项。</param>
        public void SetComboItems(List<PrivateEnumItem> items)
        {
            // Items (1,"A") and (2,"B") become [[1,"A"],[2,"B"]]; an empty list sends an empty
            // array and a null list throws in the foreach.
            JSONArray enumItems = new JSONArray();
            foreach (PrivateEnumItem item in items)
            {
                enumItems.Add(this.CreateEnumItem(item.Value, item.Caption));
            }
            // Sent by key with no row, so it applies to the whole control, unlike the row-based
            // setters of FieldEditor.
            this.FormState.SetControlProperty(this.ControlAppearance.Key, "store", enumItems);
        }

        private JSONArray CreateEnumItem(object value, string displayValue)
        {
            JSONArray enumItem = new JSONArray();
            enumItem.Add(value);
            enumItem.Add(displayValue);

            return enumItem;
        }
        /// <summary>
        /// 选择多个下拉列表项
        /// </summary>
        /// <param name="items"></param>
        public void SelectedStore(List<PrivateEnumItem> items)
        {
            JSONArray enumItems = new JSONArray();
            foreach (PrivateEnumItem item in items)
            {
                enumItems.Add(this.CreateEnumItem(item.Value, item.Caption));
            }
            // Uses the same encoding as SetComboItems, but under "SelectedStore", for the items to
            // show as selected.
            this.FormState.SetControlProperty(this.ControlAppearance.Key, "SelectedStore", enumItems);
        }


    }
}
