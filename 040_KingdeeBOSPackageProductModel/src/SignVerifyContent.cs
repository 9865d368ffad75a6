using System;

namespace Kingdee.BOS.Package.ProductModel
{
    /// <summary>
    /// Carries a signature's type, version and content together.
    /// </summary>
    [Serializable]
    public class SignVerifyContent
    {
        /// <summary>
        /// 签名类型
        /// </summary>
        public string SignType { get; set; }
        /// <summary>
        /// 签名版本
        /// </summary>
        public string SignVersion { get; set; }
        /// <summary>
        /// 签名内容
        /// </summary>
        public string SignContent { get; set; }
    }
}
