namespace Kingdee.BOS.BusinessEntity.EnvironmentDetect
{
    /// <summary>
    /// 异步检测扫描结果
    /// </summary>
    public class DetectionAnsycResult
    {
        /// <summary>
        /// 当前检测结果完成百分比
        /// </summary>
        public int Rate { get; set; }

        /// <summary>
        /// 是否检测出现异常
        /// </summary>
        public bool IsError { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorMsg { get; set; }
    }
}
