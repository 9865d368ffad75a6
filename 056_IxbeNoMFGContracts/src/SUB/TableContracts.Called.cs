// Contracts that MFGServiceFactory's table names and that upper parts (022, 078, 079) call through
// AppServiceContext.GetService<T>/GetMFGService<T>: their operations are added with the callers' part.
namespace IxbeNo.MFG.Contracts.SUB
{
    public interface ISUBBFReturnMtrlService
    {
    }

    public interface ISUBBackFlushService
    {
    }

    public interface ISUBFeedMtrlService
    {
    }

    public interface ISUBPPBOGaldeRo
    {
    }

    public interface ISUBPPBOMCalQtyService
    {
    }

    public interface ISUBPickMtrlService
    {
    }

    public interface ISUBReturnMtrService
    {
    }

    public interface ISUBWIPConsumeService
    {
    }

    public interface ISubReqOrderService
    {
    }
}
