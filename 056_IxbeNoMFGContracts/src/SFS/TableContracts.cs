// Contracts that MFGServiceFactory's table names (contract -> implementation class) and that no
// code in the tree calls through: each stands with no operations until a caller needs one.
using System;
using System.Collections.Generic;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm;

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
        bool OfflineCheckLicense(Context ctx, string offlineForms, string subSystem, out bool isOffline, out string message);
        string ValidateOffline(Context ctx);
        IOperationResult OfflineDownloadFile(Context ctx, string fileId, string arg);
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
