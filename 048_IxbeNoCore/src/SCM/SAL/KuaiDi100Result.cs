/*
 * The response object of the parcel tracking service: a list of tracking events plus the result
 * flag, state, message and return code. Its elements are mapped for XML and, in part, for JSON.
 * The Result and ReturnCode backing fields carry defaults, so an instance starts as a success
 * unless it is changed.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace IxbeNo.Core.SCM.SAL
{
    /// <summary>
    /// 快递100返回对象
    /// </summary>
    [Serializable]
    public class KuaiDi100Result
    {
        /// <summary>
        /// Defaults to true, so a new object, or a deserialized payload without this member,
        /// reports success.
        /// </summary>
        private bool result = true;
        /// <summary>
        /// Defaults to "200", so the code stays "200" if the response never sets it.
        /// </summary>
        private string returnCode = "200";

        /// <summary>
        /// 物流数据
        /// </summary>
        [XmlElement("data")]
        public List<KuaiDi100Data> Data { get; set; }
        /// <summary>
        /// result
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        [XmlElement("result")]
        public bool Result { get => result; set => result = value; }
        /// <summary>
        /// 7为异常
        /// </summary>
        [XmlElement("state")] 
        public string State { get; set; }
        /// <summary>
        /// 消息
        /// </summary>
        [XmlElement("message")]
        public string Message { get; set; }
        /// <summary>
        /// 返回值
        /// </summary>
        [XmlElement("returnCode")] 
        public string ReturnCode { get => returnCode; set => returnCode = value; }
    }
}
