namespace Kingdee.BOS.BusinessEntity.VelvaLia
{
    /// <summary>
    /// token类  用于获取token值 返回格式固定 字段名称不可变
    /// </summary>
    public class AccessToken
    {
        /// <summary>
        /// access_token 
        /// </summary>
        public string access_token { get; set; }
        /// <summary>
        /// 过期时间 单位s
        /// </summary>
        public int expires_in { get; set; }
    }
}
