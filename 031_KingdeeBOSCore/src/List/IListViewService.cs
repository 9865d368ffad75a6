using System.Collections.Generic;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.ListFilter;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.Core.Objects.Export;
using Kingdee.BOS.Excel;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.List
{
    /// <summary>
    /// 列表视图服务接口
    /// </summary>
    public interface IListViewService : IDynamicFormViewService
    {
        /// <summary>
        /// 快速定位
        /// </summary>
        /// <param name="key">字段Key</param>
        /// <param name="value">值</param>
        JSONArray FastLocate(string key, object value);

        /// <summary>
        /// 初始化过滤器
        /// </summary>
        /// <param name="regularFilterParameter">普通过滤器参数</param>
        void InitFilterParameter(IRegularFilterParameter regularFilterParameter);

        /// <summary>
        /// 动态表单列表单据单据体超链接按钮被点击
        /// </summary>
        /// <param name="entryKey">单据体标识</param>
        /// <param name="row">GRID当前行</param>
        /// <param name="fieldKey">列标识</param>
        void EntryHyperlinkButtonClick(string entryKey, int row, string fieldKey);

        /// <summary>
        /// 获取导出数据
        /// </summary>
        /// <param name="startRow">数据起始行</param>
        /// <param name="limit">数据限制行</param>
        JSONObject GetExportData(int startRow, int limit, string permissionItemId = null);

        /// <summary>
        /// 获取导出数据
        /// </summary>
        /// <param name="startRow">数据起始行</param>
        /// <param name="limit">数据限制行</param>
        /// <param name="permissionItemId">业务权限+操作权限</param>
        /// <param name="isSelected">是否只导出选中行</param>
        JSONObject GetExportData(int startRow, int limit, string permissionItemId = null ,bool isSelected = false);

        /// <summary>
        /// 获取导出数据
        /// </summary>
        JSONObject GetExportData(int startRow, int limit, string permissionItemId , Dictionary<string, object> exportPara);


        /// <summary>
        /// 获取导出数据，支持多级表头
        /// </summary>
        /// <param name="startRow">数据起始行</param>
        /// <param name="limit">数据限制行</param>
        List<IExcelRow2> GetRows(int startRow, int limit, string permissionItemId, bool isUseLocalCache, string extraFilterString);

        /// <summary>
        /// 获取导出数据，支持多级表头
        /// </summary>
        /// <param name="startRow">数据起始行</param>
        /// <param name="limit">数据限制行</param>
        List<IExcelRow2> GetExportData(int startRow, int limit, ExportParameter para);

        /// <summary>
        /// 获取合计数据
        /// </summary>
        List<IExcelRow2> GetSummaryRows(string permissionItemId);

        /// <summary>
        /// 获取导出数数据量
        /// </summary>
        int GetExportAllRecordsCount();

        /// <summary>
        /// 获取导出总单据数量
        /// </summary>
        int GetExportTotalBillCount();

        /// <summary>
        /// 创建导出用的列表模型
        /// </summary>
        void CreateExportModel(string permissionItemId, string extraFilterString);

        /// <summary>
        /// 移除导出用的列表模型
        /// </summary>
        void RemoveExportModel();

        /// <summary>
        /// 联查打印专用的导出
        /// </summary>
        /// <param name="exportType">sting</param>
        void ExportNotePrint(string pageId, string templateId, string billId, string formID, string filePath, string fileType, string exportType);

        /// <summary>
        /// 联查打印专用的导出
        /// </summary>
        /// <param name="pExInfo">PrintExportInfo</param>
        void ExportNotePrint(PrintExportInfo pExInfo);

        /// <summary>
        /// 获取用于构建过滤界面的数据模型
        /// </summary>
        IListFilterModelService GetFilterModel();

        /// <summary>
        /// 获取导出中心的对应OpenParameter接口
        /// </summary>
        ListOpenParameter GetOpenParameterForExportEnter();

        /// <summary>
        /// 打印中心保存方案
        /// </summary>
        string SaveSchemeForPrintCenter();

        /// <summary>
        /// 导出中心保存方案
        /// </summary>
        string SaveSchemeForExportCenter();

        /// <summary>
        /// PDA视图提供列表数据
        /// </summary>
        JSONArray GetWebServiceData(int startRow, int limit);
    }

}
