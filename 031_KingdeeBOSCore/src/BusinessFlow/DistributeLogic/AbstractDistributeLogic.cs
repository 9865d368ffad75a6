/*
 * Base for allocation logic: callers set Amount and DistributeRows, then call Distribute, which
 * subclasses override to fill each row's RealDistributeAmount.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.Core.BusinessFlow.DistributeLogic
{
    /// <summary>
    ///  分配计算逻辑的抽象类
    /// </summary>
    public class AbstractDistributeLogic : IDistributeLogic
    {
        /// <summary>
        /// 指定的分配金额
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// 用于分配的列表
        /// </summary>
        public List<DistributeRow> DistributeRows { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public AbstractDistributeLogic()
        {
            DistributeRows = new List<DistributeRow>();
        }

        #region IDistributeLogic 成员

        /// <summary>
        /// Does nothing here, so rows stay untouched unless a subclass overrides it.
        /// </summary>
        public virtual void Distribute()
        {

        }

        #endregion
    }
}
