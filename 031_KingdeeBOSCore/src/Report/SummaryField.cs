/*
 * Pairs a field key with its summary type from BOSEnums; the single constructor takes both and
 * stores them without checks.
 */
using System;
using Kingdee.BOS.Core.Enums;

namespace Kingdee.BOS.Core.Report
{
    /// <summary>
    /// 汇总字段
    /// </summary>
    [Serializable]
    public class SummaryField
    {
        /// <summary>
        /// 字段编码
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// 汇总方式
        /// </summary>
        public BOSEnums.Enu_SummaryType SummaryType { get; set; }

        public SummaryField(string key, BOSEnums.Enu_SummaryType summaryType)
        {
            this.Key = key;
            this.SummaryType = summaryType;
        }
    }
}
