/*
 * Plain data containers for a performance diagnosis report. CBPerformanceDiagnose gathers the user
 * and organization context, version and database details, and one section per diagnosis module,
 * while CalDataTrend and CalTimeTrend are the per-period points of its two trend lists. The string
 * constants in CBPerformanceDiagnoseModule equal, character for character, the names of the six
 * section properties, so a module key can be matched to the property it fills.
 */
using System;
using System.Collections.Generic;

namespace IxbeNo.FIN.Core
{
    /// <summary>
    /// 诊断数据，包含系统信息，DBA信息，以及账套的设置，数据状况，数据配平情况等等
    /// </summary>
    public class CBPerformanceDiagnose
    {
        /// <summary>
        /// 当前日期
        /// </summary>
        /// <remarks>格式yyyy-MM-dd</remarks>
        public string CurrentDate { get; set; }
        public long UserID { get; set; }
        public string UserName { get; set; }
        public long CurrentOrgID { get; set; }
        public string CurrentOrgName { get; set; }
        /// <summary>
        /// 当前版本，判断是否公测版或效能平台版
        /// </summary>
        public string DisplayVersion { get; set; }
        /// <summary>
        /// 当前数据库类型，判断是否是MSssql,用于决定是否可以判定索引状种，分区，页损坏信息。
        /// </summary>
        public string DatabaseType { get; set; }
        /// <summary>
        /// 用于判定是否能获取死锁信息或是否需要授权后才能获取死锁信息。
        /// </summary>
        public string DBId { get; set; }
        /// <summary>
        /// 使用日期，用于判定是否公测版期限到期
        /// </summary>
        public DateTime UseDate { get; set; }
        /// <summary>
        /// DataBaseStatus through CalTimeTrend are the six module sections; each property name
        /// matches a constant in CBPerformanceDiagnoseModule, so renaming one without the other
        /// breaks that pairing.
        /// </summary>
        public List<TablePerformInfo> DataBaseStatus { get; set; }
        public List<DataBaseConfigItem> DataBaseConfig { get; set; }
        public CostAllotResult CostAlloRecCheck { get; set; }
        public List<string> CostAllotStdCheck { get; set; }
        public List<CalDataTrend> CalDataTrend { get; set; }
        public List<CalTimeTrend> CalTimeTrend { get; set; }
    }
    public class CalDataTrend
    {
        /// <summary>
        /// 自然年期
        /// </summary>
        public int YearPeriod { get; set; }
        /// <summary>
        /// Pairs a cost summary with the YearPeriod it belongs to.
        /// </summary>
        public CostSumResult CostSumResult { get; set; }
    }
    public class CalTimeTrend
    {
        /// <summary>
        /// 自然年期
        /// </summary>
        public int YearPeriod { get; set; }
        /// <summary>
        /// The single value plotted for this YearPeriod in the time trend series.
        /// </summary>
        public double ChartSeriesPoint { get; set; }
    }
    /// <summary>
    /// 公测版诊断模块主键ID
    /// </summary>
    public class CBPerformanceDiagnoseModule
    {
        /// <summary>
        /// 数据库表状况
        /// </summary>
        public const string DataBaseStatus = "DataBaseStatus";
        /// <summary>
        /// 数据库配置
        /// </summary>
        public const string DataBaseConfig = "DataBaseConfig";
        /// <summary>
        /// 成本核对的错误告警
        /// </summary>
        public const string CostAlloRecCheck = "CostAlloRecCheck";
        /// <summary>
        /// 分配差异状况
        /// </summary>
        public const string CostAllotStdCheck = "CostAllotStdCheck";
        /// <summary>
        /// 计算核算数据凭证状况图表
        /// </summary>
        public const string CalDataTrend = "CalDataTrend";
        /// <summary>
        /// 核算时长状况图表
        /// </summary>
        public const string CalTimeTrend = "CalTimeTrend";
    }
}
