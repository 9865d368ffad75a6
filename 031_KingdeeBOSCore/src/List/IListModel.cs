using System.Collections.Generic;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.BillGlobalParam;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.List
{
    /// <summary>
    /// 列表模型接口
    /// </summary>
    public interface IListModel : IDynamicFormModel
    {
        /// <summary>
        /// 获取列表头
        /// </summary>
        ListHeader Header { get; }

        /// <summary>
        /// String-to-string map keyed by field key. Callers should expect a key to be absent.
        /// </summary>
        Dictionary<string, string> FieldKeyMap { get; }

        /// <summary>
        /// Query information for the list model. It is settable, so a plug-in can replace it before
        /// data is fetched.
        /// </summary>
        QueryInfo QueryInfo { get; set; }
        /// <summary>
        /// 刷新视图接口的model
        /// </summary>
        void Refresh();

        /// <summary>
        /// 刷新列表模型
        /// </summary>
        void RefreshByFilter();

        /// <summary>
        /// 获取列表数据行数
        /// </summary>
        /// <returns>表名,记录数</returns>
        Dictionary<string, int> GetRowCount();

        /// <summary>
        /// 获取列表数据行数(分页查询与模拟分页后的数据行数,分页前为GetRowCount())
        /// </summary>
        /// <returns>表名,记录数</returns>
        int GetPagingRowCount();

        /// <summary>
        /// 列表依据的单据业务对象信息
        /// </summary>
        BusinessInfo BillBusinessInfo { get; }

        /// <summary>
        /// 开始展示数据行
        /// </summary>
        int Limit { get; set; }

        /// <summary>
        /// 模型开始查询的数据行
        /// </summary>
        int StartRow { get; set; }

        /// <summary>
        /// 设置SqlBuilder使用的Limit参数
        /// </summary>
        void SetQueryLimitParam(bool allowLimit, FormMetadata meta, FilterMetaData filterMeta);

        /// <summary>
        /// 单据全局参数
        /// </summary>
        BillGlobalParameter GlobalParameter { get; }

        /// <summary>
        /// 过滤参数
        /// </summary>
        FilterParameter FilterParameter { get; set; }

        /// <summary>
        /// 获取分组信息
        /// </summary>
        /// <param name="groupRows">分组信息</param>
        DynamicObjectCollection GetGroupInfo(string groupRows);

        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="startRow">数据起始行</param>
        /// <param name="limit">限制行数</param>
        /// <returns>数据集</returns>
        DynamicObjectCollection GetData(int startRow, int limit, bool needRefreshTree);

        /// <summary>
        /// 获取数据,排序条件由btnbar传入
        /// </summary>
        /// <param name="start">数据起始行</param>
        /// <param name="rows">限制行数</param>
        DynamicObjectCollection GetData(int start, int rows, bool needRefreshTree, string orderInfo);

        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="start">数据起始行</param>
        /// <param name="rows">限制行数</param>
        /// <param name="isUseLocalCache">是否使用本地物理表做展示</param>
        DynamicObjectCollection GetData(int start, int rows, bool needRefreshTree, bool isUseLocalCache);

        /// <summary>
        /// 数据同步,查询选中行数据
        /// </summary>
        /// <param name="rows">勾选数据行</param>
        DynamicObjectCollection SynData(ListSelectedRowCollection rows);

        /// <summary>
        /// 获取数据,补充Entity
        /// </summary>
        /// <param name="rows">勾选数据行</param>
        DynamicObjectCollection GetData(ListSelectedRowCollection rows);

        /// <summary>
        /// 获取表体字段的汇总结果
        /// </summary>
        DynamicObjectCollection GetSummaryData(List<Field> summaryFields);
        /// <summary>
        /// 获取表头字段的汇总结果
        /// </summary>
        /// <param name="summaryHeadFields">要汇总的表头字段</param>
        DynamicObjectCollection GetHeadFieldSummaryData(List<Field> summaryHeadFields);

        /// <summary>
        /// 根据列表行获取要查询的列表行
        /// </summary>
        ListSelectedRow GetRow(IDataRow r);

        /// <summary>
        /// 查询满足列表过滤条件和权限条件的主键
        /// </summary>
        DynamicObjectCollection GetPKData();

        /// <summary>
        /// 批量复制
        /// </summary>
        List<DynamicObject> BatchCopy(List<object> pks, bool isCopyLinkEntry = false);

        /// <summary>
        /// 列表切换到逻辑点时，批量切换当前行状态
        /// </summary>
        bool BatchDraft(List<DynamicObject> objs);

        /// <summary>
        /// 参数数据包，提供锁定、引出等操作时需要读写的数据集合
        /// </summary>
        DynamicObject ParameterData { get; set; }
    }
}
