namespace IxbeNo.FIN.Business.PlugIn
{
    /// <summary>
    /// Numeric values are sent to the designer as RptType, so existing numbers must not change.
    /// </summary>
    public class ReportEnums
    {
        /// <summary>
        /// 窗口操作
        /// </summary>
        public enum enumReportAction
        {
            /// <summary>
            /// 新增报表
            /// </summary>
            New = 0,
            /// <summary>
            /// 检查报表
            /// </summary>
            View = 1,
            /// <summary>
            /// 设计报表
            /// </summary>
            Edit = 2,
            /// <summary>
            /// 检查凭证(科目对应栏目)
            /// </summary>
            VerifyInReport = 3,
            /// <summary>
            /// 检查凭证(凭证分录绑定)
            /// </summary>
            VerifyItemRelation = 4,
            /// <summary>
            /// 检查凭证(全部)
            /// </summary>
            VerifyAll = 5,
            /// <summary>
            /// 检查零余额报表格式(单一版)
            /// </summary>
            RoundBalance_Single = 6,
            /// <summary>
            /// 检查零余额报表格式(客户定制版QXF)
            /// </summary>
            RoundBalance_Custom = 7,
            /// <summary>
            /// 检查凭证
            /// </summary>
            Verify = 8
        }
        /// <summary>
        /// 报表类型
        /// </summary>
        public enum enumReportType
        {
            /// <summary>
            /// 单一报表,非演示报表
            /// </summary>
            enuSingle = 1,
            /// <summary>
            /// T报表
            /// </summary>
            enuTReport = 2,
            /// <summary>
            /// 演示单一报表
            /// </summary>
            enuSample = 3,
            /// <summary>
            /// 模块自定义报表
            /// </summary>
            enuSelfDefine = 4,
            /// <summary>
            /// 固定模板-合并报表-单体匹配样表
            /// </summary>
            enuCRSingleSample = 10,
            /// <summary>
            /// 固定模板-合并报表-合并汇总匹配样表
            /// </summary>
            enuCRConsolidatedSample = 11,
            /// <summary>
            /// 固定模板-合并报表-合并明细匹配样表
            /// </summary>
            enuCRSummarySample = 12,
            /// <summary>
            /// 固定模板-合并报表-合并工作底稿匹配样表
            /// </summary>
            enuCRWorkingPaperSample = 13,
            /// <summary>
            /// 固定模板-合并报表-合并汇总表
            /// </summary>
            enuCRSummaryReport = 14,
            /// <summary>
            /// 固定模板-合并报表-合并汇总表
            /// </summary>
            enuCRConsolidatedReport = 15,
            /// <summary>
            /// 固定模板-合并报表-合并工作底稿
            /// </summary>
            enuCRWorkingPaper = 16,
            /// <summary>
            /// 固定模板-合并报表-单体匹配表
            /// </summary>
            enuCRSingleReport = 17,
            /// <summary>
            /// 固定模板-合并报表-调整对销汇总表
            /// </summary>
            enuCRAdjustReport = 20,
            /// <summary>
            /// 固定模板-合并报表-合并工作底稿匹配样表
            /// </summary>
            enuCREliminationSample = 30,
            /// <summary>
            /// 固定模板-合并报表-调整对销汇总表
            /// </summary>
            enuCREliminationReport = 31,
            /// <summary>
            /// 固定模板-管理会计报表-单一样表
            /// </summary>
            enuAMBSample = 50,
            /// <summary>
            /// 固定模板-管理会计报表-单一报表
            /// </summary>
            enuAMBReport = 51,
            /// <summary>
            /// 固定模板-预算管理报表-演示样表
            /// </summary>
            enuBMSample = 60,
            /// <summary>
            /// 预算管理报表-正式
            /// </summary>
            enuBMReport = 61,
            /// <summary>
            /// 固定模板-预算管理报表-实际数演示样表
            /// </summary>
            enuBMActualSample = 62,
            /// <summary>
            /// 预算管理报表-实际数正式
            /// </summary>
            enuBMActualReport = 63,
            /// <summary>
            /// 控制汇总业务期间单期报表
            /// </summary>
            enuBMSumPeriodReport = 64,
            /// <summary>
            /// 控制汇总企业预算单期报表
            /// </summary>
            enuBMSumReport = 65,
            /// <summary>
            /// 调整表
            /// </summary>
            enuBMReportAdjust = 66
        }

    }
}
