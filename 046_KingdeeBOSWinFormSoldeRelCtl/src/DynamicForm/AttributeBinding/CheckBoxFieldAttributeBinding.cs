/*
 * Connects a checkbox field to its control; the only added behaviour reads the value back as the
 * KDCheckBox's Checked flag, a boxed bool.
 */
using System.Windows.Forms;

using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.WinForm.Ctrl;
using Kingdee.BOS.WinForm.SoldeRelCtl.DynamicForm;
using Kingdee.BOS.WinForm.SoldeRelCtl.DynamicForm.ValueBinding;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.DynamicForm.AttributeBinding
{
    /// <summary>
    /// 复选框字段事件绑定类
    /// </summary>
    public class CheckBoxFieldAttributeBinding : BaseAttributeBinding
    {
        public CheckBoxFieldAttributeBinding(GARTEDORDynamicForm form, CheckBoxField field)
            : base(form, field)
        {
        }

        public override object GetControlValue(object sender)
        {
            KDCheckBox chk = sender as KDCheckBox;
            if (chk == null)
            {
                // Any sender that is not a KDCheckBox gives null rather than false.
                return null;
            }

            return chk.Checked;
        }
    }
}
