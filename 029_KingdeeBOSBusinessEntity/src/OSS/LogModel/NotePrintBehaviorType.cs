namespace Kingdee.BOS.BusinessEntity.OSS.LogModel
{
    /// <summary>
    /// 行为类型 
    /// </summary>
    public enum NotePrintBehaviorType
    {
        /// <summary>
        /// The explicit 0 makes None the value of an unset field. The other members follow as 1 to
        /// 3.
        /// </summary>
        None = 0,
        /// <summary>
        /// 动态引用计算
        /// </summary>
        DynamicFieldCalculate,
        /// <summary>
        /// 携图而生
        /// </summary>
        BuildWithImage,
        /// <summary>
        /// 跨模板节约
        /// </summary>
        CrossTemplateEconomize,
        DynamicField = 4,
        Expression = 5,
        EXPORTPDF = 6,
        CalcDynamicFieldTimeSpan = 7,
        PrintCrossTemplateEconomize = 8
    }
}
