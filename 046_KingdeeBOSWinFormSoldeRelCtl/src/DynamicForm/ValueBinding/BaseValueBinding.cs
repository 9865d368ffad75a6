/*
 * Base binding between one field's editor control on a GARTEDORDynamicForm and the matching
 * property of the form's DataObject. SetValue is the shared flow: it raises the form's
 * before-update event, either restores the control on cancel or applies the new value, and then
 * raises DataChanged. Subclasses override UpdateValue and RecoverControlValue for their control
 * types, while GetValue reads the data object by the field's property name.
 */
using DevExpress.XtraEditors;
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.DynamicForm.ValueBinding
{
    /// <summary>
    /// 基础控件数据绑定类
    /// </summary>
    public class BaseValueBinding : IValueBinding
    {
        /// <summary>
        /// Form that owns both the controls and the DataObject every method reads and writes.
        /// </summary>
        GARTEDORDynamicForm _dynamicForm;

        /// <summary>
        /// KBSDynamicForm动态类
        /// </summary>
        public GARTEDORDynamicForm GARTEDORDynamicForm { get { return _dynamicForm; } set { _dynamicForm = value; } }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="dynamicForm">动态表单对象</param>
        public BaseValueBinding(GARTEDORDynamicForm dynamicForm)
        {
            this._dynamicForm = dynamicForm;
        }

        public void SetValue(Field field, object val)
        {
            // Resolves the field's control by key through its KDItemContainer; the cast requires
            // it to be a BaseEdit.
            BaseEdit edit = (BaseEdit)this.GARTEDORDynamicForm.GetRealControl<Kingdee.BOS.WinForm.Ctrl.KDItemContainer>(field.Key).Control;
            // Captured before any change so handlers see old and new values together.
            object oldValue = GetValue(field);
            BeforUpdateVauleEventArgs args = new BeforUpdateVauleEventArgs() { NewValue = val, OldVaue = oldValue };
            _dynamicForm.BeforUpdateVaule(field, args);
            //标记取消设置
            if (args.IsCancle)
            {
                // On cancel the stored data is untouched and only the control is reset from it.
                RecoverControlValue(field, edit);
                return;
            }
            UpdateValue(field, edit, val);
            // The value passed to DataChanged is read back through the form's ValueBindingManager,
            // so it is what was stored after conversion; an unmatched combo value, for example, is
            // reported as an empty string.
            _dynamicForm.DataChanged(field, new DataChangedEventArgs { Value = _dynamicForm.ValueBindingManager.GetValue(field) });
        }

        /// <summary>
        /// 修改控件 和 对象数据
        /// </summary>
        /// <param name="field"></param>
        /// <param name="editControl"></param>
        /// <param name="value"></param>
        public virtual void UpdateValue(Field field, BaseEdit editControl, object value)
        {
            // The control shows the ToString form, with null shown as empty, while the data object
            // keeps the raw value, so null is stored as null.
            string val = value == null ? string.Empty : value.ToString();
            editControl.EditValue = val;
            editControl.Text = val;
            _dynamicForm.DataObject[field.PropertyName] = value;
        }

        /// <summary>
        /// 恢复值
        /// </summary>
        /// <param name="field"></param>
        public virtual void RecoverControlValue(Field field, BaseEdit editControl)
        {
            // Reads the stored value and writes its text into the control found by field key; the
            // editControl argument is not used here.
            var val = GetValue(field);
            var edit = (BaseEdit)this.GARTEDORDynamicForm.GetRealControl<Kingdee.BOS.WinForm.Ctrl.KDItemContainer>(field.Key).Control;
            string value = val == null ? string.Empty : val.ToString();
            edit.EditValue = value;
            edit.Text = value;
        }

        /// <summary>
        /// 得到值
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        public virtual object GetValue(Field field)
        {
            return _dynamicForm.DataObject[field.PropertyName];
        }
    }
}
