namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid
{
    /// <summary>
    /// Column kinds used by grid factories.
    /// </summary>
    public enum ColumnType { Normal, Dynamic }

    /// <summary>
    /// 表格工厂类
    /// </summary>
    public interface IGridsFactory
    {
        /// <summary>
        /// 创建行
        /// </summary>
        /// <param name="type">行类型(默认, 动态)</param>
        /// <param name="size">容量</param>
        AbstractRow createRow(int type, int size);

        /// <summary>
        /// 创建单元格
        /// </summary>
        AbstractCell createCell();

        /// <summary>
        /// 创建列
        /// </summary>
        AbstractColumn createColumn();
    }
}
