// Own contract of Kingdee.BOS.Contracts, named by ServiceFactory.GetModifiedService: an operation
// service like IDraftService/ISubmitService. No caller calls a member of its own.
namespace Kingdee.BOS.Contracts
{
    public interface IModifiedService : IOperationService
    {
    }
}
