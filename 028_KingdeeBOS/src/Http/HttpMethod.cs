namespace Kingdee.BOS.Http
{

    /// <summary>
    /// http请求方式的枚举
    /// </summary>
    public enum HttpMethod
    {
       
        /// <summary>
        /// GET类型
        /// </summary>
        GET = 0,

        /// <summary>
        /// POST类型
        /// </summary>
        POST = 1
    }
}
