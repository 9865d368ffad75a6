using System;

namespace Kingdee.BOS.Core.Objects.BackData.Args
{
    /// <summary>
    /// 归档处理过程基础参数
    /// </summary>
    [Serializable]
    public class BackDataEventArgs:EventArgs
    {
        /// <summary>
        /// 单据标识
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// 用户上下文
        /// </summary>
        public Context Context{ get; set; }

        /// <summary>
        /// 是否反归档
        /// </summary>
        public bool IsRecover { get; set; }
    }
}
