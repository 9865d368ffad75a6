/*
 * Declares configuration getters grouped into list, WebAPI, import/export, printing, file and
 * platform settings. Every getter takes only a Context and returns a bool, int, long or Object.
 * Because the Context is the only input, two calls with different contexts may return different
 * settings.
 */
using System;
using System.Configuration;

namespace Kingdee.BOS.Contracts.Configuration
{
    public interface IDbConfigurationService
    {
        #region 列表相关KF配置

        bool GetIsCtrlFirstInRowCount(Context ctx);

        int GetListFirstInRowCount(Context ctx);

        #endregion

        #region  WebAPI相关KF配置

        bool GetIsEnableWebAPIByAdmin(Context ctx);

        int GetBuildQueryBDSqlFromLimit(Context ctx);

        /// <summary>
        /// Returns Object, unlike every other getter here, so callers must cast it to whatever
        /// policy type the implementation supplies.
        /// </summary>
        Object GetWebApiLimitPolicy(Context ctx);

        int GetQueryBillMaxTopCount(Context ctx);

        bool GetFilterStrIsMustInput(Context ctx);

        int GetWebAPIMaxBatchCount(Context ctx);

        bool GetIsAllowWebApiDeleteEntry(Context ctx);

        bool GetIsWebApiFieldControl(Context ctx);

        bool GetIsAllowExUserToQuery(Context ctx);

        int GetWebAPIMaxQueryLimit(Context ctx);

        bool GetIsAllowWebApiUpdateDisBaseData(Context ctx);

        #endregion

        #region 导入导出相关配置
        int GetImportParalleNumber(Context ctx);

        int GetMaxImportCount(Context ctx);

        int GetImportMaxMemoryUsage(Context ctx);

        int GetImportLimitMemoryUsage(Context ctx);

        int GetOverMemoryUsageImportLimitRow(Context ctx);

        int GetExportParalleNumber(Context ctx);

        int GetImportTemplateExportPageSize(Context ctx);

        int GetMaxExportCount(Context ctx);

        int GetMaxByTemplateExportCount(Context ctx);

        int GetOverMemoryUsageExportLimitRow(Context ctx);
        #endregion

        #region 单据打印相关配置
        int GetMaxNotePrintBillCount(Context ctx);

        int GetPrnitOperationTimeOut(Context ctx);

        #endregion

        #region 文件上传下载相关配置

        /// <summary>
        /// The only long-valued getter, so the upload limit it returns is not confined to int
        /// range.
        /// </summary>
        long GetFileUploadMaxLength(Context ctx);

        bool GetIsConfigFileServer(Context ctx);

        bool GetIsUncheckAwsFileStorageDir(Context ctx);

        int GetFlowStorageLimitedSpeed(Context ctx);

        int GetFlowStorageRemindDays(Context ctx);

        #endregion

        #region 平台通用配置

        bool GetIsForbidNewPythonPlugIn(Context ctx);

        #endregion

    }
}
