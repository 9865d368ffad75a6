using System;

namespace Kingdee.BOS.Core.Objects.BackData.Args
{
    /// <summary>
    /// 部分反归档时服务服务端校验的返回结果对象
    /// </summary>
    [Serializable]
    public class CheckPartRecoverResult
    {
        /// <summary>
        /// 返回校验结果
        /// </summary>
        public BackDataPartRecoverArgs PartRecovertArgs { get; set; }
    }
}
