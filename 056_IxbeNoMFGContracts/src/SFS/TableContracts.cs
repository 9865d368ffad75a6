// Contracts that MFGServiceFactory's table names (contract -> implementation class) and that no
// code in the tree calls through: each stands with no operations until a caller needs one.
namespace IxbeNo.MFG.Contracts.SFS
{
    public interface ISFSCacheManagerService
    {
    }

    public interface ISFSCommonService
    {
    }

    public interface ISFSDiscreteService
    {
    }

    public interface ISFSFileImportService
    {
    }

    public interface ISFSKBApiExecuteService
    {
    }

    public interface ISFSLoginPLService
    {
    }

    public interface ISFSOfflineService
    {
    }

    public interface ISFSPLMPreviewService
    {
    }

    public interface ISerialMasterService
    {
    }

    public interface ITimeStampService
    {
    }
}
