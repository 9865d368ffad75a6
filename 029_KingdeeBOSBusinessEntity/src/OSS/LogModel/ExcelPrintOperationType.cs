namespace Kingdee.BOS.BusinessEntity.OSS.LogModel
{
    /// <summary>
    /// 操作类型
    /// </summary>
    public enum ExcelPrintOperationType
    {
        /// <summary>
        /// 新增Excel模板
        /// </summary>
        Create,
        /// <summary>
        /// 导出模板
        ///</summary>
        Export,
        /// <summary>
        /// 导入模板
        ///</summary>
        Import,
        /// <summary>
        /// 导入模板
        ///</summary>
        ImportNote,
        /// <summary>
        /// 删除Excel模板
        /// </summary>
        Delete,
        /// <summary>
        /// 编辑Excel模板
        /// </summary>
        Edit,
        /// <summary>
        /// 预览模板
        /// </summary>
        PreviewTemplate,
        /// <summary>
        /// 打印
        /// </summary>
        Print,
        /// <summary>
        /// 预览
        /// </summary>
        Preview,
        /// <summary>
        /// 导出数据
        /// </summary>
        ExportData,
        /// <summary>
        /// Excel打印预览
        /// </summary>
        PreviewExcelPrint,
        /// <summary>
        /// Excel打印
        /// </summary>
        ToExcelPrintAction,
        /// <summary>
        /// 编辑模板
        /// </summary>
        EditTemplateAction,
        /// <summary>
        /// 调用共享
        /// </summary>
        InvokerEdeShareOperate,
        /// <summary>
        /// 共享模板
        /// </summary>
        ShareTemplate,
        
    }
        

}
