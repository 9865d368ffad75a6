namespace IxbeNo.Core.SCM.IOS
{
    /// <summary>
    /// 单据过滤设置
    /// </summary>
    [System.Serializable]
    public class IOSBillFilterSet
    {
        /// <summary>
        /// 单据formId
        /// </summary>
        public string BillFormId;

        /// <summary>
        /// 过滤设置
        /// </summary>
        public string FilterSetting;

        /// <summary>
        /// 过滤条件
        /// </summary>
        public string FilterString;

        /// <summary>
        /// 价格来源类型
        /// </summary>
        public string PriceSourceType;

        /// <summary>
        /// 换算系数
        /// </summary>
        public decimal ScaleValue;
    }
}
