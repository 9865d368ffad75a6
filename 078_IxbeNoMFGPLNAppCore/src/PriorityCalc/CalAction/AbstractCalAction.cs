/*
 * Base for the priority factor steps: each wraps the context and one shared option, Do sets its
 * own factor and weight, and Cal writes the weighted sum of all three.
 */
using Kingdee.BOS;
using static Kingdee.BOS.Context;
using Kingdee.BOS.Msg;

namespace IxbeNo.MFG.PLN.App.Core.PriorityCalc.CalAction
{
    public abstract class AbstractCalAction
    {
        protected Context Context { get; set; }

        protected PriorityCalcOption Option { get; set; }

        public AbstractCalAction(Context ctx, PriorityCalcOption option)
        {
            Context = ctx;
            Option = option;
        }
        public virtual void Do()
        {

        }

        public virtual void Cal()
        {
            // E.g. factors 5, 3, 2 with weights 0.5, 0.3, 0.2 give 2.5 + 0.9 + 0.4 = 3.8, stored
            // on OrderEntry under PriorityFieldProp.
            decimal priority = Option.CustomerOrOrgFactor * Option.CustomerOrOrgWeight + Option.TimeFactor * Option.TimeWeight + Option.QtyFactor * Option.QtyWeight;
            Option.OrderEntry[Option.PriorityFieldProp] = priority;
        }
    }
}
