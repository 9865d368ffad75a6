/*
 * Chart data that carries a style string and renders itself as JSON.
 */
namespace Kingdee.BOS.Mobile.Report.ChartDataModel
{
    public interface IChartData
    {
        string style { get; set; }

        string ToJson();
    }
}
