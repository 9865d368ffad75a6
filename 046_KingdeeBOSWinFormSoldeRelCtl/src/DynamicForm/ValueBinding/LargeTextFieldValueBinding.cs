/*
 * Binds multi-line text fields using the base behaviour unchanged: text in the control, raw value
 * in the data object.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.DynamicForm.ValueBinding
{
    /// <summary>
    /// 多行文本数据绑定类
    /// </summary>
    public class LargeTextFieldValueBinding : BaseValueBinding
    {
        public LargeTextFieldValueBinding(GARTEDORDynamicForm dynamicForm)
            : base(dynamicForm)
        { }
    }
}
