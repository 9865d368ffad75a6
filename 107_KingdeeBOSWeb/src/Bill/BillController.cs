// Kingdee.BOS.Web (own logic): the page service of a bill page (see AbstractController).
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Web.Core;

namespace Kingdee.BOS.Web.Bill
{
    public class BillController : AbstractController
    {
        protected override IDynamicFormView CreateView()
        {
            return new BillView();
        }
    }
}
