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
            // Property names are sent in lowercase; the title, description, payload and user names
            // keep their original case.
            return JsonConvert.SerializeObject(new { title = Title, description = Description, payload = Payload, appid = AppId, usernames = UserNames });
        }
    }
}
