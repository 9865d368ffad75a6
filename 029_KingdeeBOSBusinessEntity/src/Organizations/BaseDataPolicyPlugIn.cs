namespace Kingdee.BOS.BusinessEntity.Organizations
{
    /// <summary>
    /// 主数据控制策略插件对象
    /// </summary>
    public class BaseDataPolicyPlugIn
    {
        /// <summary>
        /// 插件ID
        /// </summary>
        public int id { get; set; }

        /// <summary>
        /// 单据类型标识（如果有多个元数据用“，”号隔开）
        /// </summary>
        public string formId { get; set; }

        /// <summary>
        /// 插件全名称，dll:class 插件程序集名称:插件类名
        /// </summary>
        public string plugIn { get; set; }

        /// <summary>
        /// 执行顺序(值越大执行时越先执行)
        /// </summary>
        public int seq { get; set; }
    }
}
