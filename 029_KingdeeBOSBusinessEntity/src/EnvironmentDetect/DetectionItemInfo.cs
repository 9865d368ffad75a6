namespace Kingdee.BOS.BusinessEntity.EnvironmentDetect
{
    /// <summary>
    /// 检测项目
    /// </summary>
    public class DetectionItemInfo
    {
        /// <summary>
        /// 检测项编码
        /// </summary>
        public string ItemCode { get; set; }

        /// <summary>
        /// 检测项名称
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 模块TypeName
        /// </summary>
        public string TypeFullName { get; set; }

        /// <summary>
        /// 检测类型， 1： 系统内检测，2：系统外检测
        /// </summary>
        public sbyte DetectionType { get; set; }
    }
}
