namespace Kingdee.BOS.BusinessEntity.CloudAccountApp
{
    /// <summary>
    /// 应用账户返回参数
    /// </summary>
    public class AccountAppRes
    {
        /// <summary>
        /// 错误码，成功为0
        /// </summary>
        public int errcode { get; set; }
        /// <summary>
        /// 错误信息，成功为“成功”，失败需要标识错误原因
        /// </summary>
        public string description { get; set; }
        /// <summary>
        /// 以中文描述的错误码，如果有则必须返回
        /// </summary>
        public string description_cn { get; set; }
        /// <summary>
        /// 返回数据集合
        /// </summary>
        public DataItem[] data { get; set; }
    }

    /// <summary>
    /// 应用账户返回数据
    /// </summary>
    public class AppInfo
    {
        /// <summary>
        /// 应用账户id
        /// </summary>
        public string appId { get; set; }
        /// <summary>
        /// 应用秘钥
        /// </summary>
        public string secret { get; set; }
    }

    /// <summary>
    /// 应用账户返回数据集合
    /// </summary>
    public class DataItem
    {
        /// <summary>
        /// 服务ID
        /// </summary>
        public string serviceId { get; set; }
        /// <summary>
        /// 应用账户参数
        /// </summary>
        public AppInfo appInfo { get; set; }
    }
}
