using Kingdee.BOS.JSON;

namespace Kingdee.BOS.BusinessEntity.EnvironmentDetect
{
    /// <summary>
    /// 单个检测项结果
    /// </summary>
    public class DetectionRepariResult : DetectionResult
    {
        /// <summary>
        /// 修复状态
        /// </summary>
        public int RepairStatus { get; set; }
    }
}
