/*
 * Carries the outcome of a request: a new instance starts as a success, with an empty ErrorMsg and
 * an empty string as ResponseObject, until a caller changes them.
 */
using System;
using Kingdee.BOS.Log;
using Newtonsoft.Json;
using Kingdee.BOS.DataCenterInfo;

namespace Kingdee.BOS.Install.Core
{
    /// <summary>
    /// 请求结果返回类
    /// 目前只支持简单的状态返回，建议打印日志，来显示具体细节信息
    /// </summary>
    public class RequestSocketResult
    {
        public RequestSocketResult()
        {
            IsSuccess = true;
            ErrorMsg = "";
            ResponseObject = "";
        }
        public bool IsSuccess { get; set; }

        public Object ResponseObject { get; set; }

        public string ErrorMsg { get; set; }
    }
}
