namespace IxbeNo.Core.Mobile.Objects.GoldenTax
{
    /// <summary>
    /// 获取授权许可请求信息基类
    /// </summary>
    public class GTBaseResult
    {
        /// <summary>
        /// 金税错误码: 成功0000
        /// </summary>
        public string errcode { set; get; }

        /// <summary>
        /// 金税错误描述
        /// </summary>
        public string description { set; get; }
    }
}
