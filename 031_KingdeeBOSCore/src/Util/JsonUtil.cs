using Newtonsoft.Json;

namespace Kingdee.BOS.Core.Util
{
    /// <summary>
    /// JSON 序列化工具
    /// </summary>
    public static class JsonUtil
    {
        /// <summary>
        /// 序列化为 JSON 文本；indented 时缩进排版
        /// </summary>
        public static string Serialize(object value, bool indented = false)
        {
            return JsonConvert.SerializeObject(value, indented ? Formatting.Indented : Formatting.None);
        }
    }
}
