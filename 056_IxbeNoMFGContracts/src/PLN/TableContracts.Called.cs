// Contracts that MFGServiceFactory's table names and that upper parts (022, 078, 079) call through
// AppServiceContext.GetService<T>/GetMFGService<T>: their operations are added with the callers' part.
namespace IxbeNo.MFG.Contracts.PLN
{
    public interface IBomCheckService
    {
    }

    public interface ICascadeAdjustService
    {
    }

    public interface IExpMsgAdjustService
    {
    }

    public interface IFOChangeService
    {
    }

    public interface IInvReserveLinkService
    {
    }

    public interface IMPSComputeService
    {
    }

    public interface IMRPCalDataAnalysisService
    {
    }

    public interface IMRPOrderDSQueryService
    {
    }

    public interface IMRPPeriodPlanService
    {
    }

    public interface IMTOINVAdjustService
    {
    }

    public interface IMasterPlanApprovalService
    {
    }

    public interface IMergeService
    {
    }

    public interface IMrpAdjustService
    {
    }

    public interface IMrpComputeService
    {
        void AccelerateMrpCompute(Kingdee.BOS.Context ctx);
        string GetMrpComputeIdByBillNo(Kingdee.BOS.Context ctx, string mrpBillNo);

        /// <summary>The compute ids of the MRP bills with these numbers (078 MrpComputeService).</summary>
        System.Collections.Generic.List<string> GetMrpComputeIdByBillNo(Kingdee.BOS.Context ctx, System.Collections.Generic.List<string> mrpBillNos);
    }

    public interface IMrpDSDataService
    {
    }

    public interface IMrpLogExtService
    {
    }
}
