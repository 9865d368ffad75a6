using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.BackData
{
    /// <summary>
    /// 数据归档任务对象（记录归档进度）
    /// </summary>
    [System.Serializable]
    public class BackDataTask
    {
        /// <summary>
        /// 归档数据任务ID
        /// </summary>
        public string TaskId { get; set; }

        /// <summary>
        /// 调度任务ID
        /// </summary>
        public string TaskScheduleId { get; set; }

        /// <summary>
        /// 单据ID
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// 处理进度
        /// </summary>
        public decimal ProcessRate { get; set; }

        /// <summary>
        /// 归档规则
        /// </summary>
        public BackDataRule Rule { get; set; }

        /// <summary>
        /// 行数
        /// </summary>
        public int RowCount { get; set; }

        /// <summary>
        /// 数据归档设置
        /// </summary>
        public BackDataRel BackDataRel { get; set; }

        /// <summary>
        /// 调度任务开始时间
        /// </summary>
        public DateTime ScheduleStartDate { get; set; }

        /// <summary>
        /// 调度任务截至时间
        /// </summary>
        public DateTime ScheduleEndDate { get; set; }

        /// <summary>
        /// 正式库
        /// </summary>
        public BackDataDb FromBackDataDb { get; set; }

        /// <summary>
        /// 归档库
        /// </summary>
        public BackDataDb ToBackDataDb { get; set; }

        /// <summary>
        /// 归档库的数据库方案
        /// </summary>
        public string SchemaId { get; set; }

        /// <summary>
        /// 从那个任务中克隆获得
        /// </summary>
        public string SoureBackDataTaskId { get; set; }

        /// <summary>
        /// 归档ID表名
        /// </summary>
        public string BackDataIDSTableName { get; set; }

        /// <summary>
        /// 表名
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// 主键字段名
        /// </summary>
        public string PKFieldName { get; set; }

        /// <summary>
        /// 主表/分录表名
        /// </summary>
        public string MainEntryTableName { get; set; }

        /// <summary>
        /// 归档日期
        /// </summary>
        public DateTime BackDate { get; set; }

        /// <summary>
        /// 执行归档（还原）使用的线程数
        /// </summary>
        public int ThreadCount { get; set; }

        /// <summary>
        /// 归档指定的单据编码
        /// </summary>
        public List<string> BillNos { get; set; }

        /// <summary>
        /// 是否是部分恢复
        /// </summary>
        public bool IsPartRecover { get; set; }
    }
}
