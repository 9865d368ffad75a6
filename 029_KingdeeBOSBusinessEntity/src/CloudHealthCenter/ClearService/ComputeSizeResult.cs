using System;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter.ClearService
{
    /// <summary>
    /// 数据大小计算结果
    /// </summary>
    public class ComputeSizeResult
    {
        /// <summary>
        /// 系统数据大小
        /// </summary>
        public long SystemSize { get; set; }

        /// <summary>
        /// 可管理的数据大小 清理大小
        /// </summary>
        public long ClearSize { get; set; }

        /// <summary>
        /// 计算时间
        /// </summary>
        public DateTime ComputeTime { get; set; }

        /// <summary>
        /// 前端显示更新数据结果
        /// </summary>
        public string LastTime { get; set; }

        /// <summary>
        /// 新结果
        /// </summary>
        public string IsNew { get; set; }

        /// <summary>
        /// 任务任务ID
        /// </summary>
        public string ComuteTaskId { get; set; }

        /// <summary>
        /// 清理项结果
        /// </summary>
        public List<ServiceItemClearResult> Items { get; set; }

    }
}
