/*
 * Lets a handler supply a data binder for the given form state. DataBinder starts null, and
 * FormState cannot be replaced after construction.
 */
using System;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 创建数据绑定器的事件参数
    /// </summary>
    public class CreateDataBinderArgs : EventArgs
    {
        /// <summary>
        /// 获取或设置数据绑定器
        /// </summary>
        public AbstractDynamicFormDataBinder DataBinder { get; set; }

        /// <summary>
        /// 表单的状态对象
        /// </summary>
        public IDynamicFormState FormState { get; private set; }

        public CreateDataBinderArgs(IDynamicFormState formState)
        {
            this.FormState = formState;
        }
    }
}
