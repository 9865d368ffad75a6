namespace IxbeNo.FIN.Core.Object
{
    /// <summary>
    /// Describes a signature field and whether it sits on the bill header or an entry.
    /// </summary>
    public class BaseSignatureField
    {
        /// <summary>
        /// 签名字段
        /// </summary>
        public string Field { get; set; }
        /// <summary>
        /// 签名字段Key
        /// </summary>
        public string FieldKey { get; set; }
        /// <summary>
        /// 是否单据体字段
        /// </summary>
        public bool IsEntry { get; set; }
    }
}
