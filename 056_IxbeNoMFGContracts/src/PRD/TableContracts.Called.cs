// Contracts that MFGServiceFactory's table names and that upper parts (022, 078, 079) call through
// AppServiceContext.GetService<T>/GetMFGService<T>: their operations are added with the callers' part.
namespace IxbeNo.MFG.Contracts.PRD
{
    public interface IBackFlushService
    {
    }

    public interface IFeedMtrlService
    {
    }

    public interface IInStockService
    {
    }

    public interface IMoRptService
    {
    }

    public interface IMoSNService
    {
    }

    public interface IPPBOGaldeRo
    {
    }

    public interface IPPBOMCalQtyService
    {
    }

    public interface IPickMtrlService
    {
    }

    public interface IReturnMtrService
    {
    }
}
