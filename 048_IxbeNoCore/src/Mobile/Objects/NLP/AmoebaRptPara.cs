namespace IxbeNo.Core.Mobile.Objects.NLP
{
    /// <summary>
    /// 获取阿米巴报表参数
    /// </summary>
    public class AmoebaRptPara
    {
        /// <summary>
        /// 提供service给前端页面请求数据
        /// </summary>
        public string MethodName { get; set; }

        /// <summary>
        /// 阿米巴Id
        /// </summary>
        public int AmoebaUnitId { get; set; }

        /// <summary>
        /// 阿米巴单位名称
        /// </summary>
        public string AmoebaUnitName { get; set; }

        /// <summary>
        /// 是否当前期间
        /// </summary>
        public bool IsCurrentYearPeriod { get; set; }
    }
}
