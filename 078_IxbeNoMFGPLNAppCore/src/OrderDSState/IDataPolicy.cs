/*
 * Declares Initialize with a service provider and description text, plus OnExecute and
 * GetDescription.
 */
using IxbeNo.Core.MFG;

namespace IxbeNo.MFG.PLN.App.Core.OrderDSState
{
    public interface IDataPolicy
    {
        void Initialize(IExtendServiceProvider extendServiceProvider, string description);

        void OnExecute();

        string GetDescription();
    }
}
