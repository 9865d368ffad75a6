/*
 * Routes SetValue and GetValue calls for a field to a binding chosen by the field's runtime type,
 * creating each binding lazily. Bindings are cached per type name and shared by every field of
 * that type on this form, which works because each binding takes the field as an argument and
 * holds no per-field state. Field types with no matching binding resolve to null, so SetValue
 * ignores them and GetValue returns null.
 */
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.DynamicForm.ValueBinding
{
    /// <summary>
    /// 数据绑定管理类
    /// </summary>
    public class ValueBindingManager
    {
        /// <summary>
        /// 业务类型到绑定类的映射
        /// </summary>
        IDictionary<string, IValueBinding> _dctBinding = new Dictionary<string, IValueBinding>();
        /// <summary>
        /// Passed to every binding so they all act on the same form and its DataObject.
        /// </summary>
        GARTEDORDynamicForm _dynamicForm;

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="dynamicForm">动态表单对象</param>
        public ValueBindingManager(GARTEDORDynamicForm dynamicForm)
        {
            _dynamicForm = dynamicForm;
        }

        /// <summary>
        /// 根据字段得到绑定类
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        protected IValueBinding CreateValueBinding(Field field)
        {
            IValueBinding binding = null;
            // A null field returns null before any caching.
            if (field == null)
            {
                return binding;
            }
            // The full type name is the cache key, so each field type is resolved only once.
            string typeName = field.GetType().ToString();
            if (this._dctBinding.ContainsKey(typeName))
            {
                return this._dctBinding[typeName];
            }
            // The checks run in this order and the first match wins, so a type deriving from more
            // than one listed class gets the earliest binding.
            if (field is ComboField)
            {
                binding = new ComboFieldValueBinding(this._dynamicForm);
            }
            else if (field is LargeTextField)
            {
                binding = new LargeTextFieldValueBinding(this._dynamicForm);
            }
            else if (field is TextField)
            {
                binding = new TextFieldValueBinding(this._dynamicForm);
            }
            else if (field is BaseDataField)
            {
                binding = new BaseDataFieldValueBinding(_dynamicForm);
            }
            else if (field is CheckBoxField)
            {
                binding = new CheckBoxFieldValueBinding(this._dynamicForm);
            }
            // Unmatched types are cached as null, so later lookups for them skip the type checks.
            _dctBinding.Add(typeName, binding);
            return binding;
        }

        /// <summary>
        /// 给控制件设置值
        /// </summary>
        /// <param name="field"></param>
        /// <param name="value"></param>
        public void SetValue(Field field, object value)
        {
            IValueBinding binding = CreateValueBinding(field);
            if (binding == null)
            {
                return;
            }
            // The binding drives the before-update event, the control update and DataChanged.
            binding.SetValue(field, value);
        }

        /// <summary>
        /// 取得控件值
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        public object GetValue(Field field)
        {
            IValueBinding binding = CreateValueBinding(field);
            if (binding == null)
            {
                return null;
            }
            // Reads the stored data rather than the control, so a value typed in but not yet
            // applied through SetValue is not returned.
            return binding.GetValue(field);
        }
    }
}
