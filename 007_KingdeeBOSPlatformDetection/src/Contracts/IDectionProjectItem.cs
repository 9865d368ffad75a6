namespace Kingdee.BOS.PlatformDetection.Contracts
{
    /// <summary>
    /// 检测方案项
    /// </summary>
    public interface IDectionProjectItem
    {
        /// <summary>
        /// 方案项内码
        /// </summary>
        string ProjectItemId { get; set; }

        /// <summary>
        /// 检测器模型
        /// </summary>
        IDectionItemModel DectionItemModel { get; set; }

        /// <summary>
        /// 参数，参数的实际值由Item对象进行解析
        /// </summary>
        string ItemParam { get; set; }

        /// <summary>
        /// 检测项目序号，用于排序用途
        /// </summary>
        int ItemSeq { get; set; }

        /// <summary>
        /// 检测项目插件，可以理解为抽象检测项目
        /// </summary>
        IDectionItemPlugIn ItemPlugIns { get; set; }
    }
}
