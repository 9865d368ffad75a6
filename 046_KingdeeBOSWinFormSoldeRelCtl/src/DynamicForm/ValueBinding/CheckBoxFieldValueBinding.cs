/*
 * Binds CheckBoxField values to a KDCheckBox, keeping a bool in the data object. Incoming values
 * are parsed from their text, and anything that does not parse as a boolean becomes false. Both
 * methods use the control they are given and change only the data object if it is not a
 * KDCheckBox.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using DevExpress.XtraEditors;
using Kingdee.BOS.WinForm.Ctrl;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.DynamicForm.ValueBinding
{
    /// <summary>
    /// 复选框数据绑定类
    /// </summary>
    public class CheckBoxFieldValueBinding : BaseValueBinding
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="form"></param>
        public CheckBoxFieldValueBinding(GARTEDORDynamicForm form)
            : base(form)
        { }

        /// <summary>
        /// 修改控件和对象数据
        /// </summary>
        /// <param name="field"></param>
        /// <param name="editControl"></param>
        /// <param name="value"></param>
        public override void UpdateValue(Field field, BaseEdit editControl, object value)
        {
            // Non-checkbox fields are ignored, so neither data nor control changes.
            if (field == null || !(field is CheckBoxField))
            {
                return;
            }
            bool val = false;
            // Parses the text: true, "True" and "true" give true, while "1", "yes" or null give
            // false.
            if (value != null && !bool.TryParse(value.ToString(), out val))
            {
                val = false;
            }
            // Always stores a bool, never the raw input.
            this.GARTEDORDynamicForm.DataObject[field.PropertyName] = val;
            KDCheckBox checkBox = editControl as KDCheckBox;
            if (checkBox != null)
            {
                checkBox.Checked = val;
            }
        }

        public override void RecoverControlValue(Field field, BaseEdit editControl)
        {
            // Returns without changes for a null or non-checkbox field.
            if (field == null || !(field is CheckBoxField))
            {
                return;
            }
            var val = GetValue(field);
            // Expects the stored value to be a bool or null, which UpdateValue guarantees; null
            // shows unchecked.
            bool value = val == null ? false : (bool)val;
            KDCheckBox checkBox = editControl as KDCheckBox;
            if (checkBox != null)
            {
                checkBox.Checked = value;
            }
        }
    }
}
