// Kingdee.BOS.Web (own logic): the plug-in of a flexible-field form opened from a page (ShowFlexForm): when the
// form closes it hands its edited data back to the page that opened it.
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;

namespace Kingdee.BOS.Web.DynamicForm
{
    public class FlexFormPlugIn : AbstractDynamicFormPlugIn
    {
        public override void BeforeClosed(BeforeClosedEventArgs e)
        {
            base.BeforeClosed(e);
            if (!e.Cancel && this.View.Model != null)
            {
                this.View.ReturnToParentWindow(new FormResult(this.View.Model.DataObject));
            }
        }
    }
}
