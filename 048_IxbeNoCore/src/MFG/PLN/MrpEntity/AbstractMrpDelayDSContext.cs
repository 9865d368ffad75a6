using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.Core.MFG.PLN.MrpEntity
{
    /// <summary>
    /// 延后需求/供给上下文基类
    /// </summary>
    [Serializable]
    public class AbstractMrpDelayDSContext
    {
        /// <summary>
        /// 计划订单数据实体
        /// </summary>
        public DynamicObject PlanOrderDataEntity { get; set; }

        /// <summary>
        /// 计划BOM明细数据实体
        /// </summary>
        public DynamicObject PLBomEntryDataEntity { get; set; }
    }

    /// <summary>
    /// 延后需求上下文
    /// </summary>
    [Serializable]
    public class MrpDelayDemandContext : AbstractMrpDelayDSContext
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public MrpDelayDemandContext()
        {
            //初始化需求数据集
            this.DemandDataEntities = new List<DynamicObject>();
        }

        /// <summary>
        /// 替代数据
        /// </summary>
        public MrpSubstitutionData MrpSubstitutionData { get; set; }

        /// <summary>
        /// 需求数据集合
        /// </summary>
        public List<DynamicObject> DemandDataEntities { get; set; }

        /// <summary>
        /// 预留关联对象
        /// </summary>
        public DynamicObject ReserveLinkDataEntity { get; set; }
    }

    /// <summary>
    /// 延后供给上下文
    /// </summary>
    public class MrpDelaySupplyContext : AbstractMrpDelayDSContext
    {
        /// <summary>
        /// 供给数据集合
        /// </summary>
        public List<DynamicObject> SupplyDataEntities { get; set; }
    }
}
