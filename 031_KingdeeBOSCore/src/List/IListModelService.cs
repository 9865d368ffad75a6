using System.Collections.Generic;
using System.Data;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.List
{
    /// <summary>
    /// 列表视图模型
    /// </summary>
    public interface IListModelService : IDynamicFormModelService
    {
        /// <summary>
        /// 当前登陆的组织ID
        /// </summary>
        long IsolationOrgId { get; set; }

        /// <summary>
        /// 隔离组织清单
        /// </summary>
        List<long> IsolationOrgList { get; set; }

        /// <summary>
        /// 是否使用隔离组织
        /// </summary>
        bool IsIsolationOrg { get; set; }

        /// <summary>
        /// 获取指定表数据量
        /// </summary>
        /// <param name="tableName">表名</param>
        int GetRowCount(string tableName);

        /// <summary>
        /// 获取所有数据量
        /// </summary>
        int GetAllRecordsCount();

        /// <summary>
        /// 获取总单据数量
        /// 1期(21.17)自动调整sql效率,引入复杂查询类型,统一走sqlBuilder,动态表无使用场景,并入GetAllRcordsCount
        /// </summary>
        int GetTotalBillCount();

        /// <summary>
        /// 数据表在数据库中的表名
        /// </summary>
        string TableName { get; set; }

        /// <summary>
        /// 数据表主键对应的列名
        /// </summary>
        string PkFieldName { get; set; }

        /// <summary>
        /// 过滤字符串
        /// </summary>
        string SqlbuilderFilter { get; }

        /// <summary>
        /// 快速定位
        /// </summary>
        /// <param name="key">字段Key</param>
        /// <param name="value">值</param>
        DataTable FastLocate(string key, object value);

        /// <summary>
        /// 获取formate条件相关信息
        /// </summary>
        /// <param name="formid">单据标识</param>
        List<FormatCondition> GetFormateInfo(string formid);

        /// <summary>
        /// 设置业务对象
        /// </summary>
        /// <param name="businessInfo">业务对象</param>
        void SetBillBusinessInfo(BusinessInfo businessInfo);

        /// <summary>
        /// 是否允许字段列表查看
        /// </summary>
        /// <param name="dr">当前单据的数据行</param>
        /// <param name="fieldKey">字段标识</param>
        /// <returns>允许/不允许</returns>
        bool IsAllowViewField(IDataRow dr, string fieldKey);

        /// <summary>
        /// 父窗口（默认为顶级）；
        /// 这里用于 在按类查看凭证权限时， 告诉凭证列表窗口，父窗口是按类查看凭证窗口
        /// 这样凭证列表窗口可以读取组织下拉控件兄弟属性中选择的当前父组织
        /// 然后只加载父组织下的会计体系的凭证数据
        /// </summary>
        string ParentFormId { get; set; }

        /// <summary>
        /// 权限项
        /// </summary>
        string PermissionItemId { get; set; }

        /// <summary>
        /// 删掉所有中间表
        /// </summary>
        void DropALLTable();

        /// <summary>
        /// 获取另一个列表模型
        /// </summary>
        IListModel GetListModel(string permissionItemId, FormOperationEnum operatioEnum = FormOperationEnum.View);

        /// <summary>
        /// 快速过滤列表模型数据
        /// </summary>
        void SetFilterParameter(FilterParameter filterParameter);

        /// <summary>
        /// 列表模型是否数据准备中
        /// </summary>
        bool IsBusy { get; set; }

        /// <summary>
        /// 判断当前列表支持导入模板导出数据功能
        /// </summary>
        bool IsAllowExportCenter();

        /// <summary>
        /// 获取不分页的数据sql
        /// </summary>
        string GetDataSqlWithoutPage();

        /// <summary>
        /// 获取页头汇总列sql
        /// </summary>
        string GetHeadSummarySql(List<Field> summaryHeadFields);

        /// <summary>
        /// 获取页体汇总列sql
        /// </summary>
        string GetEntrySummarySql(List<Field> summaryEntityFields);

        /// <summary>
        /// 获取sql参数
        /// </summary>
        List<SqlParam> GetSqlParams();

        /// <summary>
        /// 获取查询到导出中心的按模板导出数据
        /// </summary>
        /// <param name="totalRowCount">总页数，传别的地方拿的总页数，避免逻辑点时取数据又查总页数</param>
        DynamicObjectCollection GetDataForExportCenter(int start, int rows, bool isUseLocalCache, string getDataSql, List<SqlParam> sqlParams, int totalRowCount);

        /// <summary>
        /// 获取查询到导出中心的表头汇总数据
        /// </summary>
        DynamicObjectCollection GetHeadSummaryDataForExportCenter(string headSummarySql, List<SqlParam> sqlParams);

        /// <summary>
        /// 获取查询到导出中心的表体汇总数据
        /// </summary>
        DynamicObjectCollection GetEntrySummaryDataForExportCenter(string entrySummarySql, List<SqlParam> sqlParams);
    }
}
