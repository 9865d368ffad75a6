namespace Kingdee.BOS.MeldaRo.Enums
{
    /// <summary>
    /// 报表重算方式
    /// </summary>
    public enum GARTEDORRecalcType
    {
        /// <summary>
        /// 普通计算
        /// </summary>
        eRecalType_Common = 0,
        /// <summary>
        /// 合并计算（汇总、合并、工作底稿、调整报表）
        /// </summary>
        eRecalType_Consolidate = 1,
        /// <summary>
        /// 不重算
        /// </summary>
        NotRecalc = 2,
        /// <summary>
        /// 计算表页
        /// </summary>
        CalculateSheet = 3,
        /// <summary>
        /// 按科目类别
        /// </summary>
        ByGLAccountType = 4,
        /// <summary>
        /// 仅按科目
        /// </summary>
        OnlyByAcct = 5
    }
}
