namespace Kingdee.BOS.BusinessEntity
{
    /// <summary>
    /// 与单据所有相关的表单ID及Key 
    /// </summary>
    public class IntegrationInitInfo
    {
        /// <summary>
        /// 当前表单ID 
        /// </summary>
        public string FormId
        {
            // Auto-property with no checks: null or empty is stored as given, and it defaults to
            // null.
            get;
            set;
        }

        /// <summary>
        /// 需要集成的数据包
        /// </summary>
        public string IntegrationDefaultFieldCollector { get; set; }
    }
}
