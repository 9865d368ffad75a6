namespace Kingdee.BOS.Workflow.Models.Mobile
{
    /// <summary>
    /// 单据字段过滤 
    /// </summary>
    public class MobileFieldFilterModel
    {
        /// <summary>
        /// 字段Key
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// 过滤字段的名称
        /// </summary>
        public string FieldName { get; set; }

        /// <summary>
        /// 字段的显示文本
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// 最小值
        /// </summary>
        public string MinValue { get; set; }

        /// <summary>
        /// 最大值
        /// </summary>
        public string MaxValue { get; set; }
    }
}
