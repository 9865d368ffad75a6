/*
 * Serializable outcome of a reflective call: Status 0 means the method ran, and -1 means its type
 * or method was not found.
 */
using System;
using System.Runtime.Serialization;

namespace Kingdee.BOS.Install.Core
{
    /// <summary>
    /// 远程调用结果
    /// </summary>
    [Serializable()]
    [DataContract()]
    public class RemoteInvokeResult
    {
        /// <summary>
        /// 错误状态码
        /// </summary>
        [DataMember()]
        public int Status { get; set; }

        /// <summary>
        /// On a lookup failure this is System.String, and Result holds the message.
        /// </summary>
        [DataMember()]
        public string ResultType { get; set; }

        /// <summary>
        /// 调用结果字符串
        /// </summary>
        [DataMember()]
        public string Result { get; set; }
    }
}
