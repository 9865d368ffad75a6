/*
 * Binds ComboField values to a KDComboBox by matching the value's text against the combo's item
 * texts. A match selects that item and stores the text; no match clears the selection and stores
 * an empty string, so the data object only holds text found in the list or an empty string.
 * RecoverControlValue applies the same matching to the stored value after a cancelled change, and
 * also resets the stored value when it is no longer among the items.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using Kingdee.BOS.WinForm.Ctrl;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.DynamicForm.ValueBinding
{
    /// <summary>
    /// 下拉框数据绑定类
    /// </summary>
    public class ComboFieldValueBinding : BaseValueBinding
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="dynamicForm"></param>
        public ComboFieldValueBinding(GARTEDORDynamicForm dynamicForm)
            : base(dynamicForm)
        {
        }

        /// <summary>
        /// 修改值
        /// </summary>
        /// <param name="field"></param>
        /// <param name="editControl"></param>
        /// <param name="value"></param>
        public override void UpdateValue(Field field, BaseEdit editControl, object value)
        {
            // Other field types are ignored, leaving control and data unchanged.
            ComboField newField = field as ComboField;
            if (newField == null)
            {
                return;
            }
            // Null becomes an empty string, which only matches an item whose text is empty.
            string val = value == null ? string.Empty : value.ToString();
            KDComboBox edit = editControl as KDComboBox;
            // Without a KDComboBox nothing is written, not even the data object.
            if (edit == null)
            {
                return;
            }
            int selectIndex = -1;
            ComboBoxItemCollection items = edit.Properties.Items;
            // Linear scan for the first item whose ToString equals the value exactly,
            // case-sensitive.
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].ToString() == val)
                {
                    selectIndex = i;
                    break;
                }
            }
            if (selectIndex < 0)
            {
                // Example: with items "A" and "B", value "C" clears the selection and stores ""
                // rather than "C".
                edit.SelectedIndex = -1;
                this.GARTEDORDynamicForm.DataObject[field.PropertyName] = string.Empty;
                return;
            }
            // Example: value "B" selects index 1 and stores "B".
            edit.SelectedIndex = selectIndex;
            this.GARTEDORDynamicForm.DataObject[field.PropertyName] = val;
        }

        /// <summary>
        /// 恢复值
        /// </summary>
        /// <param name="field"></param>
        public override void RecoverControlValue(Field field, BaseEdit editControl)
        {
            ComboField newField = field as ComboField;
            KDComboBox edit = editControl as KDComboBox;
            // Returns without changes unless both the field is a ComboField and the control a
            // KDComboBox.
            if (newField == null || edit == null)
            {
                return;
            }
            var val = GetValue(field);
            string value = val == null ? string.Empty : val.ToString();
            // Same first-exact-match search as UpdateValue, applied to the stored value.
            int selectIndex = -1;
            ComboBoxItemCollection items = edit.Properties.Items;
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].ToString() == value)
                {
                    selectIndex = i;
                    break;
                }
            }
            if (selectIndex < 0)
            {
                edit.SelectedIndex = -1;
                // Recovery can change data too: a stored value no longer in the list is replaced
                // by an empty string.
                this.GARTEDORDynamicForm.DataObject[field.PropertyName] = string.Empty;
                return;
            }
            // On a match only the selection is restored; the stored value already equals the item
            // text.
            edit.SelectedIndex = selectIndex;
        }
    }
}
