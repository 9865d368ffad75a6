namespace IxbeNo.Core.BD
{
    /// <summary>
    /// 单位对应关系
    /// </summary>
    public class UnitRealation
    {
        /// <summary>
        /// 源始或目标单位Id
        /// </summary>
        public long UnitId { get; set; }

        /// <summary>
        /// 换算类型类型（SRC-源始；DST-目标）
        /// </summary>
        public long ConvertType { get; set; }
    }
}
