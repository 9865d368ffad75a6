/*
 * Connects a text field to the form; KeyDown runs the base key handling only when the field's
 * appearance is found in the form's layouts and is not a text-area appearance, so multi-line text
 * boxes keep their own key behaviour.
 */
using System.Windows.Forms;

using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.WinForm.SoldeRelCtl.DynamicForm.ValueBinding;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.DynamicForm.AttributeBinding
{
    /// <summary>
    /// 文本控件属性设置
    /// </summary>
    public class TextFieldAttributeBinding : BaseAttributeBinding
    {
        public TextFieldAttributeBinding(GARTEDORDynamicForm form, TextField field)
            : base(form, field)
        {
        }

        public override void KeyDown(object sender, KeyEventArgs e)
        {
            FieldAppearance fieldAppearance = null;
            string key = Field.Key;
            // The first layout that returns an appearance for the key decides; later layouts are
            // not checked, and no match at all skips the base handling.
            foreach (LayoutInfo layoutInfo in GARTEDORDynamicForm.LayoutInfos)
            {
                if (fieldAppearance != null)
                {
                    break;
                }
                fieldAppearance = layoutInfo.GetFieldAppearance(key);
            }
            if (fieldAppearance != null && !(fieldAppearance is TextAreaFieldAppearance))
            {
                base.KeyDown(sender, e);
            }
        }
    }
}
