namespace Kingdee.BOS.BusinessEntity.Warn
{
    /// <summary>
    /// 微服务统计论坛：展示列表模型
    /// </summary>
    public class WarnStatisticShowModel
    {
        /// <summary>
        /// 注册表主键
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 操作描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 效验器值
        /// </summary>
        public string Value { get; set; }
    }
}
