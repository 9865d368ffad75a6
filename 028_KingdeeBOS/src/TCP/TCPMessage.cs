/*
 * Serializable payloads exchanged between a server and a listener. The message carries the host,
 * service, client type, token, signature, creation time and any data. The result carries a code, a
 * message and optional data.
 */
using Kingdee.BOS;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.TCP
{
    /// <summary>
    /// 服务端和监听端传输数据信息
    /// </summary>
    [Serializable]
    public class TCPMessage
    {
        public TCPMessage()
        {
            //0 服务端 1监听端
            this.ClientType = 0;
            // The time is the local time when the object is constructed; sending does not set it
            // again.
            Time = DateTime.Now;
        }
        /// <summary>
        /// 服务器主机名
        /// </summary>
        public string HostName { get; set; }

        /// <summary>
        /// 客户端类型 默认0 服务器端，1 监听端
        /// </summary>
        public int ClientType { get; set; }

        /// <summary>
        /// 服务名称
        /// </summary>
        public string ServiceName { get; set; }


        /// <summary>
        /// 时间
        /// </summary>
        public DateTime Time { get; set; }

        /// <summary>
        /// 令牌
        /// </summary>
        public string Token { get; set; }

        /// <summary>
        /// 数字签名
        /// </summary>
        public string Sign { get; set; }

        /// <summary>
        /// 传输数据信息
        /// </summary>
        public object Data { get; set; }

    }


    /// <summary>
    /// 返回结果对象
    /// </summary>
    [Serializable]
    public class TCPResult
    {
        public TCPResult()
        {
            // The parameterless form means success: code 1 with an empty message.
            Code = 1;
            Message = string.Empty;
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="code"></param>
        /// <param name="message"></param>
        public TCPResult(int code, string message)
        {
            // Nothing checks that the code follows the 1 for normal, 0 for error convention, and
            // the message may be null.
            Code = code;
            Message = message;
        }

        /// <summary>
        /// 1正常 0异常
        /// </summary>
        public int Code { get; set; }

        /// <summary>
        /// 返回错误消息
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 异常时，返回的数据
        /// </summary>
        public object Data { get; set; }
    }
}
