/*
 * Contract with a Check step and a separate Repair step.
 */
using Kingdee.BOS.BusinessEntity;

namespace Kingdee.BOS.Core.BosCheck
{
    public interface IBosCheck
    {
        void Check();
        void Repair();
    }
}
