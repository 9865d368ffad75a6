/*
 * Base result of an HTTP call: a success flag, the result, an error message and the raw request
 * and response text. The token variant adds an expiry time.
 */
using System;

namespace Kingdee.BOS.Core.Objects
{
    public class HttpOperationResult
    {
        public bool Success { get; set; }

        public string ResultData { get; set; }

        public string ErrorMsg { get; set; }

        public string RequestData { get; set; }

        public string ResponseData { get; set; }
    }

    public class HttpGetAccTokenResult : HttpOperationResult
    {
        public long ExpireTime { get; set; }
    }
}
