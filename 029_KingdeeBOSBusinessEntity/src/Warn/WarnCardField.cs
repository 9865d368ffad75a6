namespace Kingdee.BOS.BusinessEntity.Warn
{
    /// <summary>
    /// One field shown on an alert card; every member is a string, so the value, unit and colour
    /// are passed on as text and are not parsed here.
    /// </summary>
    public class WarnCardField
    {
        /// <summary>
        /// 图标类型
        /// </summary>
        public string IconType { get; set; }

        /// <summary>
        /// 字段显示名称
        /// </summary>
        public string FieldName { get; set; }

        /// <summary>
        /// 字段标识
        /// </summary>
        public string FieldKey { get; set; }

        /// <summary>
        /// 字段展示值
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// 字段单位
        /// </summary>
        public string Unit { get; set; }

        /// <summary>
        /// 值颜色
        /// </summary>
        public string ValueColor { get; set; }

    }
}
