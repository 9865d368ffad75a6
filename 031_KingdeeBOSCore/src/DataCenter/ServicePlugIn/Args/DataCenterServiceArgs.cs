/*
 * Carries the state of the data center being processed to the data center service plug-in hooks,
 * such as the platform and extension package versions, the time zone and the name; every property
 * is a plain settable value with no checks.
 */
using System;
using Kingdee.BOS.DataCenterInfo;

namespace Kingdee.BOS.Core.DataCenter.ServicePlugIn.Args
{
    public class DataCenterServiceArgs : EventArgs
    {
        public DataCenterType CurrentDataCenterType  { get; set; }

        /// <summary>
        /// 当前BOS平台Version
        /// </summary>
        public string CurrentBosPlatformVersion { get; set; }

        /// <summary>
        /// 当前扩展指令包Version
        /// </summary>
        public string CurrentExtPackageVersion { get; set; }

        /// <summary>
        /// 当前扩展指令包Id
        /// </summary>
        public string CurrentExtPackageId { get; set; }

        /// <summary>
        /// 正在处理的数据中心所在环境的时区ID(Windows下的时区ID)
        /// </summary>
        public String SysTimeZone { get; set; }

        /// <summary>
        /// 正在处理的数据中心名称
        /// </summary>
        public LocaleValue DataCenterName { get; set; }
    }
}
