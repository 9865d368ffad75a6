using System;

namespace IxbeNo.Core.MFG.ENG.Formula
{
    /// <summary>
    /// 模型化公式计算项
    /// </summary>
    [Serializable]
    public class FormulaCalcItem
    {
        /// <summary>
        /// 顺序
        /// </summary>
        public int Seq { get; set; }

        /// <summary>
        /// 公式Id
        /// </summary>
        public long FormulaId { get; set; }

        /// <summary>
        /// 公式表达式
        /// </summary>
        public string FormulaExpress { get; set; }

        /// <summary>
        /// 计算结果Key
        /// </summary>
        public string ResultKey { get; set; }

        /// <summary>
        /// 计算结果值
        /// </summary>
        public decimal ResultValue { get; set; }
    }
}
