using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.BaseData
{
    /// <summary>
    /// Header of one allocation run log, with Detials holding its detail rows. Detials is not set
    /// up here, so it can be null.
    /// </summary>
    public class AllocationLogInfo
    {
        /// <summary>
        /// 分配日志ID
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 主键
        /// </summary>
        public int PKId { get; set; }

        /// <summary>
        /// 对象类型
        /// </summary>
        public string ObjectTypeId { get; set; }

        /// <summary>
        /// 方案编码
        /// </summary>
        public string SchemeNumber { get; set; }

        /// <summary>
        /// 计划编码
        /// </summary>
        public string PlanNumber { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public Nullable<DateTime> StartTime { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public Nullable<DateTime> EndDatime { get; set; }

        /// <summary>
        ///  运行方式，d.手工 M.自动-立即分配 A.自动-先审核后分配  P.自动-下推申请分配
        /// </summary>
        public AllocationRunWay RunWay { get; set; }

        /// <summary>
        ///  运行状态 B.已分配 F.未分配 P.部分分配 I.分配中
        /// </summary>
        public AllocationLogRunStatus RunStatus { get; set; }

        /// <summary>
        /// 分配人
        /// </summary>
        public long AllocatorId { get; set; }

        /// <summary>
        /// 执行类型
        /// </summary>
        public AllocationLogExcuteType ExcuteType { get; set; }

        /// <summary>
        /// 计算ID
        /// </summary>
        public string Computeid { get; set; }

        /// <summary>
        /// 同步时间
        /// </summary>
        public Nullable<DateTime> SyncTime { get; set; }

        /// <summary>
        /// 执行时间
        /// </summary>
        public int SyncCount { get; set; }

        //----------------额外添加字段
        /// <summary>
        /// 是否变动 弃用
        /// </summary>
        public bool IsMotify { get; set; }

        /// <summary>
        /// 方案名称
        /// </summary>
        public string SchemeName { get; set; }

        /// <summary>
        /// 计划名称
        /// </summary>
        public string PlanName { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        // 添加明细
        public List<AllocationLogDetialInfo> Detials { get; set; }

    }
}
