/*
 * Adds JSON converters named by the server to the platform's converter set. Each name is loaded
 * without throwing, and is kept only if it derives from JsonConverter and its type is not already
 * in the set. The whole set is then handed back to KDJsonConverterHelper in one call.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.JSON;
using Newtonsoft.Json;

namespace Kingdee.BOS.ServiceFacade
{
    /// <summary>
    /// JSON 报文的转换器：服务器握手时送来的扩展转换器（"类型,程序集"，以分号分隔）追加到平台登记的转换器中
    /// </summary>
    public static class JsonSerializerProxy
    {
        public static void AppendExtConverters(string converters)
        {
            if (string.IsNullOrWhiteSpace(converters))
            {
                return;
            }
            List<JsonConverter> all = KDJsonConverterHelper.GetAllConverters().ToList();
            foreach (string item in converters.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Names that do not load are skipped silently; a converter type needs a public
                // parameterless constructor for CreateInstance.
                Type type = Type.GetType(item.Trim(), false);
                if (type != null && typeof(JsonConverter).IsAssignableFrom(type) && all.All(c => c.GetType() != type))
                {
                    all.Add((JsonConverter)Activator.CreateInstance(type));
                }
            }
            KDJsonConverterHelper.InitJsonConverters(new ConcurrentBag<JsonConverter>(all));
        }
    }
}
