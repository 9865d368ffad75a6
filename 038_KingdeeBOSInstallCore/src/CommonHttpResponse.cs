/*
 * Reply shape serialized by the handlers. Code starts as "0" and is set to "-1" when request
 * handling throws; Msg carries error text and Data is an untyped payload.
 */
namespace Kingdee.BOS.Install.Core
{
    public class CommonHttpResponse
    {
        /// <summary>
        /// ctor
        /// </summary>
        public CommonHttpResponse()
        {
            this.Code = "0";
            this.Msg = "";
        }

        /// <summary>
        /// 错误代码        <para/>
        /// 0	正常                          <para/>
        /// -1	处理请求出错                   <para/>
        /// </summary>
        public string Code { get; set; }


        public object Data { get; set; }

        public string Msg { get; set; }
    }
}
