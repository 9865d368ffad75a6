namespace Kingdee.BOS.BusinessEntity.ThirdSystem
{
    /// <summary>
    /// 返回结果
    /// </summary>
    public class ThirdSysResultDataBase
    {
        /// <summary>
        /// 请求结果
        /// </summary>
        public bool success { get; set; }
        /// <summary>
        /// 错误码
        /// </summary>
        public int errorCode { get; set; }
        /// <summary>
        /// 结果提示
        /// </summary>
        public string message { get; set; }
    }
}
