// Contracts that MFGServiceFactory's table names (contract -> implementation class) and that no
// code in the tree calls through: each stands with no operations until a caller needs one.
namespace IxbeNo.MFG.Contracts.QM
{
    public interface IBDInspectRuleService
    {
    }

    public interface IDBToolService
    {
    }

    public interface IDefectProcessService
    {
    }

    public interface IInspectCommonService
    {
    }

    public interface IInspectItegaldeRo
    {
    }

    public interface IInspectService
    {
    }

    public interface IStkAppInspectService
    {
    }

    public interface IStringencyConvertLogService
    {
    }

    public interface ITraceModelService
    {
    }

    public interface ITraceShowService
    {
    }

    public interface ITreeModelService
    {
    }
}
