using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs
{
    /// <summary>
    /// 预留服务参数模型
    /// </summary>
    [Serializable]
    public class ReserveArgs<T> where T : class
    {
        /// <summary>
        /// 预留行信息
        /// </summary>
        public IEnumerable<T> SelectRows { get; set; }
    }
}
