/*
 * Raised when a WebApi call fails, keeping the underlying error as its InnerException.
 */
using System;

namespace Kingdee.BOS.Install.Core.WebApi
{
    /// <summary>
    /// WebApi服务调用异常
    /// </summary>
    [Serializable]
    public class ServiceException : Exception
    {
        public ServiceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
