using System;
using System.Collections.Generic; 
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Permission.Objects;
using Kingdee.BOS.Core.Metadata.QueryElement;

namespace Kingdee.BOS.Core.SqlBuilder
{
    /// <summary>
    /// 构造SQL时用到的参数对象
    /// </summary>
    [Serializable]
    public class SqlBuilderParameter
    {
        /// <summary>
        /// 过滤条件
        /// </summary>
        public string FilterClauseWihtKey { get; set; }
        public string EntrySummaryFilterClause { get; set; }
        public string HeadSummaryFilterClause { get; set; }

        /// <summary>
        /// 动态加载的字段参数对象
        /// </summary>
        public Dictionary<string, FieldExpression> FieldExpressions { get; set; }

        /// <summary>
        /// 取得校验后的权限过滤串，并且已经格式化好表引用。（关键字“=”作了转换）
        /// </summary>

        public string DataRuleFilterString { get; set; }

        /// <summary>
        /// 是否启用了列表分录DR权限
        /// </summary>
        public bool IsEnabledDetialDRForList { get; set; }

        /// <summary>
        /// 隔离组织，该组织在权限隔离管理中设置
        /// </summary>
        public long IsolationOrgId { get; set; }

        /// <summary>
        /// 隔离组织可能有多个父级，也有多个下级，是所有上下级组织集合
        /// </summary>
        public List<long> IsolationOrgList { get; set; }
        /// <summary>
        /// 是否隔离组织
        /// </summary>
        public bool IsIsolationOrg { get; set; }

        /// <summary>
        /// 功能注册，使用该使用组织
        /// </summary>
        public long BDUseOrgId { get; set; }

        /// <summary>
        /// 动态字段的过滤条
        /// </summary>
        public string DynamicFilterExpression { get; set; }
        /// <summary>
        /// 排序字段的表达式,不存在；
        /// </summary>
        public string OrderByClauseWihtKey { get; set; } 
        /// <summary>
        /// 主表的字段KEY集合
        /// </summary>
        public List<string> SelectedFieldKeys { get; set; }
        /// <summary>
        /// 参与切换的实体表集合
        /// </summary>
        public List<EntityTable> SelectEntityTables { get; set; }
        /// <summary>
        /// 额外联接的一些表
        /// </summary>
        public List<ExtJoinTableDescription> ExtJoinTables { get; set; }

        /// <summary>
        /// 构造SQL的参数对象集合
        /// </summary>
        public List<SqlParam> SqlParams { get; set; }

        /// <summary>
        /// 整个需要构造成的SQL中的过滤机制
        /// </summary>
        public List<SqlParam> SqlParams4DataRule { get; set; }

        /// <summary>
        /// 构造SQL的一些特殊选项
        /// </summary>
        public Dictionary<string, object> SqlOption { get; set; }

        /// <summary>
        /// 权限控制过滤对象
        /// </summary>
        public BaseDataRuleFilterObject BaseDataRuleFilterObject { get; set; }

        /// <summary>
        /// 数据规则是否使用组织过滤
        /// </summary>
        public bool DataRuleIsUseOrgFilter { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public SqlBuilderParameter()
        {
            // The constructor creates SqlParams, SqlParams4DataRule, ExtJoinTables, SqlOption and
            // BaseDataRuleFilterObject, so callers can add to them without a null check.
            // FieldExpressions, SelectedFieldKeys, SelectEntityTables, IsolationOrgList and
            // ReplaceTables are not created here and stay null until a caller assigns them.
            SqlParams = new List<SqlParam>();
            SqlParams4DataRule = new List<SqlParam>();
            ExtJoinTables = new List<ExtJoinTableDescription>();
            SqlOption = new Dictionary<string, object>();  
            BaseDataRuleFilterObject = new BaseDataRuleFilterObject();
        }

        /// <summary>
        /// 账簿视图关联账簿表ID
        /// </summary>
        public string VchInfoBookId { get; set; }

        ///<summary>
        ///是否启用了特殊字段的链接方式优化
        /// </summary>
        public bool IsFileFieldListDispLink { get; set; }

        /// <summary>
        /// 上层业务对象替换表的集合
        /// </summary>
        public List<ReplaceEntityTable> ReplaceTables { get; set; }

        /// <summary>
        /// 基础资料服务端分页后台from语句
        /// </summary>
        public int BDSqlListFromLimit { get; set; }
    }
}
