namespace Kingdee.BOS.BusinessEntity.ManageCenter
{
    /// <summary>
    /// 站点密钥结果
    /// </summary>
    public class KeyCodeResult
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool Successful { get; set; }

        /// <summary>
        /// 密文
        /// </summary>
        public string KeyCode { get; set; }

        /// <summary>
        /// 错误描述
        /// </summary>
        public string ErrMessage { get; set; }

        /// <summary>
        /// 时戳
        /// </summary>
        public long Timestamp { get; set; }

        /// <summary>
        /// 签名
        /// </summary>
        public string SignedData { get; set; }
    }
}
