namespace Kingdee.BOS.Http
{
    /// <summary>
    /// http访问返回的信息
    /// </summary>
    public enum HttpResultCode
    {
        /// <summary>
        /// 失败
        /// </summary>
        Fail = 0,

        /// <summary>
        /// 成功
        /// </summary>
        Success = 1,

        /// <summary>
        /// 网络请求异常
        /// </summary>
        RequestException = 2,

        /// <summary>
        /// token校验失败
        /// </summary>
        TokenFailed = 1001,

        /// <summary>
        /// token校验异常
        /// </summary>
        TokenException = 1002,

        /// <summary>
        /// 请求的方法不存在
        /// </summary>
        MethodFailed = 1003,

        /// <summary>
        /// 请求的方法异常
        /// </summary>
        MethodException = 1004,

        /// <summary>
        /// 请求的资源不存在或者已删除
        /// </summary>
        ResourceNotFound = 1005,

        /// <summary>
        /// 执行成功，返回值没数据，外壳格式的情况
        /// </summary>
        SuccessShell = 1006,

        /// <summary>
        /// 执行失败，返回值没数据，外壳格式的情况
        /// </summary>
        FailShell = 1007
    }
}
