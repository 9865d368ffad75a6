// Kingdee.BOS.App.Core (part 098): the form data model the application server works with when no
// view is open (services and validators fill bill rows through it). It is 106's DynamicFormModel.
using Kingdee.BOS.Model.DynamicForm;

namespace Kingdee.BOS.App.Core.PlugInProxy
{
    public class DynamicFormModelProxy : DynamicFormModel
    {
    }
}
