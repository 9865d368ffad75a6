namespace Kingdee.BOS.BusinessEntity.VelvaLia
{
    /// <summary>
    /// Key entry pairing an alias and a name with a secret type and its secret.
    /// </summary>
    public class QUAVOVANKeyType
    {
        /// <summary>
        /// 别名
        /// </summary>
        public string alias { get; set; }
        /// <summary>
        /// 类型
        /// </summary>
        public SecretType k3Type { get; set; }
        /// <summary>
        /// 应用名称
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 秘钥
        /// </summary>
        public string secret { get; set; }
    }
}
