using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.CloudHealthCenter.ClearService
{
    /// <summary>
    /// 待清理项目信息（来自云服务的瘦身项）
    /// </summary>
    public class ClearItemInfo
    {
        /// <summary>
        /// Id
        /// </summary>
        public int ItemId { get; set; }
        /// <summary>
        /// 条件属性（Json，如保留天数等）
        /// </summary>
        public JSONObject Condition { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }
    }
}
