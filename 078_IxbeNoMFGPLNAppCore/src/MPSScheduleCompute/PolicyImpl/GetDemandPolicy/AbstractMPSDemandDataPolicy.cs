/*
 * Run is sealed: it sends precisely selected bills (IsPreciseSelBill) to FillData and all others
 * to GetDateByScheme, and both hooks do nothing unless a subclass overrides them.
 */
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;

namespace IxbeNo.MFG.PLN.App.Core.MPSScheduleCompute.PolicyImpl.GetDemandPolicy
{
    public class AbstractMPSDemandDataPolicy : AbstractMPSDataPolicy
    {
        
        public sealed override void Run()
        {
            if (Option.ComputeBillObject.GetDynamicValue<bool>("IsPreciseSelBill"))
            {
                FillData();
            }
            else
            {
                GetDateByScheme();
            }
        }

        
        public virtual void GetDateByScheme()
        {
        }

        
        public virtual void FillData()
        {
        }
    }
}
