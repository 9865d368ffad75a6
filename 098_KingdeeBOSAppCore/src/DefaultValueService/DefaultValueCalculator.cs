// Kingdee.BOS.App.Core (part 098): the application server's default-value calculator (031's
// AbstractDefaultValueCalculator does the work); the times come from the time service.
using System;
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.App.Core.DefaultValueService
{
    public class DefaultValueCalculator : AbstractDefaultValueCalculator
    {
        public override void Initialize(IDynamicFormModel model)
        {
            base.Initialize(model);
            if (this.Context == null && model != null)
            {
                this.Context = model.Context;
            }
        }

        public override DateTime GetCurrentUserTime()
        {
            return new TimeService().GetUserDateTime(this.Context);
        }

        public override DateTime GetCurrentSystemTime()
        {
            return new TimeService().GetSystemDateTime(this.Context);
        }
    }
}
