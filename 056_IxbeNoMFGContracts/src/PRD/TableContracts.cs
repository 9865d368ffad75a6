// Contracts that MFGServiceFactory's table names (contract -> implementation class) and that no
// code in the tree calls through: each stands with no operations until a caller needs one.
namespace IxbeNo.MFG.Contracts.PRD
{
    public interface IBFReturnMtrlService
    {
    }

    public interface ICVAService
    {
    }

    public interface IIssueMtrlQueryService
    {
    }

    public interface IMoDirectSendingService
    {
    }

    public interface IMoExecuteRobotService
    {
    }

    public interface IMoPriorityCalcService
    {
    }

    public interface IMoReserveService
    {
    }

    public interface IMoSchedulDetailService
    {
    }

    public interface IMoScheduleService
    {
    }

    public interface IMoSchedulingService
    {
    }

    public interface IMoveMtrlService
    {
    }

    public interface IMulScheduleIssueService
    {
    }

    public interface IMultiLineMoScheduleService
    {
    }

    public interface IPPBOMChangeService
    {
    }

    public interface IPRDCommonService
    {
    }

    public interface IPRDInStkPickMtlService
    {
    }

    public interface IPRDMonEndTransferService
    {
    }

    public interface IPRDSystemParaService
    {
    }

    public interface IPRDWIPConsumeService
    {
    }

    public interface IPrepareMtrlService
    {
    }

    public interface IProScheduleTrackService
    {
    }

    public interface IReportTypeService
    {
    }

    public interface IScheduleReserveService
    {
    }

    public interface ISetOfFeedMtrService
    {
    }

    public interface ISetOfPickMtrService
    {
    }

    public interface ISrcOrderScheduleService
    {
    }

    public interface ITraceMtrlQueryService
    {
    }

    public interface IWholeSetReturnMtrlService
    {
    }
}
