/*
 * Static front door to the SyncRecordImpl single instance: UploadFullDCInfo ignores null and logs
 * any exception instead of throwing, while SyncFullDCInfo passes its arguments straight through.
 */
using System;
using Kingdee.BOS.DataCenterInfo;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.Install.Core
{
    public class SyncRecordHelper
    {
        public static void UploadFullDCInfo(UploadFullDCInfo fullDCInfo)
        {
            try
            {
                if (fullDCInfo != null)
                {
                    SyncRecordImpl.CreateInstance().UploadFullDCInfo(fullDCInfo);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("", "SyncRecordHelper.UploadFullDCInfo", ex);
            }
        }

        /// <summary>
        /// 主动同步
        /// </summary>
        /// <param name="mcUrl"></param>
        /// <param name="dataCenterId"></param>
        public static void SyncFullDCInfo(string mcUrl, string dataCenterId, string ptNo = "")
        {
            // There is no try here, because SyncRecordImpl.SyncFullDCInfo catches and logs its own
            // errors.
            SyncRecordImpl.CreateInstance().SyncFullDCInfo(mcUrl, dataCenterId, ptNo);
        }
    }
}
