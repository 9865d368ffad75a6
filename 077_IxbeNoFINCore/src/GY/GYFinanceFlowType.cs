using System;

namespace IxbeNo.FIN.Core.GY
{
    /// <summary>
    /// 管易财务流水类型
    /// </summary>
    public struct GYFinanceFlowType
    {
        /// <summary>
        /// 是否正常方向
        /// </summary>
        public bool IsRegularWay { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public int Type { get; set; }
    }
}
