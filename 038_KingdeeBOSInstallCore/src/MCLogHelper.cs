/*
 * Reporter that delivers batches within the process by reflection instead of over the network.
 * Before each batch it fills GlobalDCId for messages with a DCId by invoking
 * ManagementCenterService.GetGlobalDCID, caching non-empty answers. Log passes the batch as
 * serialized text to PackageMgtService.LogInstall. Both types are loaded by name from the
 * ServicesStub assembly, and failures are only written to the error log, never retried.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Install.Core
{
    public sealed class MCLogHelper : InstallLogAdapter
    {
        private bool isReflectorLog = true;
        private static Dictionary<string, string> globalDCIdCache = new Dictionary<string, string>();

        private MCLogHelper(string mcUrl) : base(mcUrl)
        {
            // Read once per instance, so a later change to IsReflectLog has no effect on the
            // existing singleton.
            isReflectorLog = InstallLogUtil.IsReflectLog;
            globalDCIdCache.Clear();
        }

        public static IInstallLog CreateInstance(string mcUrl)
        {
            if (logInstance == null)
            {
                lock (syncLock)
                {
                    // The singleton field is shared with K3ManagerLogHelper, so if that type was
                    // created first, this returns it instead of an MCLogHelper.
                    if (logInstance == null)
                        logInstance = new MCLogHelper(mcUrl);
                }
            }
            return logInstance;
        }

        protected override void BeforeLog(ReportInstallerArg arg)
        {
            if (arg != null && arg.Logs != null && arg.Logs.Count > 0)
            {
                foreach (var item in arg.Logs)
                {
                    if (!string.IsNullOrWhiteSpace(item.DCId))
                    {
                        item.GlobalDCId = GetGlobalDCId(item.DCId);
                    }
                }
            }
        }

        private static string GetGlobalDCId(string dcId)
        {
            string value = string.Empty;
            if (!string.IsNullOrWhiteSpace(dcId))
            {
                if (globalDCIdCache.ContainsKey(dcId))
                {
                    globalDCIdCache.TryGetValue(dcId, out value);
                    return value;
                }
                try
                {
                    // 反射调管控的
                    Type t = Type.GetType("Kingdee.BOS.MC.ServiceFacade.ServicesStub.ManagementCenterService, Kingdee.BOS.MC.ServiceFacade.ServicesStub");
                    // If the stub type cannot be found, Type.GetType returns null and this line
                    // throws. The catch logs the error, and an empty value is returned.
                    var m = t.GetMethod("GetGlobalDCID");
                    value = m.Invoke(null, new object[] { dcId }) as string;
                    if (!string.IsNullOrWhiteSpace(value))
                    {
                        globalDCIdCache.Add(dcId, value);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("", "MCLogHelper.GetGlobalDCId Fail", ex);
                }
            }
            return value;
        }

        protected override void Log(ReportInstallerArg arg)
        {
            // With IsReflectLog false, the batch is dropped here after the base worker has already
            // marked its post status.
            if (arg != null && isReflectorLog)
            {
                try
                {
                    // 反射调管控的
                    Type t = Type.GetType("Kingdee.BOS.MC.ServiceFacade.ServicesStub.PackageMgtService, Kingdee.BOS.MC.ServiceFacade.ServicesStub");
                    var m = t.GetMethod("LogInstall");
                    m.Invoke(null, new object[] { KDObjectConverter.SerializeObject(arg) });
                }
                catch (Exception ex)
                {
                    Logger.Error("", "MCLogHelper.Log(To MC) Fail", ex);
                }
            }
        }
    }
}
