// Kingdee.BOS.Model (part 106): the data model of a bill page, over the dynamic form model. Written from its caller
// (005 SendMessageBill.cs: `this.Model as BillModel`, reading IsFileUploading, which the dynamic form model keeps
// between BeginFileUpload and EndFileUpload); the bill-model interface (031 IBillModel) is not implemented yet — no
// caller has asked for it.
using Kingdee.BOS.Model.DynamicForm;

namespace Kingdee.BOS.Model.Bill
{
    public class BillModel : DynamicFormModel
    {
    }
}
