/*
 * Defines request types for calls to the platform's .kdsvc endpoints. Each derives from ApiRequest
 * and supplies its target address, plus its payload for service calls. ServiceUri resolves a
 * relative name against ServerUrl and picks an asynchronous or synchronous endpoint from IsAsync.
 * Service calls go to "<name>.common.kdsvc", and progress polls go to "_pr_" or "_prs_" with the
 * request id in the query. Stream requests are always asynchronous and go to "stream.kdsvc".
 */
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;


using System;

using System.Net;
using System.Net.Security;
using System.Runtime.Serialization;

using System.Xml.Serialization;


namespace Kingdee.BOS.Install.Core.WebApi
{
    #region ApiServiceRequest
    /// <summary>
    /// 服务调用请求
    /// </summary>
    internal class ApiServiceRequest : ApiRequest
    {
        #region ApiServiceRequest 构造函数
        internal ApiServiceRequest(string serverUrl, bool async, Encoding encoder, CookieContainer cookies, string servicename, object[] parameters)
            : base(serverUrl, async, encoder, cookies)
        {
            this.ServiceName = servicename;
            // A null parameter array becomes an empty list, so Parameters is never null. A given
            // array is copied into a new list, so later changes to the caller's array are not seen
            // here.
            if (parameters == null)
            {
                Parameters = new List<object>();
            }
            else
            {
                Parameters = new List<object>(parameters);
            }
        }

        #region ApiServiceRequest 属性定义

        #region ServiceName 服务名
        /// <summary>
        /// 服务名
        /// </summary>
        public string ServiceName
        {
            get;
            private set;
        }
        #endregion

        #region Parameters 参数
        /// <summary>
        /// 参数
        /// </summary>
        [DataMember(Name = "parameters")]
        public List<object> Parameters
        {
            get;
            private set;
        }
        #endregion
        #endregion

        #endregion

        #region ApiServiceRequest 属性重写
        public override Uri ServiceUri
        {
            get
            {
                if (this.IsAsync)
                {
                    return new Uri(new Uri(this.ServerUrl), "a\\" + this.ServiceName + ".common.kdsvc");
                }
                else
                {
                    return new Uri(new Uri(this.ServerUrl), this.ServiceName + ".common.kdsvc");
                }
            }
        }
        #endregion


        #region ApiServiceRequest ToJsonString
        /// <summary>
        /// 转换为平台需要的JSON字符串
        /// </summary>
        /// <returns>自定义格式的JSON</returns>
        public override string ToJsonString()
        {
            this.SetValue("rid", this.RequestId);
            // The parameter list is serialized to JSON text first and handed to SetValue as that
            // string. Both values are set on every call, so the output reflects the current
            // Parameters.
            this.SetValue("parameters", Newtonsoft.Json.JsonConvert.SerializeObject(this.Parameters));
            return base.ToJsonString();
        }
        #endregion

    }
    #endregion

    #region ApiProgressRequest
    /// <summary>
    /// 进度请求
    /// </summary>
    internal class ApiProgressRequest : ApiRequest
    {
        private string reqId = string.Empty;
        internal ApiProgressRequest(string serverUrl, bool async, Encoding encoder, CookieContainer cookies, string reqId)
            : base(serverUrl, async, encoder, cookies)
        {
            this.reqId = reqId;
        }

        #region ApiProgressRequest 属性重写
        public override Uri ServiceUri
        {
            get
            {
                if (this.IsAsync)
                {
                    // For example, reqId "abc" resolves to "_prs_.kdsvc?rid=abc" under ServerUrl.
                    return new Uri(new Uri(this.ServerUrl), "_prs_.kdsvc?rid=" + this.reqId);
                }
                else
                {
                    return new Uri(new Uri(this.ServerUrl), "_pr_.kdsvc?rid=" + this.reqId);
                }
            }
        }
        #endregion
    }
    #endregion

    #region StreamRequest

    /// <summary>
    /// 流文件请求
    /// </summary>
    internal class StreamRequest : ApiRequest
    {
        #region StreamRequest 构造函数
        /// <summary>
        /// The asynchronous flag is fixed to true. ServiceUri ignores it and always points at
        /// stream.kdsvc.
        /// </summary>
        public StreamRequest(string serverUrl, Encoding encoder, CookieContainer cookies) : base(serverUrl, true, encoder, cookies) { }
        #endregion
        #region StreamRequest 属性重写
        public override Uri ServiceUri
        {
            get { return new Uri(new Uri(ServerUrl), "stream.kdsvc"); }
        }
        #endregion


    }
    #endregion




}
