using Kingdee.BOS.JSON;
using IxbeNo.Core.Mobile.Objects.GoldenTax;

namespace IxbeNo.Core.Mobile.Objects.GoldenTax
{
    /// <summary>
    /// 创建/查询基于交互确认单的票之家/票额度用户结果
    /// </summary>
    public class GTGetPiaoZoneUserKeyResult : GTBaseResult
    {
        /// <summary>
        /// 返回具体的值
        /// </summary>
        public JSONObject data { set; get; }
    }
}
