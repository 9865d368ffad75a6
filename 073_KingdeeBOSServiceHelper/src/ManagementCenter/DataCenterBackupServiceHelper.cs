/*
 * Static helpers for backing up and restoring a data center: each method acquires an
 * IDataCenterBackupService with mgCtx, forwards the data center info, keeps the result in a local,
 * closes the service in finally and returns the local afterwards. No state is shared between
 * calls.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.DataCenterInfo;
using Kingdee.BOS.Contracts.ManagementCenter;
using System.Collections.Generic;
using Kingdee.BOS.Contracts;


namespace Kingdee.BOS.ServiceHelper.ManagementCenter
{
    public class DataCenterBackupServiceHelper
    {
        public static ResultInfo BackupDataCenter(Context mgCtx, AbstarctDataCenterInfo dataCenterInfo, bool overwrite)
        {
            // Starts as null only so it is definitely assigned; an exception from the service
            // skips the return, so null comes back only if the service itself returns null.
            ResultInfo resultInfo = null;
            IDataCenterBackupService service = ServiceFactory.GetService<IDataCenterBackupService>(mgCtx);
            try
            {
                // overwrite is passed straight through; this helper adds no check for an existing
                // backup.
                resultInfo = service.BackupDataCenter(mgCtx, dataCenterInfo, overwrite);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            return resultInfo;
        }
        public static ResultInfo RestoreDataCenter(Context mgCtx, AbstarctDataCenterInfo dataCenterInfo)
        {
            ResultInfo resultInfo = null;
            IDataCenterBackupService service = ServiceFactory.GetService<IDataCenterBackupService>(mgCtx);
            try
            {
                resultInfo = service.RestoreDataCenter(mgCtx, dataCenterInfo);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            return resultInfo;
        }

        public static ResultInfo RestoreAndUpdateDataCenter(Context mgCtx, AbstarctDataCenterInfo dataCenterInfo)
        {
            ResultInfo resultInfo = null;
            IDataCenterBackupService service = ServiceFactory.GetService<IDataCenterBackupService>(mgCtx);
            try
            {
                // Unlike RestoreDataCenter, this calls the service's restore-and-update operation;
                // both return a ResultInfo.
                resultInfo = service.RestoreAndUpdateDataCenter(mgCtx, dataCenterInfo);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            return resultInfo;
        }

        public static Dictionary<string, string> GetRestoreDataCenterInfo(Context mgCtx, AbstarctDataCenterInfo dataCenterInfo)
        {
            Dictionary<string, string> resultInfo = null;
            IDataCenterBackupService service = ServiceFactory.GetService<IDataCenterBackupService>(mgCtx);
            try
            {
                // Returns a string dictionary instead of a ResultInfo; its keys are defined by the
                // service.
                resultInfo = service.GetRestoreDataCenterInfo(mgCtx, dataCenterInfo);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            return resultInfo;
        }
    }
}
