/*
 * Reads collection settings from appSettings on every access, falling back to defaults, and
 * provides the clock used for time stamps.
 */
using System;
using System.Configuration;

namespace Kingdee.BOS.Performance
{
    /// <summary>
    /// 性能采集的配置，取自应用程序配置的 appSettings
    /// </summary>
    public static class PerfConfiguration
    {
        /// <summary>
        /// 每个线程可同时存在的事务数（appSettings: PerfTransMaxLength，默认100）
        /// </summary>
        public static int PerfTransMaxLength
        {
            get
            {
                int value;
                // A missing or non-numeric value gives 100. Any parsed integer, including zero or
                // a negative number, is returned unchanged.
                return int.TryParse(ConfigurationManager.AppSettings["PerfTransMaxLength"], out value) ? value : 100;
            }
        }

        /// <summary>
        /// 事务允许运行的时间（appSettings: PerfTransTimeOut，秒，默认600）
        /// </summary>
        public static TimeSpan PerfTransTimeOut
        {
            get
            {
                int value;
                // The setting is whole seconds: "30" gives 30 seconds.
                return TimeSpan.FromSeconds(int.TryParse(ConfigurationManager.AppSettings["PerfTransTimeOut"], out value) ? value : 600);
            }
        }
    }

    /// <summary>
    /// 性能采集使用的时钟
    /// </summary>
    public static class TestDateTime
    {
        public static DateTime Now
        {
            get { return DateTime.Now; }
        }
    }
}
