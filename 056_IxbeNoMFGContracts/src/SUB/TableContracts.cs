// Contracts that MFGServiceFactory's table names (contract -> implementation class) and that no
// code in the tree calls through: each stands with no operations until a caller needs one.
namespace IxbeNo.MFG.Contracts.SUB
{
    public interface IMultiLineSubReqScheduleService
    {
    }

    public interface ISUBCommonService
    {
    }

    public interface ISUBInStkPickMtlService
    {
    }

    public interface ISUBMonEndTransferService
    {
    }

    public interface ISUBPPBOMChangeService
    {
    }

    public interface ISUBPrepareMtrlService
    {
    }

    public interface ISUBROCHService
    {
    }

    public interface ISUBReqOrderSplitService
    {
    }

    public interface ISUBSetOfFeedMtrService
    {
    }

    public interface ISubBillListQueryService
    {
    }

    public interface ISubCVAService
    {
    }

    public interface ISubReqOrderReserveService
    {
    }

    public interface ISubSetOfPickMtrlService
    {
    }

    public interface ISubWholeSetReturnMtrlService
    {
    }
}
