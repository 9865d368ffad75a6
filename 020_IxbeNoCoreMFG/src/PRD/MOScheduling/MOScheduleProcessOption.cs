/*
 * Carries the inputs for one step of the scheduling algorithm: unit conversion rates keyed by id,
 * the schedule detail entity, the time being processed and the daily load.
 */
namespace IxbeNo.Core.MFG.PRD.MOScheduling
{
    using System;
    using System.Collections.Generic;
    using IxbeNo.Core.BD;
    using Kingdee.BOS.Core.Metadata.EntityElement;
    using Kingdee.BOS.Orm.DataEntity;

    /// <summary>
    /// Has no logic; every property keeps its type default (null, DateTime.MinValue, zero) until a
    /// caller sets it.
    /// </summary>
    public class MOScheduleProcessOption
    {
        /// <summary>
        /// 传入单位换算率字典
        /// </summary>
        public Dictionary<long, UnitConvert> unitConvertRatesDic { get; set; }

        /// <summary>
        /// 生产订单排程明细实体
        /// </summary>
        public Entity shceduledDetailEntity { get; set; }

        /// <summary>
        /// 当前排程算法处理的时间
        /// </summary>
        public DateTime currentDatetime { get; set; }

        /// <summary>
        /// 每日负荷
        /// </summary>
        public decimal dailyLoad { get; set; }
    }
}
