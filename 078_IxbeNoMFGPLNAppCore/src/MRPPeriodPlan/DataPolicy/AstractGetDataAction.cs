/*
 * Declares an empty abstract base class whose protected constructor allows creation only through
 * subclasses.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Util;

namespace IxbeNo.MFG.PLN.App.Core.MRPPeriodPlan.DataPolicy
{
    public abstract class AstractGetDataAction
    {
        protected AstractGetDataAction()
        {
        }
    }
}
