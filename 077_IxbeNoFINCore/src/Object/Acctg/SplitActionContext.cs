using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.FIN.Core.Object.Acctg
{
    /// <summary>
    /// State for one split run; only TargetTables is created up front, so StringColumns and the
    /// rest start null.
    /// </summary>
    public class SplitActionContext
    {
        public SplitActionContext()
        {
            // Starts empty so callers can add mappings without checking for null.
            this.TargetTables = new Dictionary<string, string>();
        }

        /// <summary>
        /// 是否本次拆分
        /// </summary>
        public bool IsCurrentPeriod { get; set; }

        /// <summary>
        /// 会话
        /// </summary>
        public Context Context { get; set; }

        /// <summary>
        /// key:{当前表名} value:{拆分后目标表}
        /// </summary>
        public Dictionary<string, string> TargetTables { get; set; }

        /// <summary>
        /// 历史表
        /// </summary>
        public string HistoryTable { get; set; }

        /// <summary>
        /// 拆分字符类型的字段
        /// </summary>
        public List<string> StringColumns { get; set; }

        /// <summary>
        /// 索检状态
        /// </summary>
        public bool IndexStatus { get; set; }

        /// <summary>
        /// 拆分成功状态
        /// </summary>
        public bool SplitSucess { get; set; }

        /// <summary>
        /// 账簿ID
        /// </summary>
        public long AcctgId { get; set; }

        /// <summary>
        /// 滚动计算版本号
        /// </summary>
        public int RollupVersionId { get; set; }

        /// <summary>
        /// 版本号
        /// </summary>
        public int VersionId { get; set; }

        /// <summary>
        /// 拆分日志
        /// </summary>
        public DynamicObject SpliteLogBill { get; set; }

        /// <summary>
        /// 账簿描述
        /// </summary>
        public string AcctgDescription { get; set; }

        /// <summary>
        /// 期间
        /// </summary>
        public string PeriodIndex { get; set; }

        /// <summary>
        /// 计算方案ID
        /// </summary>
        public string ComputeId { get; set; }

        /// <summary>
        /// 维度组合ID
        /// </summary>
        public int DimensionId { get; set; }
    }
}
