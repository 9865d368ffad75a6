namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue
{
    /// <summary>
    /// 表格单元值,动/静态文本,函数计算的值
    /// 代表一个表格值内容
    /// </summary>
    public interface ICellValue
    {
        /// <summary>
        /// 值所属类型
        /// </summary>
        int getCellType();

        /// <summary>
        /// 是否是一个合法的,可用的值
        /// </summary>
        bool isInvalid();

        /// <summary>
        /// 表格转成字符串
        /// </summary>
        string getDrawString();
    }

    /// <summary>
    /// A cell value that is tied to a data field through its key.
    /// </summary>
    internal interface IFieldValue : ICellValue
    {
        string GetFieldKey();
    }
}
