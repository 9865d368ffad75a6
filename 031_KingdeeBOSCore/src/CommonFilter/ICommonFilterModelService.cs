using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.CommonFilter
{
    /// <summary>
    /// 通用单据筛选MODEl接口定义
    /// </summary>
    public interface ICommonFilterModelService : IDynamicFormModelService
    {
        /// <summary>
        /// 快速筛选对象
        /// </summary>
        QuickFilterObject QuickFilterObject { get; }

        /// <summary>
        /// 批量筛选对象
        /// </summary>
        BatchFilterObject BatchFilterObject { get; }

        /// <summary>
        /// 公共筛选条件
        /// </summary>
        FilterObject FilterObject { get; }

        /// <summary>
        /// 排序方案
        /// </summary>
        SortObject SortObject { get; }

        /// <summary>
        /// 显示列方案
        /// </summary>
        ColumnObject ColumnObject { get; }

        /// <summary>
        /// 合计方案
        /// </summary>
        SummaryObject SummaryObject { get; }

        /// <summary>
        /// Bill-status filter, kept apart from FilterObject; it can be replaced.
        /// </summary>
        StatusFilterObject StatusFilterObject { get; set; }


        /// <summary>
        /// 方案实体对象
        /// </summary>
        SchemeEntity SchemeEntity { get; }

        /// <summary>
        /// 所属表单标识
        /// </summary>
        string FormId { get; set; }

        /// <summary>
        /// Form id formatted for scheme lookup, which can differ from FormId.
        /// </summary>
        string GetFormatFormId();

        /// <summary>
        /// 是否是导出中心使用
        /// </summary>
        bool IsExportCenter { get; set; }

        /// <summary>
        /// 加载初始化的默认方案
        /// </summary>
        void LoadInitDefaultScheme();

        /// <summary>
        /// Loads the default scheme with the preset auto-save behaviour.
        /// </summary>
        void LoadDefaultScheme();

        /// <summary>
        /// bAutoSaveDefaultScheme decides whether a missing default is saved as it is created.
        /// </summary>
        void LoadDefaultScheme(bool bAutoSaveDefaultScheme);

        /// <summary>
        /// The out flag is false when no direct-enter scheme exists, and then the default has to be
        /// loaded.
        /// </summary>
        void LoadDirectEnterScheme(out bool existDirectEnterScheme);

        /// <summary>
        /// 加载默认方案（统一方法）
        /// </summary>
        /// <param name="listDefaultSchemeEnabled"></param>
        void LoadDefaultSchemeV2(bool listDefaultSchemeEnabled);

        /// <summary>
        /// Picks from the given scheme list instead of reading the schemes again.
        /// </summary>
        void LoadDefaultSchemeV2(bool listDefaultSchemeEnabled, List<FilterScheme> schemeList);

        /// <summary>
        /// Gets the built-in default scheme.
        /// </summary>
        FilterScheme GetPresetDefaultScheme();

        /// <summary>
        /// 载入指定Id的方案实体对象
        /// </summary>
        /// <param name="schemeId"></param>
        /// <returns></returns>
        SchemeEntity Load(string schemeId);

        /// <summary>
        /// 载入指定方案实体对象。
        /// </summary>
        /// <param name="schemeentity"></param>
        void Load(SchemeEntity schemeentity);

        /// <summary>
        /// Deletes by id; ClearScheme resets the current scheme.
        /// </summary>
        void DeleteScheme(string schemeid);

        void ClearScheme();

        /// <summary>
        /// Builds an unsaved scheme; InsertScheme saves it.
        /// </summary>
        FilterScheme GetNewFilterScheme();

        FilterScheme InsertScheme(FilterScheme filterscheme);

        /// <summary>
        /// Passes the scheme's conditions on as the active query parameters.
        /// </summary>
        void SubmitFilterParameter(SchemeEntity scheme);

        void UpdateScheme(SchemeEntity scheme);

        /// <summary>
        /// Changes whether the scheme is applied on entry without the dialog being shown.
        /// </summary>
        void UpdateSchemeAutoFilterIn(string formID, string schemeId, bool bAutoFilterIn);

        List<FilterScheme> GetSchemeList();

        List<FilterScheme> GetAllSchemeList();

        /// <summary>
        /// Builds the parameter from the current objects; the overload merges in a regular job
        /// parameter.
        /// </summary>
        FilterParameter GetFilterParameter();

        FilterParameter GetFilterParameter(IRegularFilterParameter regularFilterParameter);

        /// <summary>
        /// Text form of the quick filter conditions.
        /// </summary>
        string GetQuickFilterString();

        /// <summary>
        /// 获取有效的直接进入方案
        /// </summary>
        /// <returns></returns>
        FilterScheme GetNextDirectEnterScheme();

        /// <summary>
        /// 检查是否存在同名方案
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        bool IsExistsScheme(string name);

        /// <summary>
        /// Which kind of list the schemes are for; keep it the same as the opener's.
        /// </summary>
        int ListType { get; set; }
        
        /// <summary>
        /// Set for scheduled or continuous jobs that run list queries without a view.
        /// </summary>
        ListRegularFilterParameter RegularFilterParameter { get; set; }

        /// <summary>
        /// 初始化MetaData（列表和筛选面板）
        /// </summary>
        /// <param name="formmetadata"></param>
        /// <param name="filterMetadata"></param>
        void InitFieldList(FormMetadata formmetadata, FormMetadata filterMetadata = null);

        /// <summary>
        /// 更新关联方案
        /// </summary>
        /// <param name="formid"></param>
        /// <param name="SchemeId"></param>
        void UpdateNextEntryScheme(string formid, string SchemeId);

        /// <summary>
        /// Loads the scheme named in the open parameters.
        /// </summary>
        void LoadSchemeByOpenParam(string filterschemeid);

        /// <summary>
        /// Rebuilds the scheme's extended name from its current content.
        /// </summary>
        void ReBuildExtendName(FilterScheme scheme);

        /// <summary>
        /// 保存当前方案参数到导出中心
        /// </summary>
        /// <returns></returns>
        DynamicObject SaveSchemeToExportCenter();

        /// <summary>
        /// 保存当前方案参数到导出中心
        /// </summary>
        /// <param name="openParameter"></param>
        /// <param name="treeViewFilterParameter"></param>
        /// <returns></returns>
        DynamicObject SaveSchemeToExportCenter(DynamicFormOpenParameter openParameter, FilterParameter treeViewFilterParameter);

        /// <summary>
        /// 保存当前方案参数到导出中心
        /// </summary>
        /// <param name="getDataSql"></param>
        /// <param name="headSummarySql"></param>
        /// <param name="entrySummarySql"></param>
        /// <param name="sqlParams"></param>
        /// <param name="totalRowCount"></param>
        /// <param name="totalBillCount"></param>
        /// <returns></returns>
        DynamicObject SaveSchemeToExportCenter(string getDataSql, string headSummarySql, Dictionary<string, string> entrySummarySql, List<SqlParam> sqlParams, int totalRowCount, int totalBillCount);

        /// <summary>
        /// 保存当前方案参数到导出中心
        /// </summary>
        /// <param name="getDataSql"></param>
        /// <param name="headSummarySql"></param>
        /// <param name="entrySummarySql"></param>
        /// <param name="sqlParams"></param>
        /// <param name="totalRowCount"></param>
        /// <param name="totalBillCount"></param>
        /// <param name="openParameter"></param>
        /// <param name="treeViewFilterParameter"></param>
        /// <returns></returns>
        DynamicObject SaveSchemeToExportCenter(string getDataSql, string headSummarySql, Dictionary<string, string> entrySummarySql, List<SqlParam> sqlParams, int totalRowCount, int totalBillCount, DynamicFormOpenParameter openParameter, FilterParameter treeViewFilterParameter);


        /// <summary>
        /// 导出界面加载筛选方案
        /// </summary>
        /// <param name="schemeId"></param>
        /// <returns></returns>
        BPFilterScheme LoadExportFilterScheme(string schemeId);
    }
}
