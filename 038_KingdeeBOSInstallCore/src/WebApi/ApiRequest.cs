/*
 * Holds the settings for one WebApi call and the key/value pairs that become its JSON body, while
 * a subclass supplies the target URI. Each instance gets a fresh GUID as its RequestId.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Runtime.Serialization;
using System.Text;

namespace Kingdee.BOS.Install.Core.WebApi
{
    /// <summary>
    /// WebApi请求基类：服务地址、同步/异步、编码、Cookie及请求体的键值
    /// </summary>
    [DataContract]
    internal abstract class ApiRequest
    {
        /// <summary>
        /// Only this dictionary is serialized by ToJsonString; the properties are not part of the
        /// body.
        /// </summary>
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        protected ApiRequest(string serverUrl, bool async, Encoding encoder, CookieContainer cookies)
        {
            this.ServerUrl = serverUrl;
            this.IsAsync = async;
            this.Encoder = encoder;
            this.Cookies = cookies;
            this.RequestId = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// 服务器地址
        /// </summary>
        public string ServerUrl { get; private set; }

        /// <summary>
        /// 是否异步请求
        /// </summary>
        public bool IsAsync { get; private set; }

        /// <summary>
        /// 请求体编码
        /// </summary>
        public Encoding Encoder { get; private set; }

        /// <summary>
        /// 会话Cookie
        /// </summary>
        public CookieContainer Cookies { get; private set; }

        /// <summary>
        /// 请求标识
        /// </summary>
        public string RequestId { get; private set; }

        /// <summary>
        /// 请求地址
        /// </summary>
        public abstract Uri ServiceUri { get; }

        /// <summary>
        /// 设置请求体的键值
        /// </summary>
        public void SetValue(string key, object value)
        {
            // A repeated key overwrites the earlier value, so setting "a" to 1 and then 2 sends
            // {"a":2}.
            this.values[key] = value;
        }

        /// <summary>
        /// 请求体JSON
        /// </summary>
        public virtual string ToJsonString()
        {
            // The base serializes the dictionary as one JSON object; subclasses may override this
            // to shape the body differently.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this.values);
        }
    }
}
