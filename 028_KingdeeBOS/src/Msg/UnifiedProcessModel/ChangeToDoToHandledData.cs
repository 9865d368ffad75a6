using Newtonsoft.Json;
using System.Collections.Generic;

namespace Kingdee.BOS.Msg.UnifiedProcessModel
{
    /// <summary>
    /// 待办->已办
    /// </summary>
    public class ChangeToDoToHandledData : UnifiedProcessBaseData
    {
        /// <summary>
        ///  与初始化数据时填写的相同
        /// </summary>
        [JsonProperty("bizId")]
        public List<string> BizIds { get; set; }
    }
}
