// Kingdee.BOS.Web (own logic): runs the form business services (click actions) configured on a control or
// bar item of a page, for the entity row the click came from.
using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FormElement;

namespace Kingdee.BOS.Web.DynamicForm
{
    public class BusinessServiceCaller
    {
        public virtual void InvokeFormBusiness(IDynamicFormView view, object source, List<FormBusinessService> services, int actionType, string activeEntity, int rowIndex)
        {
            if (services == null || services.Count == 0)
            {
                return;
            }
            FormBusinessServiceUtil.InvokeServices(view, source, services, actionType, activeEntity, null, rowIndex);
        }
    }
}
