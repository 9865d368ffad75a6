using System.Collections.Generic;

namespace IxbeNo.Core.SCM.STK
{
    /// <summary>
    /// 库存账校验结果
    /// </summary>
    public class InvAccountValidatorResult
    {
        /// <summary>
        /// 库存组织
        /// </summary>
        public long StockOrgID { get; set; }

        /// <summary>
        /// 成功
        /// </summary>
        public bool OperateSuccess { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public List<OperateErrorInfo> ErrInfo { get; set; }

        /// <summary>
        /// 可忽略错误信息
        /// </summary>
        public List<OperateErrorInfo> IgnoErrInfo { get; set; }
    }
}
