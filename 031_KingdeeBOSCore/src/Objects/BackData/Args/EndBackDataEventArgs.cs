using System;

namespace Kingdee.BOS.Core.Objects.BackData.Args
{
    /// <summary>
    /// 归档结束参数
    /// </summary>
    [Serializable]
    public class EndBackDataEventArgs : BackDataEventArgs
    {
    }
}
