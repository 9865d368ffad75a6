/*
 * Connects a large-text field to the form; the empty KeyDown override means none of the base key
 * handling runs for this field, leaving key presses to the control itself.
 */
using System.Windows.Forms;

using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.WinForm.SoldeRelCtl.DynamicForm.ValueBinding;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.DynamicForm.AttributeBinding
{
    /// <summary>
    /// 备注控件字段的属性设置
    /// </summary>
    public class LargeTextFieldAttributeBinding : BaseAttributeBinding
    {
        /// <summary>
        /// 构造器
        /// </summary>
        /// <param name="form"></param>
        public LargeTextFieldAttributeBinding(GARTEDORDynamicForm form, LargeTextField field)
            : base(form, field)
        {
        }

        public override void KeyDown(object sender, KeyEventArgs e)
        {
        }
    }
}
