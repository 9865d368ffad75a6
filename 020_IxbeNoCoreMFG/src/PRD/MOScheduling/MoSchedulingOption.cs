namespace IxbeNo.Core.MFG.PRD.MOScheduling
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Kingdee.BOS.Core.Metadata.EntityElement;
    using Kingdee.BOS.Orm.DataEntity;

    /// <summary>
    /// 计算排程结果所需数据
    /// </summary>
    public class MoSchedulingOption
    {
        /// <summary>
        /// 生产订单排程明细实体
        /// </summary>
        public Entity scheduleDetailEntity { get; set; }

        /// <summary>
        /// 当前最低按日排产生产订单实体
        /// </summary>
        public List<DynamicObject> schedulingEntrys { get; set; }

        /// <summary>
        /// 是否允许前插排程
        /// </summary>
        public bool IsOrderDeferral { get; set; }

        /// <summary>
        /// 生产车间ID
        /// </summary>
        public long workShopId { get; set; }

        public List<long> workShopIds { get; set; } // 080 MultiLineMoScheduling: the workshops (lines) scheduled together

        /// <summary>
        /// 传入生产组织ID
        /// </summary>
        public long prdOrgId { get; set; }

        /// <summary>
        /// 排程截至日期
        /// </summary>
        public DateTime eDateTime { get; set; }

        /// <summary>
        /// 实体负荷字典
        /// </summary>
        public Dictionary<string, IGrouping<string, DynamicObject>> dailyLoadDic { get; set; }

        /// <summary>
        /// 产线,车间排程时读取过滤方案中的数据用于过滤
        /// </summary>
        public long productLine { get; set; }
    }
}
