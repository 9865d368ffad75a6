// Plain stand-in for the holder of the resources the cloud operations service (OSS) hands to a
// data centre: that service is not had here, so no A/B-test configuration is ever held.
using Kingdee.BOS.BusinessEntity.OSS.Dto.Resource;

namespace Kingdee.BOS.BusinessEntity.OSS.Repository.Resource
{
    /// <summary>
    /// 运维平台下发资源的持有者
    /// </summary>
    public class ResourceHolder
    {
        public static readonly ResourceHolder Instance = new ResourceHolder();

        /// <summary>
        /// 数据中心的A/B测试配置；没有运维平台下发时为null
        /// </summary>
        public ABTestProperties GetABTestProperties(Context ctx)
        {
            return null;
        }
    }
}
