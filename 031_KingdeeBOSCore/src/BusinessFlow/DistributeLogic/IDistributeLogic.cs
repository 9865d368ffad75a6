using System.Collections.Generic;

namespace Kingdee.BOS.Core.BusinessFlow.DistributeLogic
{
    /// <summary>
    /// 分配逻辑接口
    /// </summary>
    public interface IDistributeLogic
    {
        /// <summary>
        /// 待分配数量
        /// </summary>
        decimal Amount { get; set; }

        /// <summary>
        /// 参与分配的行
        /// </summary>
        List<DistributeRow> DistributeRows { get; set; }

        /// <summary>
        /// 执行分配
        /// </summary>
        void Distribute();
    }
}
