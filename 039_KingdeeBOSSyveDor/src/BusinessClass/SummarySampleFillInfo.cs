using Kingdee.BOS.MeldaRo.Enums;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.BusinessClass
{
    /// <summary>
    /// Holds one batch fill of summary samples: the target cell range, progress flags, summary
    /// placement, fill direction and the per-cell entries. Marked serializable so it can be copied
    /// or persisted whole; every member type must stay serializable. SummaryPosition defaults to
    /// Front when not set; the list starts null, so readers must check it before use.
    /// </summary>
    [Serializable]
    public class SummarySampleFillInfo
    {
        /// <summary>
        /// 开始行
        /// </summary>
        public int StartRow { get; set; }

        /// <summary>
        /// 开始列
        /// </summary>
        public int StartColumn { get; set; }

        /// <summary>
        /// 结束行
        /// </summary>
        public int EndRow { get; set; }

        /// <summary>
        /// 结束列
        /// </summary>
        public int EndColumn { get; set; }

        /// <summary>
        /// 判断是否填充完毕
        /// </summary>
        public bool HasFillSingle { get; set; }

        /// <summary>
        /// 判断是否调整完毕
        /// </summary>
        public bool HasFillAdjust { get; set; }

        /// <summary>
        /// 是否存在汇总
        /// </summary>
        public bool ExistsSummary { get; set; }

        /// <summary>
        /// 汇总位置
        /// </summary>
        public GARTEDOREnums.SummaryPosition SummaryPosition { get; set; } = GARTEDOREnums.SummaryPosition.Front;

        /// <summary>
        /// 填充方向
        /// </summary>
        public GARTEDOREnums.KDBatchFillDirection FillDirection { get; set; }

        /// <summary>
        /// 是否按公司排列
        /// </summary>
        public bool IsOrderByCompany { get; set; }

        /// <summary>
        /// 填充位置集合
        /// </summary>
        public List<SummarySampleSingleDataType> SummarySampleSingleDataTypes { get; set; }

    }
}
