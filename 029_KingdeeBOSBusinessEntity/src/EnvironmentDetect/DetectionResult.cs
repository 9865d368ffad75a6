using Kingdee.BOS.JSON;

namespace Kingdee.BOS.BusinessEntity.EnvironmentDetect
{
    /// <summary>
    /// 单个检测项结果
    /// </summary>
    public class DetectionResult
    {
        /// <summary>
        /// 检测项编号
        /// </summary>
        public string ItemCode { get; set; }

        /// <summary>
        /// 检测项名称
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// 检测项结果
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 检测项结果描述
        /// </summary>
        public string ContentDescription { get; set; }

        /// <summary>
        /// 检测项是否取检测结果成功
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// 检测结果状态， 1：正常；2：存在隐患，3：警告，4：有问题需要修复
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// 检测项ID
        /// </summary>
        public int DectionId { get; set; }

        /// <summary>
        /// 附加信息
        /// </summary>
        public JSONObject Data { get; set; }

        /// <summary>
        /// Explicit parameterless constructor keeps the type creatable by serializers; Data stays
        /// null until set, so callers must check it before reading. Status uses 1 to 4 as listed
        /// above.
        /// </summary>
        public DetectionResult() { }
    }
}
