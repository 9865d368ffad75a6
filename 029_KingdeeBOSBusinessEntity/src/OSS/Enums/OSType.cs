namespace Kingdee.BOS.BusinessEntity.OSS.Enums
{
    /// <summary>
    /// 对象存储类型
    /// </summary>
    public enum OSType
    {
        /// <summary>
        /// 空
        /// </summary>
        None,
        /// <summary>
        /// AWS S3
        /// </summary>
        AmazonS3,
        /// <summary>
        /// 华为云OSS
        /// </summary>
        HuaweiOBS,
        /// <summary>
        /// JDCloud
        /// </summary>
        JDCOSS
    }
}
