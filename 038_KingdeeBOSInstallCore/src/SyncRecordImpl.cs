/*
 * Single-instance implementation of the upload hooks: CreateInstance fills the shared slot once.
 * ChangeUploadDate calls a static method loaded by name through reflection, and SyncFullDCInfo
 * asks ApiClient for the given URL to sync one data center.
 */
using System;
using Kingdee.BOS.DataCenterInfo;
using Kingdee.BOS.Install.Core.WebApi;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.Install.Core
{
    public class SyncRecordImpl : SyncRecordAdapter
    {
        public static ISyncRecord CreateInstance()
        {
            // Double-checked: the unlocked test skips the lock once the slot is set, and the
            // locked test keeps two threads from both creating an instance.
            if (syncInstance == null)
            {
                lock (syncLock)
                {
                    if (syncInstance == null)
                    {
                        syncInstance = new SyncRecordImpl();
                    }
                }
            }
            return syncInstance;
        }

        public override void ChangeUploadDate(string dataCenterId, DateTime? uploadDate)
        {
            // A null or empty id does nothing.
            if (!String.IsNullOrEmpty(dataCenterId))
            {
                try
                {
                    // Type.GetType returns null when that assembly cannot be loaded; GetMethod
                    // then throws, and the catch only logs it, so the date is not recorded.
                    Type type = Type.GetType("Kingdee.BOS.MC.ServiceFacade.ServicesStub.ManagementCenterService, Kingdee.BOS.MC.ServiceFacade.ServicesStub");
                    var methodInfo = type.GetMethod("ChangeUploadDate");
                    // A null target invokes the method as static, with the id and the nullable
                    // date as its arguments.
                    methodInfo.Invoke(null, new Object[] { dataCenterId, uploadDate });
                }
                catch (Exception ex)
                {
                    Logger.Error("", "SyncRecordHelper.ChangeUploadDate(To MC) Fail", ex);
                }
            }
        }

        public override void SyncFullDCInfo(string mcUrl, string dataCenterId, string ptNo = "")
        {
            // Both the URL and the id are required; otherwise nothing is sent.
            if (!String.IsNullOrEmpty(mcUrl) && !String.IsNullOrEmpty(dataCenterId))
            {
                try
                {
                    // Only null skips the call; the default empty ptNo is still sent to ApiClient.
                    if (ptNo == null)
                    {
                        Logger.Info("BOS", "SyncRecordHelper.SyncFullDCInfo[DataCenterId:" + dataCenterId + "; 未获取到PTNo]");
                    }
                    else
                    {
                        Logger.Info("BOS", "SyncRecordHelper.SyncFullDCInfo[DataCenterId:" + dataCenterId + "; PTNo:" + ptNo + "]");
                        ApiClient.CreateInstance(mcUrl).SyncFullDCInfo(dataCenterId, ptNo);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("", "SyncRecordHelper.SaveDataCenterInfo(To MC) Fail", ex);
                }
            }
        }
    }
}
