/*
 * Kinds of chart data source, with fixed numeric values 0 to 2.
 */
namespace Kingdee.BOS.Mobile.Report.ChartDataModel
{
    /// <summary>
    /// 执行方法类型
    /// </summary>
    public enum DataSourceType
    {
        Object = 0,
        Sql = 1,
        Api = 2
    }
}
