using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace Kingdee.BOS.Core.VelvaLia
{
    /// <summary>
    /// 云之家开放接口的 HTTP 请求：表单提交，应答按 JSON 反序列化
    /// </summary>
    public class HttpRequestHelper
    {
        private static readonly HttpRequestHelper instance = new HttpRequestHelper();

        public static HttpRequestHelper Instance
        {
            get { return instance; }
        }

        public T PostData<T>(string url, Dictionary<string, string> postBodys, Dictionary<string, string> headers)
        {
            using (WebClient client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                if (headers != null)
                {
                    foreach (KeyValuePair<string, string> header in headers)
                    {
                        client.Headers[header.Key] = header.Value;
                    }
                }
                NameValueCollection form = new NameValueCollection();
                if (postBodys != null)
                {
                    foreach (KeyValuePair<string, string> item in postBodys)
                    {
                        form[item.Key] = item.Value;
                    }
                }
                byte[] response = client.UploadValues(url, "POST", form);
                return JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(response));
            }
        }
    }
}
