/*
 * Arguments for the archive-condition check, carrying the date field, the scheduled end date and a
 * list of check result items.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Objects.BackData.Args
{
    [Serializable]
    public class EnableTaskCheckArgs : BackDataEventArgs
    {
        /// <summary>
        /// 日期字段
        /// </summary>
        public string DateField { get; set; }

        /// <summary>
        /// 自动执行的时间节点
        /// </summary>
        public DateTime EndDate { get; set; }

        /// <summary>
        /// 校验的集合
        /// </summary>
        public List<BackDataCheckResultItem> CheckItems { get; set; }
    }
}
