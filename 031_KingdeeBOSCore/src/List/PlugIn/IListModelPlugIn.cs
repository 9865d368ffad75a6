using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Permission.Args;

namespace Kingdee.BOS.Core.List.PlugIn
{
    ///<summary>
    ///常规列表模型插件接口
    ///</summary>
    public interface IListModelPlugIn
    {
        /// <summary>
        /// 准备过滤参数时，可以设置过滤参数到Model参数中
        /// </summary>
        /// <param name="e">过滤器参数</param>
        void PrepareFilterParameter(FilterArgs e);

        /// <summary>
        /// 即将从物理临时表中获取数据之前
        /// </summary>
        /// <param name="e">参数</param>
        void BeforeGetDataForTempTableAccess(BeforeGetDataForTempTableAccessArgs e);

        /// <summary>
        /// 列表数据获取SqlBuilder参数创建完成触发
        /// </summary>
        /// <param name="e">触发参数</param>
        void AfterCreateSqlBuilderParameter(SqlBuilderParameterArgs e);

        /// <summary>
        /// 构建列表过滤器包含的控件时触发
        /// </summary>
        /// <param name="e">创建控件参数</param>
        void CreateFilterEditorControl(CreateControlEventArgs e);

        /// <summary>
        /// 获取到基于功能+操作的权限条件后
        /// </summary>
        /// <param name="e">权限条件参数</param>
        void PrepareFuncPermissionDataRule(DataRuleArgs e);

        /// <summary>
        /// 获取过滤条件后，允许插件在获得的过滤条件集中创建字段
        /// </summary>
        /// <param name="e">过滤条件集合</param>
        void AfterCreateFilterField(AfterCreateFilterFieldEventArgs e);

        /// <summary>
        /// 批量复制数据
        /// </summary>
        void BatchCopyData(BatchCopyDataEventArgs e);

        /// <summary>
        /// 批量复制数据之后
        /// </summary>
        void AfterBatchCopyData(BatchCopyDataEventArgs e);

        /// <summary>
        /// 定制列表头
        /// </summary>
        void CreateListHeader(CreateListHeaderEventArgs e);

        /// <summary>
        /// 替换表，比如拼音码，业务逻辑或权限逻辑，层级码等
        /// </summary>
        void ReplaceEntityTable(ReplaceEntityTableArgs e);
    }
}
