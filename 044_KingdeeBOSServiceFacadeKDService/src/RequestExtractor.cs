using System;
using System.Collections.Specialized;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Kingdee.BOS.ServiceFacade.KDServiceFx
{
    /// <summary>
    /// 请求参数提取：POST 取表单，其他取查询串。
    /// 字段：parameters（服务方法参数的 JSON 数组，按方法参数顺序）、format、rid（请求标识）、v（服务版本）
    /// </summary>
    public class RequestExtractor
    {
        private readonly NameValueCollection values;

        private string[] parameters;

        internal RequestExtractor(NameValueCollection values)
        {
            this.values = values;
            this.Format = values["format"];
            this.Version = values["v"];
            // A request without an id still gets one, so an asynchronous task can always be filed.
            this.RequestId = values["rid"] ?? Guid.NewGuid().ToString();
        }

        public static RequestExtractor Create(HttpRequest request)
        {
            if (string.Equals(request.HttpMethod, "POST", StringComparison.OrdinalIgnoreCase))
            {
                return new FormRequestExtractor(request);
            }
            return new RequestExtractor(request.QueryString);
        }

        public string Format { get; private set; }

        public string RequestId { get; private set; }

        public string Version { get; private set; }

        public bool UrlForm_Encode { get; protected set; }

        /// <summary>
        /// The JSON text of each element of the parameters array, in order; read when the service
        /// runs, so a malformed array is reported as the request's error.
        /// </summary>
        public string[] Parameters
        {
            get
            {
                if (this.parameters == null)
                {
                    string text = this.values["parameters"];
                    if (this.values["ap0"] != null)
                    {
                        // The platform's client proxies (042) send each argument's JSON text as ap0, ap1, ...
                        var items = new System.Collections.Generic.List<string>();
                        for (int i = 0; this.values["ap" + i] != null; i++)
                        {
                            items.Add(this.values["ap" + i]);
                        }
                        this.parameters = items.ToArray();
                    }
                    else if (string.IsNullOrWhiteSpace(text))
                    {
                        this.parameters = new string[0];
                    }
                    else
                    {
                        JArray array = JArray.Parse(text);
                        string[] items = new string[array.Count];
                        for (int i = 0; i < array.Count; i++)
                        {
                            items[i] = array[i].ToString(Formatting.None);
                        }
                        this.parameters = items;
                    }
                }
                return this.parameters;
            }
        }
    }
}
