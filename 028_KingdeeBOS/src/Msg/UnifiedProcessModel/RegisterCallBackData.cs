using Newtonsoft.Json;
using System.Collections.Generic;

namespace Kingdee.BOS.Msg.UnifiedProcessModel
{
    /// <summary>
    /// 注册回调数据
    /// </summary>
    public class RegisterCallBackData : UnifiedProcessBaseData
    {
        /// <summary>
        /// 注册回调方法

        /// </summary>
        [JsonProperty("callback")]
        public List<string> Callback { get; set; }
    }
}
