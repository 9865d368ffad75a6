namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.Context
{
    /// <summary>
    /// 作用: 空白数据行上下文
    /// </summary>
    public interface IBlankRowContext
    {
        //用于判断当前行是否为空白数据行
        bool isBlankRow();
    }
}
