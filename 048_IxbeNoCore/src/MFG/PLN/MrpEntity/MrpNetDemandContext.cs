using System;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.Core.MFG.PLN.MrpEntity
{
    /// <summary>
    /// M-MRP净需求上下文
    /// </summary>
    /// <remarks>
    ///  主要为了组织净需求的数据，因为当替代和损耗时，一次需求会分裂成多个净需求；但仅有一个计划
    ///  订单；所以使用一对多的净需求上下文保存计划订单及分裂多个净需求
    /// </remarks>
    [Serializable]
    public class MrpNetDemandContext
    {
        #region 构造方法

        /// <summary>
        /// 构造一对多模式的净需求上下文
        /// </summary>
        /// <param name="mrpDemandContext">净需求计算的需求来源</param>
        public MrpNetDemandContext(MrpDemandContext mrpDemandContext)
        {
            // An owner can have several net demands, for example one each for the main item, a
            // substitute and scrap, but only one planned order.
            this.OwnerDemandContext = mrpDemandContext;
            // New contexts start as the main demand. Callers clear this for the substitute and
            // scrap splits.
            this.IsMainDemand = true;

            this.IsRopNetDemandSupply = false;
        }
        #endregion

        #region 属性定义
        /// <summary>
        /// 当前的需求是否已经经过了合并/损耗/替代处理
        /// </summary>
        public bool IsProcessedByMergePolicy { get; set; }

        /// <summary>
        /// 净需求数量
        /// </summary>
        public decimal NetDemandQty { get; set; }

        /// <summary>
        /// 当前计算的需求是否主需求
        /// </summary>
        /// <remarks>
        ///  当前的需求是否为主需求，用于区别主、替代、损耗。
        /// </remarks>
        public bool IsMainDemand { get; set; }

        /// <summary>
        /// 计划订单数据实体 
        /// </summary>
        public DynamicObject MrpPlanOrder { get; set; }

        /// <summary>
        /// 拥有当前净需求的上下文
        /// </summary>
        public MrpDemandContext OwnerDemandContext { get; set; }

        /// <summary>
        /// 基于需求日期计算的ROP相关的净需求求解
        /// </summary>
        public bool IsRopNetDemandSupply { get; set; }
        #endregion
    }
}
