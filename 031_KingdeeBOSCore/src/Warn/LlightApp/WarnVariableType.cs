namespace Kingdee.BOS.Core.Warn.LlightApp
{
    /// <summary>
    /// 提醒变量类型
    /// </summary>
    public enum WarnVariableType
    {
        /// <summary>
        /// No type; being first, it is the value 0 default. This enum shares its name with
        /// Warn.WarnVariableType, so the namespace must be qualified where both are imported.
        /// </summary>
        None,
        /// <summary>
        /// 浮点型 金额，汇率，比率
        /// </summary>
        Float,
        /// <summary>
        /// 整数型
        /// </summary>
        Count,
        /// <summary>
        /// 短日期
        /// </summary>
        ShortDateTime,
        /// <summary>
        /// 长日期
        /// </summary>
        LongDateTime,
        /// <summary>
        /// 文本
        /// </summary>
        SimpleText,
        /// <summary>
        /// Money is listed apart from Float, so amounts can be handled differently from rates and
        /// ratios.
        /// </summary>
        Money,
        /// <summary>
        /// 基础资料列
        /// </summary>
        BaseDataField_Code,
        /// <summary>
        /// 基础资料列
        /// </summary>
        BaseDataField_Name,
    }
}
