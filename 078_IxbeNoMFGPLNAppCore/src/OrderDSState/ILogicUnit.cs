/*
 * Declares Initialize with a service provider and description text, plus Do and GetDescription.
 */
using IxbeNo.Core.MFG;

namespace IxbeNo.MFG.PLN.App.Core.OrderDSState
{
    public interface ILogicUnit
    {
        void Initialize(IExtendServiceProvider extendServiceProvider, string description);

        void Do();

        string GetDescription();
    }
}
