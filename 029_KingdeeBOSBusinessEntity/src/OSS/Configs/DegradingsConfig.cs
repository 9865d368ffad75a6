namespace Kingdee.BOS.BusinessEntity.OSS.Configs
{
    /// <summary>
    /// 服务降级配置
    /// </summary>
    public class DegradingsConfig
    {
        /// <summary>
        /// 配置ID
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// 服务降级日志类型
        /// </summary>
        public string LogType { get; set; }
        /// <summary>
        /// 日志调用方ID
        /// </summary>
        public int InvokingId { get; set; }
        /// <summary>
        /// 服务降级状态
        /// </summary>
        public char Status { get; set; }
        /// <summary>
        /// 服务降级注解
        /// </summary>
        public string Comment { get; set; }
    }
}
