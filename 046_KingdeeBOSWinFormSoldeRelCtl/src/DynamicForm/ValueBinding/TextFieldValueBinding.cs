/*
 * Binds single-line text fields with the base behaviour: the control shows the text and the data
 * keeps the raw value.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.DynamicForm.ValueBinding
{
    /// <summary>
    /// 文本数据绑定类
    /// </summary>
    public class TextFieldValueBinding : BaseValueBinding
    {
        public TextFieldValueBinding(GARTEDORDynamicForm dynamicForm)
            : base(dynamicForm)
        { }
    }
}
