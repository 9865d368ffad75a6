using System;

namespace Kingdee.BOS.Contracts.Export
{
    /// <summary>
    /// 导出服务
    /// </summary>
    public interface IExportService
    {
        /// <summary>
        /// 关联导出记录
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="schemeId"></param>
        /// <param name="recordId"></param>
        void RelateRecordId(Context ctx, string schemeId, long recordId);
        /// <summary>
        /// 更新导出方案的进度值
        /// </summary>
        /// <param name="schemeId"></param>
        /// <param name="progress"></param>
        void SetProgressRateValue(Context ctx, string schemeId, int progress, int exportedCount);
        /// <summary>
        /// 获取导出中心状态
        /// </summary>
        /// <param name="schemeId"></param>
        /// <returns></returns>
        Tuple<long, string, int, int, String> GetExportCenterStatus(Context ctx, string schemeId);

        /// <summary>
        /// 添加导出文件
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="schemeId"></param>
        /// <param name="fileName"></param>
        void AddExportFile(Context ctx, string schemeId, string fileName);
    }
}
