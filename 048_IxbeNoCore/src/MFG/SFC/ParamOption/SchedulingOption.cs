using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.EnumConst;
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.SFC.ParamOption
{
    /// <summary>
    /// 排产设置参数信息
    /// </summary>
    [Serializable]
    public class SchedulingOption
    {
        /// <summary>
        /// 排产模式:无限/受控+精准/受控+并行/受控+重叠/定制
        /// </summary>
        public string SchedulingModeSetting { get; set; }
        /// <summary>
        /// 排产策略，无限、受控+精准、受控+并行，受控+重叠
        /// </summary>
        public DynamicObject ModelObject { get; set; }
        /// <summary>
        /// 排产方向
        /// </summary>
        public string SchedulingWay { get; set; }
        /// <summary>
        /// 是否迭代排产
        /// </summary>
        public bool ConsiderIterate { get; set; }
        /// <summary>
        /// 是否考虑工单拆分
        /// </summary>
        public bool ConsiderSplit { get; set; }
        /// <summary>
        /// 是否自动重排:对计划下达的订单
        /// </summary>
        public bool ReSchConfirmed { get; set; }
        /// <summary>
        /// 自动重排:对已下达的订单
        /// </summary>
        public bool ReSchReleased { get; set; }
        /// <summary>
        /// 是否自动前移排产:对已开工的订单
        /// </summary>
        public bool AutoForwardSch { get; set; }
        /// <summary>
        /// 考虑排队时间
        /// </summary>
        public string ConsiderQueueTime { get; set; }
        /// <summary>
        /// 考虑移动时间
        /// </summary>
        public string ConsiderMoveTime { get; set; }
        /// <summary>
        /// 考虑等待时间
        /// </summary>
        public string ConsiderWaitTime { get; set; }
        /// <summary>
        /// 是否指定采用排产
        /// </summary>
        public bool SpecifiedScheduling { get; set; }
        /// <summary>
        /// 指定关键工序ID(典型排产参数-内码)
        /// </summary>
        public Dictionary<long, long> DicSeqOperIds { get; set; }
        /// <summary>
        /// 自动排产
        /// </summary>
        public bool AutoScheduling { get; set; }
        /// <summary>
        /// 重排已开工的订单
        /// </summary>
        public bool ReSchStarted { get; set; }

    }
}
