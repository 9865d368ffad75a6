using System;

namespace Kingdee.BOS.Core.Objects.BackData.Args
{
    /// <summary>
    /// 指定单据的反归档，获取到的提示信息
    /// </summary>
    [Serializable]
    public class BackDataPartRecoverErrorMsg
    {
        /// <summary>
        /// 单据标识
        /// </summary>
        public string FormId { get; set; }


        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorMessage { get; set; }
    }
}
