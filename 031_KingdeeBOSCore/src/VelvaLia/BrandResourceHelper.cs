using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.VelvaLia
{
    /// <summary>
    /// 品牌资源：默认品牌名取配置项BrandResourceKey
    /// </summary>
    public static class BrandResourceHelper
    {
        public static string GetDefaultBrandName()
        {
            return KDConfiguration.Current.BrandResourceKey ?? string.Empty;
        }
    }
}
