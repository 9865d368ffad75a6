namespace IxbeNo.Core.Mobile.Objects.GoldenTax
{
    /// <summary>
    /// 创建票之家/票额度授权链接 结果
    /// </summary>
    public class GTGetPiaoZoneLinkKeyResult : GTBaseResult
    {
        /// <summary>
        /// 返回具体的值
        /// </summary>
        public string data { set; get; }
    }
}
