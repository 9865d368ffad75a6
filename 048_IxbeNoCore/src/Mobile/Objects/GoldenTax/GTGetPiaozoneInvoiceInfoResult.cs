using Kingdee.BOS.JSON;

namespace IxbeNo.Core.Mobile.Objects.GoldenTax
{
    /// <summary>
    /// 查询票之家票额度发票抬头信息结果
    /// </summary>
    public class GTGetPiaozoneInvoiceInfoResult : GTBaseResult
    {
        /// <summary>
        /// 返回具体的值
        /// </summary>
        public JSONArray data { set; get; }
    }
}
