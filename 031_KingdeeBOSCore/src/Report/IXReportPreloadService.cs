namespace Kingdee.BOS.Core.Report
{
    using System.ServiceModel;

    /// <summary>
    /// 预加载服务
    /// </summary>
    [ServiceContract]
    public interface IXReportPreloadService
    {
        /// <summary>
        /// 预加载
        /// </summary>
        /// <returns>Preload Code</returns>
        [OperationContract]
        string Proload();
    }
}
