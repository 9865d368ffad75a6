namespace Kingdee.BOS.BusinessEntity.Login
{
    /// <summary>
    /// 标准单点登录短链接 登录参数
    /// </summary>
   public class SimplePassportLoginShortArg
    {
        /// <summary>
        /// 账套ID
        /// </summary>
        public string dbid { get; set; }
        /// <summary>
        /// 业务对象标识
        /// </summary>
        public string IdentifyID { get; set; }
        /// <summary>
        /// 来源类型 SimpleParam 只支持这种类型
        /// </summary>
        public string origintype { get; set; }
    }
}
