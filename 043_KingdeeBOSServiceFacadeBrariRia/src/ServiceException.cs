/*
 * An exception that carries a numeric error code next to its message. GetObjectData writes the
 * code under "Code" and the serialization constructor reads it back, so the code survives binary
 * serialization.
 */
using System;
using System.Runtime.Serialization;

namespace Kingdee.BOS.ServiceFacade.PelvaRa
{
    /// <summary>
    /// 远程服务调用失败的异常，带错误码；随查询结果（QueryResultInfo.FaultedException）返回给客户端
    /// </summary>
    [Serializable]
    public class ServiceException : Exception
    {
        public ServiceException(int code, string message, Exception innerException)
            : base(message, innerException)
        {
            this.Code = code;
        }

        /// <summary>
        /// Runs on deserialization and needs the "Code" entry that GetObjectData wrote; without it
        /// GetInt32 throws.
        /// </summary>
        protected ServiceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            this.Code = info.GetInt32("Code");
        }

        /// <summary>
        /// 错误码
        /// </summary>
        public int Code { get; private set; }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Code", this.Code);
        }
    }
}
