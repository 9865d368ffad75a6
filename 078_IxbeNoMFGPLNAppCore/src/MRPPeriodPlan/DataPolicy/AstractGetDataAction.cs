using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Util;
using IxbeNo.MFG.Common.BusinessEntity.STD;
using IxbeNo.MFG.ENG.Common.Core;
using IxbeNo.MFG.PLN.Common.Core;

namespace IxbeNo.MFG.PLN.App.Core.MRPPeriodPlan.DataPolicy
{
    /// <summary>
    /// Abstract base with a protected constructor, so it is only created through subclasses.
    /// </summary>
    public abstract class AstractGetDataAction
    {
        protected AstractGetDataAction()
        {
        }
    }
}
