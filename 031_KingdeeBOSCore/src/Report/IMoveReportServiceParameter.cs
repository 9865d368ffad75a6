namespace Kingdee.BOS.Core.Report
{
    /// <summary>
    /// 移动报表服务参数
    /// </summary>
    public interface IMoveReportServiceParameter : IReportServiceParameter
    {
    }
}
