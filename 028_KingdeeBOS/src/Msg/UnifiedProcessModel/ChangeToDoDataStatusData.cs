using Newtonsoft.Json;
using System.Collections.Generic;

namespace Kingdee.BOS.Msg.UnifiedProcessModel
{
    /// <summary>
    /// 改变待办状态
    /// </summary>
    public class ChangeToDoDataStatusData : UnifiedProcessBaseData
    {
        /// <summary>
        ///  与初始化数据时填写的相同
        /// </summary>
        [JsonProperty("bizId")]
        public List<string> BizIds { get; set; }
    }
}
