using System;

namespace Kingdee.BOS.Core.Objects.BackData.Args
{
    /// <summary>
    /// 归档批次参数
    /// </summary>
    [Serializable]
    public class BeforeBatchBackDataEventArgs : BackDataEventArgs
    {
        /// <summary>
        /// 本次批次的数据Id列表
        /// </summary>
        public string[] PkIds { get; set; }
    }
}
