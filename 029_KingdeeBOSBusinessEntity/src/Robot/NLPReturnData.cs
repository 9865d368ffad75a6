/*
 * Generic envelope for replies to the NLP service: a success flag plus either a typed data payload
 * or an error description.
 */
using System;

namespace Kingdee.BOS.BusinessEntity.Robot
{
    /// <summary>
    /// 返回给NLP服务的结果：成功时带data，失败时带error_desc
    /// </summary>
    [Serializable]
    public class NLPReturnData<T>
    {
        public T data { get; set; }

        public bool success { get; set; }

        public string error_desc { get; set; }
    }
}
