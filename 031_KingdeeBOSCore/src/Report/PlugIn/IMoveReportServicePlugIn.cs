namespace Kingdee.BOS.Core.Report.PlugIn
{
    using System.Collections.Generic;
    using System.Data;

    using Kingdee.BOS.Core.Report;

    /// <summary>
    /// The move report plug-in keeps a cache of rows keyed by list position, so CurrentListPosition
    /// selects which cached row is current; GetList returns the list rows and GetListAndReportData
    /// returns the list together with the report data.
    /// </summary>
    public interface IMoveReportServicePlugIn : ISysReportServicePlugIn
    {
        /// <summary>
        /// 当前列表位置
        /// </summary>
        int CurrentListPosition { get; }

        /// <summary>
        /// 数据缓存集合
        /// </summary>
        Dictionary<int, DataRow> CacheDataList { get; set; }

        /// <summary>
        /// 获取报表数据列表和报表数据
        /// </summary>
        /// <param name="filter">filter</param>
        /// <returns>数据</returns>
        IMoveReport GetListAndReportData(IRptParams filter);

        /// <summary>
        /// 获取报表数据列表和报表数据
        /// </summary>
        /// <param name="filter">filter</param>
        /// <returns>数据</returns>
        DataTable GetList(IRptParams filter);
    }
}
