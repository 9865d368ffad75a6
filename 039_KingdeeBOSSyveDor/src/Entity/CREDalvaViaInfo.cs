/*
 * Holds three values for a report: the id of its control scope type, the id of the scope itself,
 * and its status as a string, with no logic of its own.
 */
using System;

namespace Kingdee.BOS.SyveDor.Entity
{
    [Serializable]
    public class CREDalvaViaInfo
    {
        /// <summary>
        /// 控制范围类型
        /// </summary>
        public long ReportScopeTypeId
        {
            get;
            set;
        }

        /// <summary>
        /// 控制范围
        /// </summary>
        public long ReportScopeId
        {
            get;
            set;
        }

        /// <summary>
        /// 报表状态
        /// </summary>
        public string ReportStatus
        {
            get;
            set;
        }
    }
}
