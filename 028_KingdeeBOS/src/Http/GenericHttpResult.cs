/*
 * Result envelope holding an integer Code, a Message and typed Data. The parameterless
 * constructors set Code to 1, and HttpResult fixes the Data type to object.
 */
namespace Kingdee.BOS.Http
{
    /// <summary>
    /// 通用Http方式返回对象
    /// </summary>
    public class GenericHttpResult<T>
    {
        public GenericHttpResult()
        {
            this.Code = 1;
        }

        /// <summary>
        /// Data is left at its default, which is null for reference types.
        /// </summary>
        public GenericHttpResult(int code, string message)
        {
            this.Code = code;
            this.Message = message;
        }

        public int Code { get; set; }

        public string Message { get; set; }

        public T Data { get; set; }

    }

    /// <summary>
    /// Http方式返回对象
    /// </summary>
    public class HttpResult : GenericHttpResult<object>
    {
        public HttpResult()
        {
            this.Code = 1;
        }

        public HttpResult(int code, string message)
        {
            this.Code = code;
            this.Message = message;
        }
    }
}
