namespace Kingdee.BOS.Install.Core.WebApi
{
    /// <summary>
    /// 服务自动探测参数配置
    /// </summary>
    public class CommonConfig
    {
        /// <summary>
        /// 安装HUB探测模式  0 不探测 1询问模式 ,2 直接使用
        /// </summary>
        public int InstallCloudHubMode { get; set; }

        /// <summary>
        /// 安装HUB探测模式  0 不探测 1询问模式 ,2 直接使用
        /// </summary>
        public InstallCloudHubModeEnum InstallCloudHubModeType
        {
            get
            {
                // There is no range check: a stored number outside 0 to 2 casts to an enum value
                // with no name.
                return (InstallCloudHubModeEnum)InstallCloudHubMode;
            }
        }

        public enum InstallCloudHubModeEnum
        {
            None = 0,
            Question = 1,
            Quit = 2
        }

    
        /// <summary>
        /// 安装HUB探测地址
        /// </summary>
        public string CloudHubUrl { get; set; }

        /// <summary>
        /// 服务的 ASMX,SVC服务对应的ILOGIC dll 的HASH值
        /// </summary>
        public int CheckHashCode { get; set; }
    }
}
