/*
 * Plain holders for company risk detail: each response groups a list of CompanyRiskDetail entries,
 * each with time, detail and caseNo as strings, under one indicatorType.
 */
using Kingdee.BOS;
using Kingdee.BOS.Util;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace IxbeNo.FIN.Core.Object.ARAP
{
    /// <summary>
    /// 预警的公司风险详细
    /// 必须是：预警的ID和预警的指标数据对齐。
    /// </summary>
    public class CompanyRiskDetailResponseBak
    {
        public string indicatorType { get; set; }

        /// <summary>
        /// Not initialized here, so it is null until it is assigned.
        /// </summary>
        public List<CompanyRiskDetail> companyRiskDetails { get; set; }
    }

    public class CompanyRiskDetail
    {
        public string time { get; set; }
        public string detail { get; set; }
        public string caseNo { get; set; }
    }
}
