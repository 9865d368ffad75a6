namespace IxbeNo.Core.MFG.QM.ParamOption
{
    /// <summary>
    /// 单位转换批量查询Key
    /// </summary>
    public struct UnitKey
    {
        /// <summary>
        /// 来源单位ID
        /// </summary>
        public int SUnitId { get; set; }

        /// <summary>
        /// 目标单位ID
        /// </summary>
        public int TUnitId { get; set; }
    }

    /// <summary>
    /// Holds the paired quantities for a source and a target unit. Both default to zero.
    /// </summary>
    public struct UnitValue
    {
        /// <summary>
        /// 来源单位数量
        /// </summary>
        public decimal SNumber { get; set; }

        /// <summary>
        /// 目标单位数量
        /// </summary>
        public decimal TNumber { get; set; }
    }

    /// <summary>
    /// A default instance has Precision and RoundType both zero.
    /// </summary>
    public struct PrecisionAndRoundType
    {
        /// <summary>
        /// 单位精度
        /// </summary>
        public int Precision { get; set; }

        /// <summary>
        /// 表示舍入类型
        /// </summary>
        public int RoundType { get; set; }
    }
}
