using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Kingdee.BOS;
using Kingdee.BOS.Log;
using Kingdee.BOS.LogPlatform;
using Xunit;

namespace Enterprise.Tests
{
    public class P001_LogTests
    {
        [Fact]
        public void WebApiLogsPassTheSettingsDefaultsBeforeReachingTheLogService()
        {
            FreshDomain.Run(WriteWebApiLogs);
        }

        private static void WriteWebApiLogs()
        {
            // Kingdee.BOS.App.LogService (the log service the queue hands entries to) is not in this build:
            // the recorder below stands in for it. The system parameters (073) are absent too, so LogConfig's defaults apply.
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) => e.Name.StartsWith("Kingdee.BOS.App.LogService") ? typeof(P001_LogTests).Assembly : null;
            var ctx = new Context { UserName = "p001", LogDBContext = new Context() };

            // Web API logging is off by default: a business entry is dropped, an error entry is always kept.
            LogManager.WriteWebApiLog(ctx, new WebApiLogObject { Type = WebApiLogType.Business, TrackCode = "business" });
            LogManager.WriteWebApiLog(ctx, new WebApiLogObject { Type = WebApiLogType.Error, TrackCode = "error" });
            // No log database yet: nothing is written.
            LogManager.WriteWebApiLog(new Context(), new WebApiLogObject { Type = WebApiLogType.Error, TrackCode = "no-db" });

            if (!Kingdee.BOS.App.LogService.LogPlatform.WebApiLogService.Arrived.Wait(10000))
                throw new Exception("the error entry never reached the log service");
            Thread.Sleep(300);
            string codes = string.Join(",", Kingdee.BOS.App.LogService.LogPlatform.WebApiLogService.Received.Select(l => l.TrackCode));
            if (codes != "error") throw new Exception("log service received: " + codes);
        }
    }
}

namespace Kingdee.BOS.App.LogService.LogPlatform
{
    /// <summary>Test recorder in place of the log service that LogManager loads by name.</summary>
    public class WebApiLogService
    {
        public static readonly List<WebApiLogObject> Received = new List<WebApiLogObject>();
        public static readonly ManualResetEventSlim Arrived = new ManualResetEventSlim();

        public void Excute(Context ctx, WebApiLogObject log)
        {
            lock (Received) Received.Add(log);
            Arrived.Set();
        }
    }
}
