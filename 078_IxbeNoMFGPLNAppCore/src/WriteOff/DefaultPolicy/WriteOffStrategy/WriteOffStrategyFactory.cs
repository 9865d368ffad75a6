/*
 * Maps the numeric WriteOffPolicy of the argument to a new strategy instance: 1 to 6 give
 * WriteOffForward, WriteOffBackward, WriteOffForwardFirst, WriteOffBackwardFirst, WriteOffOneWeek
 * and WriteOffOneMonth. Each strategy gets only the forward or backward day counts that it
 * exposes.
 */
using IxbeNo.Core.MFG.PLN.WriteOff.WriteOffArgs;

namespace IxbeNo.MFG.PLN.App.Core.WriteOff.DefaultPolicy.WriteOffStrategy
{
    public class WriteOffStrategyFactory
    {
        public static AbstractWriteOffStrategy CreateStrategyInstance(WriteOffArg arg)
        {
            // A policy value outside 1 to 6 matches no case, so null is returned and callers have
            // to check for it.
            AbstractWriteOffStrategy result = null;
            switch (arg.WriteOffPolicy)
            {
                case 1:
                    result = new WriteOffForward();
                    (result as WriteOffForward).ForwardDays = arg.ForwardDays;
                    break;
                case 2:
                    result = new WriteOffBackward();
                    (result as WriteOffBackward).BackwardDays = arg.BackwardDays;
                    break;
                case 3:
                    result = new WriteOffForwardFirst();
                    (result as WriteOffForwardFirst).ForwardDays = arg.ForwardDays;
                    (result as WriteOffForwardFirst).BackwardDays = arg.BackwardDays;
                    break;
                case 4:
                    result = new WriteOffBackwardFirst();
                    (result as WriteOffBackwardFirst).BackwardDays = arg.BackwardDays;
                    (result as WriteOffBackwardFirst).ForwardDays = arg.ForwardDays;
                    break;
                // Cases 5 and 6 copy no day counts from the argument; WriteOffOneWeek builds its
                // window from each request date instead.
                case 5:
                    result = new WriteOffOneWeek();
                    break;
                case 6:
                    result = new WriteOffOneMonth();
                    break;
            }
            return result;
        }
    }
}
