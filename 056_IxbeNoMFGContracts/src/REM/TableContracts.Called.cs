// Contracts that MFGServiceFactory's table names and that upper parts (022, 078, 079) call through
// AppServiceContext.GetService<T>/GetMFGService<T>: their operations are added with the callers' part.
namespace IxbeNo.MFG.Contracts.REM
{
    public partial interface IREMCommonService
    {
    }
}
