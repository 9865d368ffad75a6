using System;

namespace Kingdee.BOS.Core.Objects.BackData.Args
{
    /// <summary>
    /// 校验返回结果
    /// </summary>
    [Serializable]
    public class BackDataCheckResultItem
    {
        /// <summary>
        /// 校验的单据标识
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// 校验是否成功
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// 校验的结果类型等级
        /// </summary>
        public Enum_BackCheckResultType CheckResultType { get; set; }

        /// <summary>
        /// 校验失败时的提示
        /// </summary>
        public string Message { get; set; }
    }
}
