namespace IxbeNo.Core.MFG.SFC.SMT.VO
{
    /// <summary>
    /// One defect record tied to a cache row through CacheId.
    /// </summary>
    public class DefectReturnValueInfo
    {
        /// <summary>
        /// 缓存表的Guid或ID
        /// </summary>
        public string CacheId { get; set; }

        /// <summary>
        /// 缺点类型
        /// </summary>
        public string DefectType { get; set; }

        /// <summary>
        /// 缺点数量
        /// </summary>
        public decimal DefectQty { get; set; }

        /// <summary>
        /// 缺点基本单位数量
        /// </summary>
        public decimal BaseDefectQty { get; set; }
    }
}
