namespace Kingdee.BOS.BusinessEntity.ThirdSystem
{
    /// <summary>
    /// Pairs content with its signature; the content must not change after signing or it will no
    /// longer match signData.
    /// </summary>
    public class ThirdSysSignModel<T>
    {
        /// <summary>
        /// 签名
        /// </summary>
        public string signData { get; set; }
        /// <summary>
        /// 被签名的内容
        /// </summary>
        public T content { get; set; }
    }
}
