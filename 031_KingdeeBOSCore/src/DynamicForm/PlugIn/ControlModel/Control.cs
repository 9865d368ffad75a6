using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
    /// <summary>
    /// Runtime control of a form: the base of every control model. It holds the form state, the
    /// appearance the control was built from and the style manager; each setter writes into the
    /// form state, which is then sent to the client.
    /// </summary>
    public class Control
    {
        /// <summary>
        /// Front-end state name of the visibility.
        /// </summary>
        internal const string FS_VISIBLE = "visible";

        /// <summary>
        /// Front-end state name of the availability.
        /// </summary>
        internal const string FS_DISABLED = "disabled";

        /// <summary>
        /// 表单的状态对象
        /// </summary>
        public IDynamicFormState FormState { get; protected set; }

        /// <summary>
        /// 控件的外观模型
        /// </summary>
        public ControlAppearance ControlAppearance { get; protected set; }

        /// <summary>
        /// 样式管理器
        /// </summary>
        public IStyleManager StyleManager { get; protected set; }

        /// <summary>
        /// 初始化控件
        /// </summary>
        public virtual void Initializtion(IDynamicFormState formState, ControlAppearance ctl, IStyleManager styleManager)
        {
            this.FormState = formState;
            this.ControlAppearance = ctl;
            this.StyleManager = styleManager;
        }

        /// <summary>
        /// 获取或设置可编辑性
        /// </summary>
        public virtual bool Enabled
        {
            get { return this.StyleManager.GetEnabled(this.ControlAppearance); }
            set { this.StyleManager.SetEnabled(this.ControlAppearance, null, value); }
        }

        /// <summary>
        /// 按策略设置可编辑性
        /// </summary>
        public virtual void SetEnabled(string policyKey, bool value)
        {
            this.StyleManager.SetEnabled(this.ControlAppearance, policyKey, value);
        }

        /// <summary>
        /// 获取或设置可见性
        /// </summary>
        public virtual bool Visible
        {
            get { return this.StyleManager.GetVisible(this.ControlAppearance); }
            set { this.StyleManager.SetVisible(this.ControlAppearance, null, value); }
        }

        /// <summary>
        /// 获取或设置控件文本；未设置过时取外观的标题
        /// </summary>
        public virtual string Text
        {
            get
            {
                object text = this.FormState.GetControlProperty(this.ControlAppearance.Key, 0, "text");
                if (text != null)
                {
                    return text.ToString();
                }
                return this.ControlAppearance.Caption == null ? null : this.ControlAppearance.Caption.ToString();
            }
            set
            {
                this.FormState.SetControlProperty(this.ControlAppearance, "text", value);
            }
        }

        /// <summary>
        /// 设置控件的值
        /// </summary>
        public virtual void SetValue(object value)
        {
            this.FormState.SetControlProperty(this.ControlAppearance, "value", value);
        }

        /// <summary>
        /// 设置控件的自定义属性
        /// </summary>
        public virtual void SetCustomPropertyValue(string propertyName, object value)
        {
            this.FormState.SetControlProperty(this.ControlAppearance, propertyName, value);
        }

        /// <summary>
        /// 调用客户端控件的方法
        /// </summary>
        public virtual void InvokeControlMethod(string methodName, params object[] parameters)
        {
            this.FormState.InvokeControlMethod(this.ControlAppearance, methodName, parameters);
        }

        /// <summary>
        /// 设置光标到当前控件
        /// </summary>
        public virtual void SetFocus()
        {
            JSONObject obj = new JSONObject();
            obj.Put("key", this.ControlAppearance.Key.ToUpperInvariant());
            this.FormState.SetFocus(obj);
        }

        /// <summary>
        /// 设置控件的左边距
        /// </summary>
        public virtual void SetLeft(int left)
        {
            this.FormState.SetControlProperty(this.ControlAppearance, "Left", left);
        }

        /// <summary>
        /// 设置控件的提示
        /// </summary>
        public virtual void SetToolTip(string toolTip)
        {
            this.InvokeControlMethod("SetToolTip", toolTip);
        }

        /// <summary>
        /// 设置控件的上边距（客户端位置）
        /// </summary>
        public virtual void SetTop(int top)
        {
            this.InvokeControlMethod("SetTop", top);
        }

        /// <summary>
        /// 锁定/解锁控件请求：锁定时客户端控件不再发出新的请求
        /// </summary>
        public virtual void SetRequestLock(bool locked)
        {
            this.InvokeControlMethod("SetRequestLock", locked);
        }
    }
}
