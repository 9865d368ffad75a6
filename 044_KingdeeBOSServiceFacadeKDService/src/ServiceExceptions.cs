/*
 * Factory methods for ServiceException, whose Code ServiceExHandler uses as the HTTP status of the
 * error response. 404 marks an unknown service URL, 403 a request stopped by a pipeline check, and
 * 500 a general failure. 555 is a nonstandard status used for a secured service reached without
 * HTTPS.
 */
using System;
using Kingdee.BOS.ServiceFacade.PelvaRa;

namespace Kingdee.BOS.ServiceFacade.KDServiceFx
{
    /// <summary>
    /// 服务异常：Code 为应答的 HTTP 状态码
    /// </summary>
    public class ServiceExceptions
    {
        public static ServiceException Http404(string message)
        {
            return new ServiceException(404, message, null);
        }

        public static ServiceException Http403(string message)
        {
            return new ServiceException(403, message, null);
        }

        public static ServiceException Http500(string message)
        {
            return new ServiceException(500, message, null);
        }

        public static ServiceException Http500(string message, Exception innerException)
        {
            return new ServiceException(500, message, innerException);
        }

        /// <summary>
        /// A secured service called over plain HTTP.
        /// </summary>
        public static ServiceException Http555()
        {
            return new ServiceException(555, "The service must be called over HTTPS.", null);
        }
    }
}
