using System;
using System.Collections.Generic;

namespace IxbeNo.Core.FIN
{
    /// <summary>检查应收应付报表参数信息</summary>
    [Serializable]
    public class CheckARAPReportCondition
    {
        /// <summary>
        /// 会计体系
        /// </summary>
        public long AcntSystemId { get; set; }

        /// <summary>
        /// 高级过滤条件
        /// </summary>
        public string AdvanceFilterString { get; set; }

        /// <summary>
        /// 往来单位类型
        /// </summary>
        public string ContactUnitType { get; set; }

        /// <summary>
        /// 是否按序时簿往来单位查询
        /// </summary>
        public bool QueryByCteContact { get; set; }

        /// <summary>
        /// 起始往来单位编码
        /// </summary>
        public string StartContactUnitNumber { get; set; }

        /// <summary>
        /// 截止往来单位编码
        /// </summary>
        public string EndContactUnitNumber { get; set; }

        /// <summary>
        /// 是否按多选来往单位查询
        /// </summary>
        public bool QueryByMulContact { get; set; }

        /// <summary>
        /// 多选来往单位内码
        /// </summary>
        public string MulContact { get; set; }

        /// <summary>
        /// 币别序列
        /// </summary>
        public string CurrencySerial { get; set; }

        /// <summary>
        /// 起始日期
        /// </summary>
        public DateTime StartDate { get; set; }

        /// <summary>
        /// 截至日期
        /// </summary>
        public DateTime EndDate { get; set; }

        /// <summary>
        /// 是否包含核算项目已结算单据的数据
        /// </summary>
        public bool IncludeInSettle { get; set; }

        /// <summary>
        /// 包含未审核的单据
        /// </summary>
        public bool IncludeNoAudit { get; set; }

        /// <summary>
        /// 包含未核算项目已结算单据的数据
        /// </summary>
        public bool IncludeOutSettle { get; set; }

        /// <summary>
        /// 已核算结算组织
        /// </summary>
        public List<long> SettleOrgList { get; set; }

        /// <summary>
        /// 分组字段
        /// </summary>
        public string GroupbyFields { get; set; }

        /// <summary>
        /// 是否仅显示预收预付
        /// </summary>
        public bool OnlyShowPrePaymentAndPreReceive { get; set; }

        /// <summary>
        /// 包含暂估应收(应付)
        /// </summary>
        public bool IncludePayEvaluate_New { get; set; }

        /// <summary>
        /// 仅显示暂估应收(应付)
        /// </summary>
        public bool OnlyShowPayEvaluate_New { get; set; }

        /// <summary>
        /// 包含暂估应收(应付)
        /// </summary>
        public bool IncludePayEvaluate { get; set; }

        /// <summary>
        /// 物料明细
        /// </summary>
        public bool ShowMaterialDetail { get; set; }
    }
}
