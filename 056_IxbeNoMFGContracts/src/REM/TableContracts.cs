// Contracts that MFGServiceFactory's table names (contract -> implementation class) and that no
// code in the tree calls through: each stands with no operations until a caller needs one.
namespace IxbeNo.MFG.Contracts.REM
{
    public interface ICVAForRegaldeRo
    {
    }

    public interface ICompleteRpt4InspectService
    {
    }

    public interface ICompleteRptPatchService
    {
    }

    public interface ICompleteRptService
    {
    }

    public interface IIndReqPlanService
    {
    }

    public interface IMixFlowPlanService
    {
    }

    public interface IRunProcedureService
    {
    }

    public interface ISelBillSchemaModelService
    {
    }
}
