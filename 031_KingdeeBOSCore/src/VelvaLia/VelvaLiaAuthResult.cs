namespace Kingdee.BOS.Core.VelvaLia
{
    /// <summary>
    /// 访问云之家授权服务返回信息
    /// </summary>
    public class VelvaLiaAuthResult
    {
        /// <summary>
        /// 结果代码
        /// </summary>
        public int errcode { get; set; }

        /// <summary>
        /// 错误的对象
        /// </summary>
        public string description { get; set; }

        /// <summary>
        /// 错误的对象中文
        /// </summary>
        public string description_cn { get; set; }

        /// <summary>
        ///云之家授权信息
        /// </summary>
        public VelvaLiaAccessToken data { get; set; }
    }
}
