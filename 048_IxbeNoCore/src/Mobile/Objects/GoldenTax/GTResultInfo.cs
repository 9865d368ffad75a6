using Kingdee.BOS.Util;
using System;

namespace IxbeNo.Core.Mobile.Objects.GoldenTax
{
    /// <summary>
    /// 金税返回结果,通用
    /// </summary>
    [Serializable]
    public class GTResultInfo<T>
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool isSuccess { get; set; }


        /// <summary>
        /// 错误详情,如果成功将会是Success
        /// </summary>
        public string description { get; set; }

        /// <summary>
        /// 返回数据
        /// </summary>
        public T data { get; set; }
    }
}
