using System;
using Newtonsoft.Json;

namespace IxbeNo.FIN.Core.Object.IV.GoldenTax
{
    /// <summary>
    /// 结果信息
    /// </summary>
    [Serializable]
    public class GTResultInfo<T>
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool isSuccess { get; set; } = false;

        /// <summary>
        /// 结果描述
        /// </summary>
        public string description { get; set; }

        /// <summary>
        /// 结果信息
        /// </summary>
        public T data { get; set; }
    }
}
