using System;

namespace IxbeNo.FIN.Core.Object.WB
{
    /// <summary>
    /// PING测试返回值
    /// </summary>
    public class PingResult
    {
        /// <summary>
        /// 帐号
        /// </summary>
        public string  accNo { get; set; }

        /// <summary>
        /// 测试是否成功
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// 汇率接口是否签名成功
        /// </summary>
        public bool ExchangeSuccess { get; set; }

        /// <summary>
        /// 签名是否成功
        /// </summary>
        public bool SignSuccess { get; set; }

        /// <summary>
        /// 验证是否成功
        /// </summary>
        public bool ValidateSuccess { get; set; }

        /// <summary>
        /// 错误描述
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 旧接口是否成功
        /// </summary>
        public bool OldSuccess { get; set; }
    }
}
