/*
 * Binds the edit controls of a GARTEDORDynamicForm to field metadata: it sets their visibility,
 * read-only state and control name, and writes back their value when they lose focus.
 * AttributeBindingManager picks a binding class from the field's runtime type and keeps one
 * binding per field key. BaseAttributeBinding finds the control through the form's
 * GetRealControl<KDItemContainer> by field key, or by a proxy field key when one is given. It
 * reads the field's appearance lazily from the form's layouts. When focus leaves a control, its
 * text goes to the form's ValueBindingManager.SetValue for the bound field.
 */
using System;
using System.Collections.Generic;
using DevExpress.XtraEditors;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Util;
using Kingdee.BOS.WinForm.Ctrl;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.DynamicForm.AttributeBinding
{
    public class AttributeBindingManager
    {
        /// <summary>
        /// 动态窗体对象
        /// </summary>
        private GARTEDORDynamicForm _dynamicForm;

        /// <summary>
        /// Caches bindings by Field.Key, so two fields that share a key share the first binding
        /// created.
        /// </summary>
        private IDictionary<string,IAtrributeBinding> _dctBinding = new Dictionary<string,IAtrributeBinding>();

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="dynamicForm">动态窗体</param>
        public AttributeBindingManager(GARTEDORDynamicForm dynamicForm)
        {
            this._dynamicForm = dynamicForm;
        }

        protected IAtrributeBinding CreateAttributeBinding(Field field)
        {
            IAtrributeBinding binding = null;

            // 添加缓存判断
            if (_dctBinding.ContainsKey(field.Key))
            {
                return _dctBinding[field.Key];
            }

            if (field is BaseDataField)
            {
                binding = new BaseDataFieldAttributeBinding(this._dynamicForm, field as BaseDataField);
            }
            else if (field is ComboField)
            {
                binding = new ComboFieldAttributeBinding(this._dynamicForm, field as ComboField);
            }
            else if (field is LargeTextField)
            {
                binding = new TextFieldAttributeBinding(this._dynamicForm, field as LargeTextField);
            }
            else if (field is TextField)
            {
                binding = new TextFieldAttributeBinding(this._dynamicForm, field as TextField);
            }
            else if (field is CheckBoxField)
            {
                binding = new CheckBoxFieldAttributeBinding(this._dynamicForm, field as CheckBoxField);
            }
            // Stores the binding under the field's key, or null when no branch matched. The cache
            // hit above keeps this Add from running twice for the same key.
            _dctBinding.Add(field.Key, binding);
            return binding;
        }


        /// <summary>
        /// 根据字段类型，注册字段
        /// </summary>
        /// <param name="field"></param>
        public void RegistFieldAttribute(Field field)
        {
            IAtrributeBinding binding = CreateAttributeBinding(field);
            // A null here means the field's type has no binding, and such a field is silently
            // skipped.
            if (binding == null)
            {
                return;
            }
            binding.RegistFieldAttribute();
        }
    }

    /// <summary>
    /// 基础属性设置
    /// </summary>
    public class BaseAttributeBinding : IAtrributeBinding
    {

        /// <summary>
        /// 动态窗体
        /// </summary>
        private GARTEDORDynamicForm _dynamicForm;

        /// <summary>
        /// 字段
        /// </summary>
        private Field _field;

        /// <summary>
        /// 字段格式化
        /// </summary>
        private FieldAppearance _fieldAppearance = null;

        protected GARTEDORDynamicForm GARTEDORDynamicForm { get => _dynamicForm; set => _dynamicForm = value; }
        protected Field Field { get => _field; set => _field = value; }
        protected FieldAppearance FieldAppearance
        {
            get
            {
                if (this._fieldAppearance == null)
                {
                    this._fieldAppearance = this.GetFieldAppearance();
                }

                return this._fieldAppearance;
            }
        }

        public BaseAttributeBinding(GARTEDORDynamicForm form, Field field)
        {
            this._dynamicForm = form;
            this._field = field;
        }


        /// <summary>
        /// Attaches events first, then applies visibility and read-only state from the appearance,
        /// and finally sets the control's name to the field key.
        /// </summary>
        public virtual void RegistFieldAttribute()
        {
            this.InitEventHandlder();
            this.InitVisiable();
            this.InitEnable();
            this.SetEditControlName();
        }


        /// <summary>
        /// The proxy key is used only to find the control. Appearance lookups and value writes
        /// still use this binding's own Field.
        /// </summary>
        public virtual void RegistProxyFieldAttribute(ProxyField proxyField)
        {
            this.InitEventHandlder(proxyField.Key);
            this.InitVisiable(proxyField.Key);
            this.InitEnable(proxyField.Key);

            this.SetEditControlName(proxyField.Key);
        }

        /// <summary>
        /// 初始化事件
        /// </summary>
        /// <param name="proxyFieldKey">代理字段</param>
        public virtual void InitEventHandlder(string proxyFieldKey = "")
        {
            BaseEdit baseEdit = this.GetBaseEdit(proxyFieldKey);

            if (baseEdit == null)
            {
                return;
            }

            // Each call adds another subscription, so registering the same control twice makes
            // each of these handlers run twice per event.
            baseEdit.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDown);

            baseEdit.GotFocus += new EventHandler(this.GotFocus);

            baseEdit.LostFocus += new EventHandler(this.LostFocus);
        }

        /// <summary>
        /// 按键事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Return)
            {
                // Turns Enter into Tab so that focus moves to the next control. This also raises
                // LostFocus, which writes the value.
                System.Windows.Forms.SendKeys.Send("{TAB}");
            }
        }

        /// <summary>
        /// 获取焦点事件
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件</param>
        public virtual void GotFocus(object sender, System.EventArgs e)
        {


        }

        /// <summary>
        /// 失去焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void LostFocus(object sender, System.EventArgs e)
        {
            BaseEdit baseEdit = sender as BaseEdit;

            if (baseEdit == null)
            {
                return;
            }

            // 锁定事件
            baseEdit.LostFocus -= new EventHandler(this.LostFocus);

            object value = this.GetControlValue(sender);

            this.GARTEDORDynamicForm.ValueBindingManager.SetValue(this.Field, value);

            baseEdit.LostFocus += new EventHandler(this.LostFocus);
        }

        /// <summary>
        /// 获取控件的值
        /// </summary>
        /// <param name="sender"></param>
        /// <returns></returns>
        public virtual object GetControlValue(object sender)
        {
            BaseEdit baseEdit = sender as BaseEdit;

            if (baseEdit == null)
            {
                return null;
            }

            // The base binding reports the control's Text. Binding subclasses can override this to
            // return a typed value.
            return baseEdit.Text;
        }

        /// <summary>
        /// 初始化控件是否可见
        /// </summary>
        /// <param name="proxyFieldKey">代理字段</param>
        public virtual void InitVisiable(string proxyFieldKey = "")
        {
            // Reading the property fills _fieldAppearance on first use, which is why the private
            // field can be used directly further down.
            if (this.FieldAppearance == null)
            {
                return;
            }

            BaseEdit baseEdit = this.GetBaseEdit(proxyFieldKey);

            if (baseEdit == null)
            {
                return;
            }

            // Visibility and, below, read-only state are both decided by the form's current
            // OperationStatus.
            baseEdit.Visible = this._fieldAppearance.IsVisible(this.GARTEDORDynamicForm.OperationStatus);
        }

        /// <summary>
        /// 初始化是否可用（只读情况）
        /// </summary>
        /// <param name="proxyFieldKey">代理字段</param>
        public virtual void InitEnable(string proxyFieldKey = "")
        {
            if (this.FieldAppearance == null)
            {
                return;
            }

            BaseEdit baseEdit = this.GetBaseEdit(proxyFieldKey);

            if (baseEdit == null)
            {
                return;
            }

            baseEdit.Properties.ReadOnly = this._fieldAppearance.IsLocked(this.GARTEDORDynamicForm.OperationStatus);
        }

        /// <summary>
        /// 初始化控件名称
        /// </summary>
        /// <param name="proxyFieldKey">代理字段</param>
        public virtual void SetEditControlName(string proxyFieldKey = "")
        {
            string name = proxyFieldKey;

            if (name.IsNullOrEmptyOrWhiteSpace())
            {
                if (this.Field == null)
                {
                    return;
                }
                name = this.Field.Key;
            }

            // Unlike GetBaseEdit, this casts the looked-up control directly. The cast throws if
            // that control is not a BaseEdit.
            BaseEdit baseEdit = (BaseEdit)this.GARTEDORDynamicForm.GetRealControl<KDItemContainer>(name).Control;
            baseEdit.Name = name;
        }

        /// <summary>
        /// 获取控件字段格式化对象
        /// </summary>
        /// <returns>控件字段格式化对象</returns>
        private FieldAppearance GetFieldAppearance()
        {
            if (this.Field == null)
            {
                return null;
            }
            string fieldKey = this.Field.Key;
            FieldAppearance fieldAppearance = null;

            // 根据所有实例化版面查找，取第一个查找到的结果
            foreach (LayoutInfo info in this.GARTEDORDynamicForm.LayoutInfos)
            {
                if (fieldAppearance == null)
                {
                    fieldAppearance = info.GetFieldAppearance(fieldKey);
                }
            }

            return fieldAppearance;
        }

        private BaseEdit GetBaseEdit(string proxyFieldKey)
        {
            string fieldKey = proxyFieldKey;

            if (proxyFieldKey.IsNullOrEmptyOrWhiteSpace())
            {
                if (this.Field == null)
                {
                    return null;
                }
                fieldKey = this.Field.Key;
            }

            // The key is either the proxy key or the field's own key, and the control held in the
            // container is returned as a BaseEdit.
            return (BaseEdit)this.GARTEDORDynamicForm.GetRealControl<KDItemContainer>(fieldKey).Control;
        }
    }
}
