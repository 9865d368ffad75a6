namespace Kingdee.BOS.Core.Report.PlugIn
{
    using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
    using Kingdee.BOS.Core.Report.PlugIn.Args;

    /// <summary>
    /// 通用动态报表扩展点
    /// </summary>
    public interface ISysReportViewPlugIn : IFormatConditionPlugIn
    {
        /// <summary>
        /// 报表初始化
        /// </summary>
        /// <param name="e">ReportInitializeEventArgs</param>
        void ReportInitialize(ReportInitializeEventArgs e);

        /// <summary>
        /// 报表表格格双击
        /// </summary>
        /// <param name="Args">CellEventArgs</param>
        void CellDbClick(CellEventArgs Args);

        /// <summary>
        /// 报表表格单击
        /// </summary>
        /// <param name="Args">CellEventArgs</param>
        void CellClick(CellEventArgs Args);

        /// <summary>
        /// 菜单按钮事件处理
        /// </summary>
        /// <param name="Args">
        /// <see cref="MenuArgs"/>
        /// </param>
        void BeforeButtonClick(MenuArgs Args);

        /// <summary>
        /// after button click
        /// </summary>
        /// <param name="Args">
        /// <see cref="MenuArgs"/>
        /// </param>
        void AfterButtonClick(MenuArgs Args);

        /// <summary>
        /// 取数据之后
        /// </summary>
        void AfterGetData();

        /// <summary>
        /// 格式化单元格值之后
        /// </summary>
        /// <param name="args">FormatCellValueArgs</param>
        void FormatCellValue(FormatCellValueArgs args);

        /// <summary>
        /// 获取全部数据集之后
        /// </summary>
        /// <param name="e">AfterGetAllPageDataSetEventArgs</param>
        void AfterGetAllPageDataSet(AfterGetAllPageDataSetEventArgs e);

        /// <summary>
        /// 普通报表生成Excel报表表格之前
        /// </summary>
        /// <param name="e">BeforeBuildExcelSheetEventArgs</param>
        void BeforeBuildExcelSheet(BeforeBuildExcelSheetEventArgs e);

        /// <summary>
        /// 导出报表时应用于插入额外的表头信息
        /// </summary>
        /// <remarks>
        /// 应该尽量使用报表表头
        /// 它允许扩展更多标题行
        /// e.g AfterBuildExportReportTitle(IExcelSheet sheet, Control controlParam)
        /// e.g {
        /// Insert two extra rows into excel sheet,and its value is left aligned.
        /// string str1 = string.Format("{0}:{1}", lstAccountCodes,Kingdee.BOS.Core.CommonFilter.FilterParam.ControlMessage.Instance.FirstAccountCode.To_FParam());
        /// string str2 = string.Format("{0}:{1}", lstAccountCodes, Kingdee.BOS.Core.CommonFilter.FilterParam.ControlMessage.Instance.LastAccountCode.To_FParam());
        /// sheet.InsertRow(0, new string[] { str1 });
        /// sheet.InsertRow(1, new string[] { str2 });
        /// }
        /// </remarks>
        /// <param name="e">AfterBuildExportReportTitleEventArgs</param>
        void AfterBuildExportReportTitle(AfterBuildExportReportTitleEventArgs e);

        /// <summary>
        /// 过滤方案改变之前触发
        /// </summary>
        /// <param name="e">BeforeFilterSchemeChangedArgs</param>
        void BeforeFilterSchemeChanged(BeforeFilterSchemeChangedArgs e);
    }
}
