namespace Kingdee.BOS.BusinessEntity.CloudPlatform
{
    /// <summary>
    /// 返回平台公钥
    /// </summary>
    public class PublicRSAInfo
    {
        /// <summary>
        /// 平台的公钥
        /// </summary>
        public string public_rsa { get; set; }
    }
}
