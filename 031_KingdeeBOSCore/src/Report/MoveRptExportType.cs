namespace Kingdee.BOS.Core.Report
{
    /// <summary>
    /// 移动报表的版本(导出方案有区别)
    /// </summary>
    public enum MoveRptExportType
    {
        /// <summary>
        /// 当前页
        /// </summary>
        ExportByPerPage = 0,

        /// <summary>
        /// 全页(重新查询)
        /// </summary>
        ExportAllPage = 1,
        AllPageTable = 2,
        All = ExportAllPage
    }

    /// <summary>
    /// 移动版本的逻辑版本不一样,导出的方式不一样(版本2:沿用版本1的代码,不作修改)
    /// </summary>
    public enum MoveRptExportOperation
    {
        /// <summary>
        /// 导出全页到同一个Excel中的Sheet
        /// </summary>
        ExportRptAllPage2OneSheet = 0,

        /// <summary>
        /// 全页的数据导出
        /// </summary>
        ExportRptAllPage = 1,
        Invalid = 2,
        AllPage = ExportRptAllPage
    }
}
