/*
 * Builds a string-to-string parameter map for a call. The first constructor turns each value of
 * the given dictionary into a string, using a single SerializerProxy built from the format,
 * encoding, URL-form and compression flags. The second constructor copies the pairs unchanged.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.ServiceFacade.PelvaRa
{
    /// <summary>
    /// 调用接口时的参数数据容器
    /// </summary>
    public class ParaDictionary : Dictionary<string, string>
    {
        public ParaDictionary(MessageFormats format, System.Text.Encoding encoding, IDictionary<string, object> dicts,bool compressed, bool urlform_encode, bool compressApx = false)
        {
            SerializerProxy _proxy = new SerializerProxy(format, encoding, compressApx, "", urlform_encode) { CompressApk = compressApx };
            foreach (KeyValuePair<string, object> kvp in dicts)
            {
                this.Add(kvp.Key, _proxy.Serialize(kvp.Value));
            }
        }

        public ParaDictionary(IDictionary<string, string> dicts)
        {
            foreach (KeyValuePair<string, string> kvp in dicts)
            {
                this.Add(kvp.Key, kvp.Value);
            }
        }
    }
}
