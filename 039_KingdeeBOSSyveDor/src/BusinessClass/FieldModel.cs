namespace Kingdee.BOS.SyveDor.BusinessClass
{
    /// <summary>
    ///     传输字段模型
    /// </summary>
    public class FieldModel
    {
        /// <summary>
        ///     返回值
        /// </summary>
        public bool ReturnData { get; set; }

        /// <summary>
        ///     关键字
        /// </summary>
        public string FieldKey { get; set; }

        /// <summary>
        ///     描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        ///     字段值类型
        /// </summary>
        public string FieldValueType { get; set; }

        /// <summary>
        ///     字段值关键字
        /// </summary>
        public string FieldObjectKey { get; set; }

        /// <summary>
        ///     实体关键字
        /// </summary>
        public string EntityKey { get; set; }

        /// <summary>
        ///     实体类型
        /// </summary>
        public string EntityType { get; set; }
    }
}
