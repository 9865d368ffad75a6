using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Objects.SqlBuilder;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.SqlBuilder
{
    /// <summary>
    /// 列表sqlbuilder接口
    /// </summary>
    public interface IListSqlBuilder : ISqlBuilder
    {
        /// <summary>
        /// Row type of the data packages this builder reads; FieldKeyMap maps its property names to
        /// the column names of the final SELECT.
        /// </summary>
        DynamicObjectType DynamicObjectType { get; }
        /// <summary>
        /// 数据包属性对应最终Select语句的列名的映射表
        /// </summary>
        Dictionary<string, string> FieldKeyMap { get; }

        /// <summary>
        /// 单行显示（存在一对多、多对多字段时是否需要拆分显示）
        /// </summary>
        bool IsSingleForQuery { get; set; }

        /// <summary>
        /// 用于界面上常规的列表查询
        /// </summary>
        /// <returns></returns>
        List<string> BuildSqlForList(ref string tableName);

        /// <summary>
        /// 根据交互型启动的参数构建sql
        /// </summary>
        /// <param name="rows"></param>
        /// <returns></returns>
        Tuple<string, List<SqlParam>> BuidSqlForSynSQl(ListSelectedRowCollection rows);

        /// <summary>
        /// 用于列表汇总列计算
        /// </summary>
        /// <param name="summaryFields">需要计算的汇总列集合</param>
        /// <returns></returns>
        string BuildSqlForSummary(string tableName, List<Field> summaryFields);

        /// <summary>
        /// 用于列表头汇总列计算
        /// </summary>
        /// <param name="summaryHeadFields">需要计算的汇总列集合</param>
        /// <returns></returns>
        string BuildSqlForHeadFieldSummary(string tableName, List<Field> summaryHeadFields);

        /// <summary>
        /// 构建基础资料树列表的查询Sql
        /// </summary>
        /// <param name="DisplayChildData">子节点数据是否显示在列表中</param>
        /// <returns></returns>
        List<string> BuildSqlForBaseDataTree(List<GroupNodeInfo> groupNodeInfo, FilterParameter tvFilter, string groupTableName, string groupFieldName, string groupTblPKFieldName, ref string tableName, bool DisplayChildData = false);

        /// <summary>
        /// 构建业务单据树列表的查询Sql
        /// </summary>
        List<string> BuildSqlForTree(Dictionary<string, object> SelectedGroupIds, FilterParameter tvFilter, ref string tableName);

        /// <summary>
        /// 构建导出导出查询全部数据的SQL
        /// </summary>
        [Obsolete("请使用BuildSqlsForListByPkTmpTbExport获取全部SQL")]
        string BuildSqlForListByPkTmpTbExport();

        /// <summary>
        /// 构建导出导出查询全部数据的SQL
        /// </summary>
        List<string> BuildSqlsForListByPkTmpTbExport();

        /// <summary>
        /// 查询公共SQL Form + where 在表单定义改变解析SQL模板缓存时重新初始化
        /// </summary>
        string SQLFromAndWhere { get; }

        /// <summary>
        /// 获取WHERE之后的部分
        /// </summary>
        string SelectWhereFullSQL { get; }

        /// <summary>
        /// 获取完整查询语句
        /// </summary>
        string SelectFullSQL { get; }

        /// <summary>
        /// 最大行数
        /// </summary>
        int MaxRowCount { get; set; }

        /// <summary>
        /// 是否使用TOP查询
        /// </summary>
        bool UserTopSearch { get; set; }

        /// <summary>
        /// 查询主键临时表的全限定名
        /// </summary>
        string pkFullname { get; set; }
    }
}
