using System.Collections.Generic;

namespace IxbeNo.Core.Mobile.Message.Query
{
    /// <summary>
    /// 消息列表信息
    /// </summary>
    public class LightAppMessageListInfo
    {
        /// <summary>
        /// 消息信息列表
        /// </summary>
        public List<LightAppMessageInfo> MessageInfos { get; set; }

        /// <summary>
        /// 消息数量
        /// </summary>
        public int Count { get; set; }
    }
}
