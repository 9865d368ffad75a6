/*
 * Serializable query option; IsGetFromControl is false unless set.
 */
using System;

namespace Kingdee.BOS.Core.Report
{
    [Serializable]
    public class RptGetDataParameter
    {
        /// <summary>
        /// 调用查询服务类是否从ReportView中获取报表查询相关的参数
        /// </summary>
        public bool IsGetFromControl { get; set; }
    }
}
