using Newtonsoft.Json;
using System;

namespace Kingdee.BOS.Mobile.Push
{
    /// <summary>
    /// 推送消息
    /// </summary>
    [Serializable]
    public class PushMessage
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public string Payload { get; set; }
        public int AppId { get; set; }
        public string[] UserNames { get; set; }

        public string ToJson()
        {
            // Lowercases the whole JSON, both property names and values, so the title, description
            // and user names are all sent in lowercase.
            return JsonConvert.SerializeObject(this).ToLower();
        }
    }
}
