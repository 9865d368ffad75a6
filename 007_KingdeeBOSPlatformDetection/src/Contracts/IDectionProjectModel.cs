using System.Collections.Generic;

namespace Kingdee.BOS.PlatformDetection.Contracts
{
    /// <summary>
    /// 检测方案
    /// </summary>
    public interface IDectionProjectModel
    {
        /// <summary>
        /// 检测方案项ID
        /// </summary>
        string DectionProjectId { get; set; }

        /// <summary>
        /// 检测方案名称
        /// </summary>
        LocaleValue Name { get; set; }

        /// <summary>
        /// 检测项集合
        /// </summary>
        List<IDectionProjectItem> DectionItems { get; set; }

        /// <summary>
        /// 自定义检测插件程序集名称列表
        /// </summary>
        List<string> PlugIns { get; set; }
    }
}
