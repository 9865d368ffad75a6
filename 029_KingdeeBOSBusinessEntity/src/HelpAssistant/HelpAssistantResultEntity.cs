namespace Kingdee.BOS.BusinessEntity.HelpAssistant
{
    /// <summary>
    /// 小助手领域服务Ret。
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class OperationPlatResult<T>
    {
        public OperationPlatResult()
        {
        }
        /// <summary>
        /// The ret argument is stored in data.
        /// </summary>
        public OperationPlatResult(T ret)
        {
            this.data = ret;
        }
        /// <summary>
        /// 请求操作是否成功（接口返回数据过程中是否有异常）
        /// </summary>
        public bool success { get; set; }

        /// <summary>
        /// 可以用于异常提示（成功为成功提示语， 失败为错误提示语）
        /// </summary>
        public string message { get; set; }

        /// <summary>
        /// 错误码
        /// </summary>
        public int code { get; set; }


        /// <summary>
        /// 请求返回数据
        /// </summary>
        public T data { get; set; }
    }

    /// <summary>
    /// 小助手领域服务Ret。
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class HelpAssistantResult<T> : OperationPlatResult<T>
    {
        public HelpAssistantResult()
        {
        }
        /// <summary>
        /// As in the base class, ret is stored in data.
        /// </summary>
        public HelpAssistantResult(T ret)
        {
            this.data = ret;
        }
    }
}
