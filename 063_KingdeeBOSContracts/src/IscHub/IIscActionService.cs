/*
 * Declares a contract that executes the actions carried by ActionOperationData.
 */
using Kingdee.BOS.Core.Objects.IscHub;

namespace Kingdee.BOS.Contracts.IscHub
{
    public interface IIscActionService
    {
        void ExecuteActions(Context context, ActionOperationData actionOperationData);
    }
}
