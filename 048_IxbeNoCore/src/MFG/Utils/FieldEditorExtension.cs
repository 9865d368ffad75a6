// Written for 048 from 080's callers: the MFG text-edit style of a field editor over the platform's
// FieldEditor.SetTextEditStyle (080 PRDReportBillEdit.SNMenu.cs imports IxbeNo.Core.MFG.Utils).
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using IxbeNo.Core.MFG.EnumConst;

namespace IxbeNo.Core.MFG.Utils
{
    public static class FieldEditorExtension
    {
        /// <summary>Barcode: typing (scanning) only; ChoseAnd_Barcode and NoControl: typing and the choose button.</summary>
        public static void SetTextEditStyle(this FieldEditor editor, Enums.TextEditStyle style)
        {
            editor.SetTextEditStyle(style == Enums.TextEditStyle.Barcode ? FieldEditor.TextEditStyle.OnlyTextEnabled : FieldEditor.TextEditStyle.TextAndButtonEnabled);
        }
    }
}
