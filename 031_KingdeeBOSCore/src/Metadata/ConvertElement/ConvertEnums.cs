namespace Kingdee.BOS.Core.Metadata.ConvertElement
{
    /// <summary>
    /// 附件级别
    /// </summary>
    public enum AttachmenLevel
    {
        /// <summary>
        /// Zero means no attachment level. The other values go from the header down to the
        /// sub-entry.
        /// </summary>
        None = 0,
        Header = 1,
        Entry = 2,
        subEntry = 3
    }

    /// <summary>
    /// 转换目标单据类型
    /// </summary>
    public enum ConvertBillType
    {
        /// <summary>
        /// Chooses whether the conversion target is a bill or base data.
        /// </summary>
        Bill = 0,
        Base = 1
    }

    /// <summary>
    /// 转换规则类型
    /// </summary>
    public enum ConvertRuleType
    {
        /// <summary>
        /// OnlyCopy is a separate rule type from Default.
        /// </summary>
        Default = 0,
        OnlyCopy = 1
    }

    /// <summary>
    /// 转换提示类型
    /// </summary>
    public enum ConvertTipType
    {
        /// <summary>
        /// Zero means no tip. TakeFail goes with the TakeFailType values.
        /// </summary>
        None = 0,
        TakeFail = 1
    }

    /// <summary>
    /// 分组方式
    /// </summary>
    public enum GroupByMode
    {
        /// <summary>
        /// OneToOne keeps each source row separate. The other two group by a field or by a formula.
        /// </summary>
        None = 0,
        OneToOne = 1,
        GroupByField = 2,
        GroupByFormula = 3,
        /// <summary>自定义. 4 is the next free number, chosen without evidence.</summary>
        Define = 4
    }

    /// <summary>
    /// 尾差处理类型
    /// </summary>
    public enum TailDiffType
    {
        /// <summary>
        /// The values are not consecutive (0, 1, 5, 10), so casts must use these exact numbers.
        /// </summary>
        None = 0,
        Convert = 1,
        Operation = 5,
        Service = 10,
        Submit = 11
    }

    /// <summary>
    /// 取数失败类型
    /// </summary>
    public enum TakeFailType
    {
        /// <summary>
        /// Zero means no failure information is given.
        /// </summary>
        None = 0,
        SummaryInfo = 1,
        NotAllocateInfo = 2,
        CustomInfo = 3
    }

    /// <summary>
    /// 值转换方式
    /// </summary>
    public enum ValueConvertMode
    {
        /// <summary>
        /// SumFormula is separate from both Sum and Formula. Persisted values must keep their
        /// numbers.
        /// </summary>
        Auto = 0,
        Sum = 1,
        Average = 2,
        Count = 3,
        Max = 4,
        Min = 5,
        Formula = 6,
        Join = 7,
        SumFormula = 8,
        /// <summary>字段对字段（同Auto：取源字段的值）</summary>
        FIELD = Auto,
        /// <summary>表达式（同Formula：取字段映射的公式）</summary>
        EXPRESSION = Formula
    }
}
